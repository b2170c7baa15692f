/*
 * Code-behind for the update page of the startup wizard: it creates an AppUpdateVM, gives it the
 * owning wizard dialog and binds it as the DataContext, then starts the update check when the page
 * loads.
 */
namespace Legal.Guardian.UI.Startup
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// AppUpdatePage.xaml の相互作用ロジック
    /// </summary>
    public partial class AppUpdatePage : Page
    {
        private AppUpdateVM _vm;

        /// <param name="owner"></param>
        public AppUpdatePage(IStartupWizardDialog owner)
        {
            InitializeComponent();

            _vm = new AppUpdateVM();
            _vm.OwnerDialog = owner;

            this.DataContext = _vm;
        }

        /// <summary>
        /// VM.
        /// </summary>
        public AppUpdateVM PageVM
        {
            get { return _vm; }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            _vm.BeginCheckForUpdate();
        }
    }
}
