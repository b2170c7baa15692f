/*
 * User control that sizes its image to the space left beside the title and forwards clicks to its
 * parent as mouse events. Size changes and changes to ImageMaxSize or TitleSize all go to
 * ResizeImage, so the image follows both layout and settings. Mouse handlers on the scroll viewer
 * raise MouseDown and MouseUp from the control itself, and skip presses that land on a hyperlink
 * or a scroll bar. A container can then treat a click anywhere else as a click on the whole
 * control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Documents;

using JalsaLia.UI.Core.Util;

using JalsaLia.UI.Core.Controls;
using JalsaLia.NAuth.Model;

namespace JalsaLia.NAuth.UI.Main.Controls
{
    /// <summary>
    /// ImageTitleLinks.xaml の相互作用ロジック
    /// </summary>
    public partial class ImageTitleLinks : System.Windows.Controls.UserControl
    {
        public ImageTitleLinks()
        {
            InitializeComponent();
            this.SizeChanged += new SizeChangedEventHandler(OnSizeChanged);
            scrollview.MouseLeftButtonUp += new MouseButtonEventHandler(OnMouseLeftButtonUp);
            // The preview handler sees presses before child elements such as hyperlinks can handle
            // them.
            scrollview.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(OnMouseLeftButtonDown);
        }

        /// <summary>
        /// サイズが変更されたときの動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Uses the size from the event; property changes pass ActualHeight and ActualWidth
            // instead.
            ResizeImage(e.NewSize.Height, e.NewSize.Width);
        }
        private void ResizeImage(double height, double width)
        {
            // Starts from the laid-out width minus TitleSize minus 100, then caps at ImageMaxSize
            // and floors at 20 when negative. Width 300 with TitleSize 24 gives 176, and with
            // ImageMaxSize 150 gives 150.
            var imageWidth = width - TitleSize - 100;
            if (ImageMaxSize != null)
            {
                if (ImageMaxSize.Value < imageWidth)
                {
                    imageWidth = ImageMaxSize.Value;
                }
            }
            // Only a negative value is raised to 20; a result between 0 and 20 is kept as it is.
            if (imageWidth < 0)
            {
                //あまりにも極端にWidthが異常値だった場合に調整を行う。
                imageWidth = 20;
            }
            // The image width takes the capped value above. v1 uses g1's last laid-out size; with
            // g1 at 700 x 200, v1's height becomes 40.
            image.Width = imageWidth;
            v1.Height = g1.ActualHeight / 5;
        }

        /// <summary>
        /// マウスクリックのイベントを親のユーザコントロールに放り投げる。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">マウスのイベント引数</param>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A synthetic down followed by an up, both with this control as source and timestamp
            // 0, lets parents that watch for a full press and release see a click.
            RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
            {
                RoutedEvent = Mouse.MouseDownEvent,
                Source = this
            });
            RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
            {
                RoutedEvent = Mouse.MouseUpEvent,
                Source = this
            });
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var root = e.OriginalSource as DependencyObject;
            var hyplerlink = WPFUIUtil.GetParentDependencyObject<Hyperlink>(root);
            // A press on a hyperlink or a scroll bar raises nothing here, which leaves it to that
            // element.
            if (hyplerlink == null)
            {
                var scrollbar = WPFUIUtil.GetParentDependencyObject<ScrollBar>(root);
                if (scrollbar == null)
                {
                    // Only the down event is raised here; OnMouseLeftButtonUp later raises its own
                    // down and up pair.
                    RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
                    {
                        RoutedEvent = Mouse.MouseDownEvent,
                        Source = this
                    });
                }
            }
        }

        /// <summary>
        /// 画像サイズを設定するプロパティ
        /// </summary>
        public double? ImageMaxSize
        {
            get { return (double?)GetValue(ImageMaxSizeProperty); }
            set { SetValue(ImageMaxSizeProperty, value); }
        }
        /// <summary>
        /// The change callback resizes right away instead of waiting for a layout change.
        /// </summary>
        public static readonly DependencyProperty ImageMaxSizeProperty =
            DependencyProperty.Register("ImageMaxSize", typeof(double?), typeof(ImageTitleLinks), new UIPropertyMetadata(null, OnCustomPropertyChanged));


        /// <summary>
        /// タイトルの文字サイズを設定するプロパティ
        /// </summary>
        public double TitleSize
        {
            get { return (double)GetValue(TitleSizeProperty); }
            set { SetValue(TitleSizeProperty, value); }
        }
        public static readonly DependencyProperty TitleSizeProperty =
            DependencyProperty.Register("TitleSize", typeof(double), typeof(ImageTitleLinks), new UIPropertyMetadata(24.0, OnCustomPropertyChanged));

        /// <summary>
        /// プロパティの値が変更したときに呼ばれる。
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void OnCustomPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // The cast guards against a callback on another type, so only an ImageTitleLinks is
            // resized.
            var uc = obj as ImageTitleLinks;
            if (uc != null)
            {
                uc.ResizeImage(uc.ActualHeight, uc.ActualWidth);
            }
        }
    }
}
