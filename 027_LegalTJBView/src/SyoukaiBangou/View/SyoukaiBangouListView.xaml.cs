namespace Legal.TJBView.SyoukaiBangou.View
{
    /// <summary>
    /// Interaction logic for SyoukaiBangouListView.xaml
    /// </summary>
    public partial class SyoukaiBangouListView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; this view adds no code of its own.
        /// </summary>
        public SyoukaiBangouListView()
        {
            InitializeComponent();
        }
    }
}
