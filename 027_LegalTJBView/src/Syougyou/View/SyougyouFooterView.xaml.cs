namespace Legal.TJBView.Syougyou.View
{
    /// <summary>
    /// Interaction logic for SyougyouFooterView.xaml
    /// </summary>
    public partial class SyougyouFooterView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; this view adds no code of its own.
        /// </summary>
        public SyougyouFooterView()
        {
            InitializeComponent();
        }
    }
}
