/*
 * Code-behind for a view whose bar2 panel gets a minimum width only while maximized.
 */
namespace Legal.TJBView.Syougyou.View
{
    /// <summary>
    /// Interaction logic for SyougyouBoxView.xaml
    /// </summary>
    public partial class SyougyouBoxView : System.Windows.Controls.UserControl
    {
        public SyougyouBoxView()
        {
            InitializeComponent();
        }

        private void bar2_Collapsed(object sender, System.Windows.RoutedEventArgs e)
        {
            bar2.MinWidth = 0;
        }

        private void bar2_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // MinWidth is 400 while bar2 is maximized and 0 otherwise, and collapsing also drops
            // it to 0 so the panel can shrink fully.
            if (bar2.IsMaximized)
            {
                bar2.MinWidth = 400;
            }
            else
            {
                bar2.MinWidth = 0;
            }
        }

    }
}
