/*
 * Drives one user-configuration navigation. SetAppCtx turns the context's account and flags into a
 * TJSSeikyuuCtx, then OnInitUI initialises the engine and starts it navigating. In AutoMode, a
 * successful finish takes the event message as the new password and shows it in a dialog where the
 * user chooses whether to store it; the choice is saved and the main window closes. A failed
 * finish marks the request cancelled and, in AutoMode, shows the error text. SetAppCtx must run
 * before OnInitUI, or no navigation starts.
 */
using System;
using System.Windows;

using Legal.Util;
using Legal.Util.PDF;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using Legal.TJSNavigator.UI;

namespace Legal.TJSNavigator.UserConfig.UI
{
    /// <summary>
    /// UserConfigAppMainPresenter
    /// </summary>
    public class UserConfigAppMainPresenter : AppMainPresenterBase
    {
        private TJSSeikyuuCtx _targetCtx;

        public override int GetKubun()
        {
            return 0;
        }

        public void SetAppCtx(TJSUserConfigNavigatorAppCtx appCtx)
        {
            this.AppCtx = appCtx;

            _targetCtx = new TJSSeikyuuCtx();
            _targetCtx.UserAccount = new TJSUserAccount();
            ToukijouhouUserInfo info = appCtx.UserInfo;
            _targetCtx.UserAccount.UserID = info.UserName;
            _targetCtx.UserAccount.Password = info.Password;
            // The flags travel in the key bag as text; bool.ToString gives "True" or "False".
            _targetCtx.KeyInfoBag.SetValue("newpassword", appCtx.NewPassword);
            _targetCtx.KeyInfoBag.SetValue("automode", appCtx.AutoMode.ToString());
            _targetCtx.KeyInfoBag.SetValue("navigating", appCtx.Navigating.ToString());

            NaviStatus = NaviViewState.FinishConfirm;
        }
        public void OnInitUI(ITJSUserConfigNavigatorEngine engine)
        {
            this.InitEngine(engine);

            if (_targetCtx != null)
            {
                // Skipped when SetAppCtx has not run, which leaves the status unchanged.
                Engine.Navigate(_targetCtx);
                NaviStatus = NaviViewState.InNavigation;
            }
        }

        protected override void OnTJSNavigationFinished(TJSNavigationFinishedEventArgs e)
        {
            try
            {
                if (e.Reason == TJSNavigationFinishReason.Success)
                {
                    ConfirmNextMsgVisibility = Visibility.Visible;

                    TJSUserConfigNavigatorAppCtx appCtx = (TJSUserConfigNavigatorAppCtx)this.AppCtx;
                    if (appCtx.AutoMode)
                    {
                        // On success in AutoMode, the event message is taken as the password to
                        // show and save.
                        string pw = e.Message;

                        TkjPasswordConfig pwConfig = ToukiJouhouSafe.LoadPasswordConfig();
                        bool aes = false;
                        // Only Normal mode lets the user untick the save option in the dialog.
                        if (pwConfig.Mode == PasswordChangeMode.Normal)
                        {
                            aes = true;
                        }

                        // The dialog opens with the stored no-save preference, and lets the user
                        // change it only when aes is true.
                        ChangedPasswordVM vm = new ChangedPasswordVM() { Password = pw, NoSave = pwConfig.NotSaveRireki, EnableNoSave = aes };

                        ChangedPasswordDialog cDlg = new ChangedPasswordDialog() { DataContext = vm };
                        cDlg.ShowDialog();

                        // NoSave is read after the dialog closes, so the user's choice decides
                        // whether to save. A save failure only shows a message box; the option is
                        // still stored and the window still closes.
                        if (!vm.NoSave)
                        {
                            try
                            {
                                ToukiJouhouSafe.SaveUserPassword(_targetCtx.UserAccount.UserID, pw);
                            }
                            catch (Exception eks)
                            {
                                MessageBox.Show(eks.Message, "履歴保存");
                            }
                        }
                        ToukiJouhouSafe.SaveRirekiOption(vm.NoSave);

                        CloseMainWindow();
                    }
                }
                else
                {
                    // Any reason other than Success marks the request as cancelled by the cancel
                    // button; the error text is shown only in AutoMode.
                    _targetCtx.State = TJSSeikyuuCtxState.CancelByCancelButton;

                    TJSUserConfigNavigatorAppCtx appCtx = (TJSUserConfigNavigatorAppCtx)this.AppCtx;
                    if (appCtx.AutoMode)
                    {
                        // エラーメッセージ
                        this.ShowErrorMsg(e);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in this handler are logged rather than rethrown, so the status reset
                // below still runs.
                Log.Write(ex);
            }
            // Runs on every outcome and returns the view to FinishConfirm.
            NaviStatus = NaviViewState.FinishConfirm;
        }

        private static ILog Log = Logger.GetLog(typeof(UserConfigAppMainPresenter));

        /// <summary>
        /// Data context for ChangedPasswordDialog; NoSave carries the user's choice back to the
        /// presenter.
        /// </summary>
        class ChangedPasswordVM
        {
            public string Password
            {
                get;
                set;
            }
            public bool NoSave
            {
                get;
                set;
            }
            public bool EnableNoSave
            {
                get;
                set;
            }

        }
    }
}
