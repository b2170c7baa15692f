/*
 * Hosts the startup wizard as a navigation window whose only page, AppUpdatePage, is created on
 * first access and shown from the constructor. Pages call back through the dialog interface.
 * CloseWizard ends the dialog with DialogResult false. GoNextPage from an AppUpdateVM sets
 * DialogResult to true and then runs that page's close handler. DoReboot passes the reboot request
 * to the application context.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Legal.Guardian.AppEnv;
using JalsaLia.Util.Logging;

namespace Legal.Guardian.UI.Startup
{
    /// <summary>StuartWizardDialog.xaml の相互作用ロジック</summary>
    public partial class StartupWizardDialog : NavigationWindow, IStartupWizardDialog
    {
        #region Private Menbers
        private static ILog Log = Logger.GetLog(typeof(StartupWizardDialog));

        #region Page
        private AppUpdatePage _appUpdatePage;
        #endregion
        #endregion

        #region コンストラクタ
        /// <summary>コンストラクタ</summary>
        public StartupWizardDialog()
        {
            InitializeComponent();

            //最初のページを表示する
            Navigate(AppUpdatePage);
        }
        #endregion

        #region Page Accessor
        private AppUpdatePage AppUpdatePage
        {
            get
            {
                if (_appUpdatePage == null)
                {
                    // Built once and reused by later accesses.
                    _appUpdatePage = new AppUpdatePage(this); ;
                }
                return _appUpdatePage;
            }
        }
        #endregion

        #region Wizard操作
        /// <summary>CloseWizard </summary>
        public void CloseWizard()
        {
            //キャンセルボタンが押されたことにする
            DialogResult = false;
        }

        /// <summary>
        /// 次のページへ
        /// </summary>
        public void GoNextPage(IStartupWizardPageVM from)
        {
            try
            {
                // This is an exact type match, so a subclass of AppUpdateVM or a null caller ends
                // the dialog with false.
                if (from != null && from.GetType().Equals(typeof(AppUpdateVM)))
                {
                    //OKボタンが押されたことにする
                    DialogResult = true;
                    // DialogResult is set before the page's close handler runs. If either step
                    // throws, the error is logged and the dialog ends with false instead.
                    from.OnClosePage();
                    return;
                }
            }
            catch (Exception se)
            {
                Log.Write(se);
            }

            //問題があれば終了
            DialogResult = false;
        }

        /// <summary>
        /// 再起動
        /// </summary>
        public void DoReboot()
        {
            AppCtx.Instance.DoReboot();
        }
        #endregion

        #region Public Properties
        public Window Wind
        {
            get
            {
                return this;
            }
        }
        #endregion
    }
}
