/*
 * User control for a group panel that keeps an element named dummy square, sized to the control's
 * height but no larger than ImageMaxSize. It also exposes a frame brush and a title font size as
 * dependency properties for use from XAML.
 */
using JalsaLia.NAuth.Model;
using JalsaLia.UI.Core.Util;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace JalsaLia.NAuth.UI.Main.Controls
{
    /// <summary>
    /// GroupPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class GroupPanel : System.Windows.Controls.UserControl
    {
        public GroupPanel()
        {
            InitializeComponent();

            // Resizing runs only on size changes; changing ImageMaxSize alone does not resize
            // until the next one.
            this.SizeChanged += new SizeChangedEventHandler(OnSizeChanged);
        }

        /// <summary>
        /// サイズが変更されたときの動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: a height of 120 with ImageMaxSize 80 makes dummy 80 by 80; with no
            // ImageMaxSize it is 120 by 120.
            var tmp = this.ActualHeight;
            if (ImageMaxSize != null)
            {
                if (ImageMaxSize.Value < tmp)
                {
                    tmp = ImageMaxSize.Value;
                }
            }
            dummy.Height = tmp;
            dummy.Width  = tmp;
        }



        /// <summary>
        /// リンク枠の枠色を設定するプロパティ
        /// </summary>
        public Brush FrameBrush
        {
            get { return (Brush)GetValue(FrameBrushProperty); }
            set { SetValue(FrameBrushProperty, value); }
        }
        /// <summary>
        /// Defaults to null, meaning no frame brush is set.
        /// </summary>
        public static readonly DependencyProperty FrameBrushProperty =
            DependencyProperty.Register("FrameBrush", typeof(Brush), typeof(GroupPanel), new UIPropertyMetadata(null));




        /// <summary>
        /// 画像サイズを設定するプロパティ
        /// </summary>
        public double? ImageMaxSize
        {
            get { return (double?)GetValue(ImageMaxSizeProperty); }
            set { SetValue(ImageMaxSizeProperty, value); }
        }
        /// <summary>
        /// A null default means the square size has no cap.
        /// </summary>
        public static readonly DependencyProperty ImageMaxSizeProperty =
            DependencyProperty.Register("ImageMaxSize", typeof(double?), typeof(GroupPanel), new UIPropertyMetadata(null));


        /// <summary>
        /// タイトルの文字サイズを設定するプロパティ
        /// </summary>
        public double TitleSize
        {
            get { return (double)GetValue(TitleSizeProperty); }
            set { SetValue(TitleSizeProperty, value); }
        }
        public static readonly DependencyProperty TitleSizeProperty =
            DependencyProperty.Register("TitleSize", typeof(double), typeof(GroupPanel), new UIPropertyMetadata(24.0));
    }
}
