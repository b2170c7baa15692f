/*
 * Hosts the user-configuration navigator view and creates its own UserConfigAppMainPresenter as
 * the data context. The presenter is exposed so its context can be set before the control loads.
 * On the first Loaded event, the view hands the NaviBrowser's engine to the presenter to start
 * navigating.
 */
using System.Windows;
using System.Windows.Controls;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using Legal.TJSNavigator.UI.Controls.TJSNaviBrowser;

namespace Legal.TJSNavigator.UserConfig.UI
{
    /// <summary>
    /// UserConfigAppMainView.xaml の相互作用ロジック
    /// </summary>
    public partial class UserConfigAppMainView : UserControl
    {
        private UserConfigAppMainPresenter _presenter;

        public UserConfigAppMainView()
        {
            InitializeComponent();
            _presenter = new UserConfigAppMainPresenter();
            this.DataContext = _presenter;
        }

        public UserConfigAppMainPresenter GetPresenter()
        {
            return _presenter;
        }

        private bool bInit;
        /// <summary>
        /// Loaded can fire again when the control re-enters the visual tree; bInit keeps the engine
        /// from being initialised and navigated twice.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (bInit)
            {
                return;
            }
            bInit = true;

            _presenter.OnInitUI(this.NaviBrowser.Engine);
        }
    }
}
