namespace Legal.TJBView.SyoukaiBangou.View
{
    /// <summary>
    /// Interaction logic for SyoukaiBagouView.xaml
    /// </summary>
    public partial class SyoukaiBagouView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; this view adds no code of its own.
        /// </summary>
        public SyoukaiBagouView() { InitializeComponent(); }
    }
}
