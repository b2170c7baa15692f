/*
 * Parses the command-line arguments and chooses which navigator context the application runs with.
 * Init must be called first: it stores the arguments, applies the /gaiji switch, builds the
 * session folder from /Folder and /SessionFileName, and reads /AppMode. It then picks a
 * password-change context when a /ChangePassword argument is present, a settings context for
 * /TJSSetting, or otherwise a real-estate or commercial-registry context chosen by the session's
 * service kind. Before the main real-estate and commercial contexts are created,
 * CheckPasswordModify may launch a separate program to change an aging password and copy the newly
 * stored password into the matching requests. Argument values are looked up by prefix and read
 * after the first '='.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;

using JalsaLia.Util.Logging;
using Legal.MS.IE;

using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using Legal.ToukiJouhouService.DataModel;
using Legal.G2Bridge.Tokinet.DataModel;

namespace Legal.TJSNavigator {

    /// <summary>
    /// 取消処理のためのキャンセルエクセプション。
    /// </summary>
    public class CancelException: Exception { 
    }

    /// <summary>
    /// T-JSNavigatorアプリケーションクラス。
    /// </summary>
    public class TJSNavigatorApp {

        /// <summary>
        /// ログ。
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(TJSNavigatorApp));

        /// <summary>
        /// Assigned by Init and null until then; AppCtx returns it as is.
        /// </summary>
        private TJSNavigatorAppCtx _appCtx;
        private String[] _appStartupArgs;

        public void Init(String[] args) {
            WebBrowserControlSettings.CheckAndInit();

            #region アプリケーション起動引数の解析
            // A null or empty argument array becomes an empty array, so the lookup helpers can
            // loop without null checks.
            if ((args == null) || (args.Length < 1)) {
                this._appStartupArgs = new String[] { };
            } else {
                this._appStartupArgs = args;
            }

            try {
                var gaiji = GetAppStartupArgValue("/gaiji");
                //使用しないときのみ使用しない。デフォルト使用。
                if(!String.IsNullOrEmpty(gaiji) && gaiji.Equals("no", StringComparison.OrdinalIgnoreCase)){
                    try {
                        // A failure inside SetUseFA is logged and startup continues.
                        Legal.ToukiJouhouService.DataModel.UdcAlternativeMapFactory.SetUseFA(false);
                    } catch (Exception ex) {
                        Log.Write(ex);
                    }
                }
            } catch {
            }

            TJSSeikyuuSessionFolder ctxFolder = new TJSSeikyuuSessionFolder();
            // A missing /Folder leaves RootDirectory as an empty string, since
            // GetAppStartupArgValue never returns null.
            ctxFolder.RootDirectory = GetAppStartupArgValue("/Folder");

            #region セッションファイル名

            try {
                String sessionFileName = GetAppStartupArgValue("/SessionFileName");
                if (!String.IsNullOrEmpty(sessionFileName)) {
                    ctxFolder.SessionFileName = sessionFileName;
                }
            } catch {
            }

            #endregion

            // TJSMain is used when /AppMode is absent or matches neither TJSSub nor MOJOPSSub,
            // compared case-insensitively with the enum names.
            TJSNaviAppMode mode = TJSNaviAppMode.TJSMain;

            #region アプリケーションモード

            try {
                String modeStr = GetAppStartupArgValue("/AppMode");
                if (!String.IsNullOrEmpty(modeStr)) {
                    if (modeStr.Equals(TJSNaviAppMode.TJSSub.ToString(), StringComparison.OrdinalIgnoreCase)) {
                        mode = TJSNaviAppMode.TJSSub;
                    } else if (modeStr.Equals(TJSNaviAppMode.MOJOPSSub.ToString(), StringComparison.OrdinalIgnoreCase)) {
                        mode = TJSNaviAppMode.MOJOPSSub;
                    }
                }
            } catch (Exception ex) {
                Log.Write(ex);
            }
            #endregion

            // 法務省連携
            Boolean runFenrobexNavi = true;
            this._appCtx = null;

            // The three branches are exclusive and checked in order: a /ChangePassword argument
            // wins over /TJSSetting, and only when neither is present does the session's service
            // kind decide.
            if (IsChangePassword()) {
            
                var userID = GetAppStartupArgValue("/ID");
                if (String.IsNullOrEmpty(userID))
                {
                    // Checked before GetUserInfo, so a missing /ID ends Init with this message and
                    // no context is created.
                    throw new Exception("ユーザーIDが指定されていません");
                }

                var userInfo = ToukiJouhouSafe.GetUserInfo(GetAppStartupArgValue("/ID"));
                var nextOption = GetAppStartupArgValue("/ChangePassword");
                if (nextOption == "new" || nextOption == "navigating") // 有効期限切れパスワード変更後に、ナビゲーションの再開が必要。
                {
                    String newPassword = GetAppStartupArgValue("/NewPassword");
                    // The new password is read as one line of standard input only when
                    // /NewPassword is absent and /StdInPassword=1; CheckPasswordModify below uses
                    // this to pass it without putting it on the command line.
                    if (String.IsNullOrEmpty(newPassword) && "1".Equals(GetAppStartupArgValue("/StdInPassword")))
                    {
                        newPassword = Console.In.ReadLine();
                    }

                    //モーダルダイアログ表示の為、アプリケーションシャットダウンの条件変更
                    Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

                    var vm = new Legal.TJSNavigator.UserConfig.UI.ChangePasswordVM(userInfo);

                    // Counts how many of the two inputs were supplied: /PW=ok reuses the stored
                    // old password as the current one, and a supplied new password fills
                    // PasswordNew. The launch from CheckPasswordModify in AutoChange mode passes
                    // /PW=ok and /StdInPassword=1, giving a count of 2.
                    int autoModeOn = 0;
                    if ("ok".Equals(GetAppStartupArgValue("/PW")))
                    {
                        vm.UserPassword = vm.PasswordOld;
                        ++autoModeOn;
                    }
                    if (!String.IsNullOrEmpty(newPassword))
                    {
                        vm.PasswordNew = newPassword;
                        ++autoModeOn;
                    }

                    if (autoModeOn != 2) // パスワード設定方法が「ただしい名寄せパスワード」または新パスワードの指定ない場合のみダイアログを表示する。
                    {
                        var result = new Legal.TJSNavigator.UserConfig.UI.ChangePasswordDialog() { DataContext = vm }.ShowDialog();
                        // A false result or a closed dialog with no result cancels the change by
                        // throwing CancelException.
                        if (!result.GetValueOrDefault() || !result.HasValue)
                        {
                            Log.Write(LogSeverity.Info, "パスワード変更キャンセル");
                            throw new CancelException();
                        }

                        // A successful administrator authentication replaces the entered current
                        // password with the stored one; if authentication fails, the entered value
                        // is kept.
                        if (vm.UseAdimPassword)
                        {
                            if (Legal.G2Bridge.G2ENV.AdminAuthService.Instance.Authenticate(vm.UserPassword))
                            {//管理者パスワード使用の場合、現在のパスワードのまま保存する。
                                vm.UserPassword = userInfo.Password;
                            }
                        }
                    }

                    userInfo.Password = vm.UserPassword;
                    newPassword = vm.PasswordNew;

                    //モーダルダイアログ表示以外は従来通り
                    Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;

                    // Both /ChangePassword=new and =navigating create an AutoMode context carrying
                    // the new password; only navigating also sets Navigating.
                    this._appCtx = new UserConfig.TJSUserConfigNavigatorAppCtx(userInfo)
                    {
                        NewPassword = newPassword,
                        AutoMode = true
                    };
                    if (nextOption == "navigating") {
                        ((UserConfig.TJSUserConfigNavigatorAppCtx)this._appCtx).Navigating = true;
                    }
                } else {
                    // Any other /ChangePassword value, including one with no '=', opens the
                    // user-config context without a preset new password.
                    this._appCtx = new UserConfig.TJSUserConfigNavigatorAppCtx(userInfo);
                }

            } else if (IsTJSSetting()) {
                this._appCtx = new UserConfig.TJSSettingAppCtx();

            } else {
                // Only the Fudousan and Syougyou service kinds assign a context here; for any
                // other kind _appCtx stays null when AppMode is set below.
                switch (ctxFolder.SeikyuuSession.ServiceKubun) {
                    case TJSServiceKubun.Fudousan:




                        switch (mode) {

                            case TJSNaviAppMode.MOJOPSSub:
                                this._appCtx = new Legal.TJSNavigator.Fudousan.MOJOPSFudousanAppCtx();
                                break;
                            case TJSNaviAppMode.TJSSub:

                                this._appCtx = new Legal.TJSNavigator.Fudousan.TJSFudousanNavigatorAppCtx();
                                break;
                            case TJSNaviAppMode.TJSMain:
                            default:
                                // The password-age check runs only in the main mode; the sub modes
                                // create their contexts without it.
                                this.CheckPasswordModify(ctxFolder);

                                if (runFenrobexNavi) {
                                    this._appCtx = new Legal.TJSNavigator.Fudousan.TJSFudousanNavigatorControllerAppCtx();
                                } else {
                                    this._appCtx = new Legal.TJSNavigator.Fudousan.TJSFudousanNavigatorAppCtx();
                                }

                                //任意アラートファイルの削除
                                try {
                                    // Any deletion failure is ignored; File.Delete does nothing
                                    // when the file does not exist.
                                    File.Delete(Path.Combine(Path.GetTempPath(), "Legal\\NavigatorCache\\Alert.xml"));
                                } catch {
                                }
                                break;
                        }
                        break;

                    case TJSServiceKubun.Syougyou:
                        this.CheckPasswordModify(ctxFolder);
                        this._appCtx = new Legal.TJSNavigator.Syougyou.TJSSyougyouNavigatorAppCtx();
                        Log.Write(LogSeverity.Info, "TJSSyougyouNavigatorAppCtx");
                        //任意アラートファイルの削除
                        try {
                            File.Delete(Path.Combine(Path.GetTempPath(), "Legal\\NavigatorCache\\Alert.xml"));
                        } catch {
                        }
                        break;
                }

                // The mode and session folder are attached only to these request contexts; the
                // password and settings contexts don't receive them.
                this._appCtx.AppMode = mode;
                this._appCtx.SessionFolder = ctxFolder;
            }

            try {
                // /bukkensearch=0, matched exactly, turns the flag off for whichever context was
                // created; any exception here is swallowed.
                this._appCtx.RunFenrobexNavi = runFenrobexNavi;
                var bukkenSearch = GetAppStartupArgValue("/bukkensearch");
                if (!String.IsNullOrEmpty(bukkenSearch) && bukkenSearch.Equals("0")) {
                    this._appCtx.RunFenrobexNavi = false;
                }
            } catch {
            }
            #endregion
        }

        /// <summary>
        /// パスワード更新が必要かチェックしてあれば更新。
        /// </summary>
        /// <remarks>
        /// パスワード更新が必要な場合、リクエスト中すべてのアカウントを更新する(同じアカウントなので結果的に最新にまとまる)
        /// リクエスト中のアカウントが取れない場合、また有効期限が取れない場合は何もしない。
        /// </remarks>
        private void CheckPasswordModify(TJSSeikyuuSessionFolder sessionFolder) {
            var passConfig = ToukiJouhouSafe.LoadPasswordConfig();
            // Skipped when the mode is Normal (manual), when there are no requests, or when the first
            // request has no ID or password.
            if (passConfig.Mode == PasswordChangeMode.Normal) return;

            TJSSeikyuuCtx firstCtx = null;
            try {
                // First() throws on an empty request list; the catch turns that into null and the
                // early return below.
                firstCtx = sessionFolder.SeikyuuSession.Requests.First();
            } catch { }
            if (firstCtx == null) return;

            if (String.IsNullOrEmpty(firstCtx.UserAccount.UserID)) return;

            if (String.IsNullOrEmpty(firstCtx.UserAccount.Password)) return;

            ToukijouhouPassword nextPassword = null;
            ToukijouhouPassword autoModePassword = null;
            ToukiJouhouSafe.GetNextUserPassword(firstCtx.UserAccount.UserID, firstCtx.UserAccount.Password, out nextPassword, out autoModePassword);

            if (nextPassword == null) return;
            if (nextPassword.Modify == null) return;

            // Only the date part of the last change is kept, so the time of day doesn't shift the
            // count; a change at 23:00 on day 1 checked at 01:00 on day 31 gives Days = 30.
            var modifyDate = new DateTime(nextPassword.Modify.Value.Year, nextPassword.Modify.Value.Month, nextPassword.Modify.Value.Day);
            var currentDate = DateTime.Now - modifyDate;

            // The prompt appears once Days reaches Span; with Span 90 and 89 days elapsed this
            // returns without asking, and with Span 0 or less every run with a known change date
            // prompts.
            if (passConfig.Span > 0 && currentDate.Days < passConfig.Span) return;



            try {

                //モーダルダイアログ表示の為、アプリケーションシャットダウンの条件変更
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

                // Answering No returns early, and the finally block still restores
                // OnMainWindowClose.
                if (MessageBox.Show(string.Format("{0}のパスワードの更新時期になりました。パスワードを更新しますか？", firstCtx.UserAccount.UserID), "パスワード更新", MessageBoxButton.YesNo) != MessageBoxResult.Yes) {
                    return;
                }

                var currentAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                // The executable is looked up next to the running assembly and started with
                // /ChangePassword=navigating, which Init handles in its password-change branch.
                var targetPath = Path.Combine(Path.GetDirectoryName(currentAssembly.Location), "LTJSNaviApp.exe");

                // The ID is quoted so spaces or quotes in it stay one argument.
                var prm = QuoteArgument("/ID=" + firstCtx.UserAccount.UserID) + " /ChangePassword=navigating";
                String stdinPassword = null;

                // Only in AutoChange mode with an autoModePassword available does the child get
                // /PW=ok and the password on standard input, which makes its Init skip the dialog;
                // otherwise the child shows the dialog.
                if ((passConfig.Mode == PasswordChangeMode.AutoChange) && (autoModePassword != null))
                {
                    prm += " /PW=ok /StdInPassword=1";
                    stdinPassword = autoModePassword.Password;
                }

                // Redirecting standard input requires UseShellExecute to be false, so the two
                // flags are always opposites.
                var psi = new System.Diagnostics.ProcessStartInfo(targetPath, prm)
                {
                    UseShellExecute = (stdinPassword == null),
                    RedirectStandardInput = (stdinPassword != null)
                };

                using (var p = System.Diagnostics.Process.Start(psi))
                {
                    if (stdinPassword != null)
                    {
                        p.StandardInput.WriteLine(stdinPassword);
                        // Closing stdin after the single line lets the child's ReadLine finish.
                        p.StandardInput.Close();
                    }
                    // Blocks until the child exits, polling once a second.
                    while (!p.WaitForExit(1000))
                    {
                    };
                }

                var currentPassword = ToukiJouhouSafe.GetUserPassword(firstCtx.UserAccount.UserID);

                // An unchanged stored password means the child changed nothing, so the requests
                // keep their passwords.
                if (firstCtx.UserAccount.Password.Equals(currentPassword)) return;  // 何もなかった

                // 上の処理を行う前に取得したパスワードだと、無条件で失敗するので、、
                foreach (var ctx in sessionFolder.SeikyuuSession.Requests) {
                    // Only requests with the same user ID get the new password; other accounts
                    // keep theirs.
                    if (firstCtx.UserAccount.UserID.Equals(ctx.UserAccount.UserID)) {
                        ctx.UserAccount.Password = currentPassword;
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the early return after No and any exception.
                Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            }
        }

        /// <summary>
        /// コマンドライン引数として一つの値になるように引用符で囲む。
        /// </summary>
        private static String QuoteArgument(String value) {
            // Null is treated as empty, which produces a pair of quotes.
            if (value == null) value = String.Empty;
            var sb = new System.Text.StringBuilder("\"");
            // Counts a run of backslashes so their escaping can be decided once the next character
            // is known.
            int backslashes = 0;
            foreach (char c in value) {
                if (c == '\\') {
                    backslashes++;
                    continue;
                }
                if (c == '"') {
                    // Before a quote each backslash is doubled and one more escapes the quote;
                    // a\"b becomes "a\\\"b". Elsewhere backslashes are copied unchanged.
                    sb.Append('\\', backslashes * 2 + 1);
                } else {
                    sb.Append('\\', backslashes);
                }
                sb.Append(c);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not escaped; C:\dir\
            // becomes "C:\dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        private Boolean IsChangePassword() {
            foreach (var arg in this._appStartupArgs) {
                if (arg == null) continue;
                // Prefix match ignoring case, so /ChangePassword counts with or without a value.
                if (arg.StartsWith("/ChangePassword", StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
            }
            return false;
        }

        private Boolean IsTJSSetting() {
            foreach (var arg in this._appStartupArgs) {
                if (arg == null) continue;
                // Same prefix test as IsChangePassword, for /TJSSetting.
                if (arg.StartsWith("/TJSSetting", StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// アプリケーションコンテキスト。
        /// </summary>
        public TJSNavigatorAppCtx AppCtx {
            get {
                return this._appCtx;
            }
        }

        /// <summary>
        /// アプリケーション引数
        /// </summary>
        private String[] AppStartupArgs {
            get {
                return this._appStartupArgs;
            }
        }

        /// <summary>
        /// アプリケーション引数の値を取初。
        /// </summary>
        private String GetAppStartupArgValue(String paramName) {
            foreach (var arg in this._appStartupArgs) {
                if (arg == null) continue;
                // The first argument starting with paramName, ignoring case, decides; /ID=abc
                // gives abc.
                if (arg.StartsWith(paramName, StringComparison.OrdinalIgnoreCase)) {
                    var idx = arg.IndexOf('=');
                    // A match without '=' is skipped and the search goes on; when nothing matches
                    // the result is an empty string, never null.
                    if (idx > 0) {
                        try {
                            return arg.Substring(idx + 1);
                        } catch {
                            // 握りつぶし
                            break;
                        }
                    }
                }
            }
            return String.Empty;
        }

    }
}
