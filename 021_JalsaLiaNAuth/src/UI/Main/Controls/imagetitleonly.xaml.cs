/*
 * Sizes the inner image as a square whose side is the smaller of the control's height and width.
 * That side is capped by ImageMaxSize when it is set and raised to zero if it is negative. The
 * size is recomputed on every SizeChanged event, and also whenever either dependency property
 * changes, using ActualHeight and ActualWidth. TitleSize defaults to 24.0, and changing it also
 * triggers a resize even though ResizeImage never reads it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace JalsaLia.NAuth.UI.Main.Controls
{
    public partial class ImageTitleOnly : UserControl
    {
        #region DependencyProperties
        public static readonly DependencyProperty ImageMaxSizeProperty =
            DependencyProperty.Register("ImageMaxSize", typeof(double?), typeof(ImageTitleOnly),
                new UIPropertyMetadata(null, new PropertyChangedCallback(OnCustomPropertyChanged)));

        public static readonly DependencyProperty TitleSizeProperty =
        DependencyProperty.Register("TitleSize", typeof(double), typeof(ImageTitleOnly),
            new UIPropertyMetadata(24.0, new PropertyChangedCallback(OnCustomPropertyChanged)));

        #endregion DependencyProperties

        public ImageTitleOnly()
        {
            InitializeComponent();

            // Subscribed after InitializeComponent so that the named image element exists before
            // any resize can touch it.
            this.SizeChanged += OnSizeChanged;
        }

        void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.IsEmpty == false)
                ResizeImage(e.NewSize.Height, e.NewSize.Width);
        }

        private void ResizeImage(double height, double width)
        {
            // The square side comes from the shorter edge; for example, a 300 high by 200 wide
            // control gives 200.
            double size = (height < width) ? height : width;

            if (ImageMaxSize != null)
            {
                // With ImageMaxSize 150 the 200 from the example becomes 150; a null ImageMaxSize
                // leaves the side uncapped.
                if (ImageMaxSize < size)
                    size = (double)ImageMaxSize;
            }

            // A negative ImageMaxSize would otherwise pass through, and WPF rejects negative
            // Height and Width values.
            if (size < 0)
                size = 0;

            image.Height = size;
            image.Width = size;
        }

        #region DependencyProperties
        private static void OnCustomPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = obj as ImageTitleOnly;
            if (ctrl != null)
            {
                // Before the first layout pass ActualHeight and ActualWidth are 0, so the image
                // stays 0 by 0 until the next SizeChanged event.
                ctrl.ResizeImage(ctrl.ActualHeight, ctrl.ActualWidth);
            }
        }


        public double? ImageMaxSize
        {
            get { return (double?)GetValue(ImageMaxSizeProperty); }
            set { SetValue(ImageMaxSizeProperty, value); }
        }


        public double TitleSize
        {
            get { return (double)GetValue(TitleSizeProperty); }
            set { SetValue(TitleSizeProperty, value); }
        }
        #endregion
    }
}
