/*
 * Runs the update-information check and its settings screen. Run either shows the option and
 * request-config dialogs and then shuts the application down, or opens the window and starts the
 * information fetch through MiharibanManager, handing it a temp result path and the window handle.
 * When the fetch ends, SonotaExitEventHandler parses that file into error lines and patch findings
 * on the view model, deletes it, and then shows or closes the window. The handler reads _win, _vm
 * and _resultfile, so it relies on Run having set all three first.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.IO;

using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.G2ENV;

using Legal.Tokinet.Mihariban;
using Legal.Tokinet.Model.Mihariban;
using Microsoft.Windows.Controls;

namespace Legal.Tokinet.WhatsNew
{
    public class WhatsNewCtx
    {
        /// <summary>
        /// Window and view model created by Run and reused by the fetch callback; null until Run
        /// gets past its early exits.
        /// </summary>
        WhatsNewWindow _win = null;
        WhatsNewVM _vm = null;
        MiharibanManager _manager = null;

        /// <summary>
        /// "WhatsNewSetting" runs only the settings dialogs, "WhatsNewView" always shows the
        /// window, and any other value shows it only when something needs attention.
        /// </summary>
        public string Action { get; set; }

        public void Run()
        {
            _manager = MiharibanManager.Instance;

            if (Action == "WhatsNewSetting")
            {
                // Keeps the application alive when the option dialog closes, so the request-config
                // dialog, the saves and the shortcut update still run before the explicit Shutdown
                // below.
                Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

                // Reloads the options before binding so the dialog starts from the stored values.
                _manager.MiharibanOptionRefresh();
                WhatsNewOptionDialog dlg = new WhatsNewOptionDialog();
                dlg.DataContext = new WhatsNewOptionVM(_manager.MiharibanOption);
                dlg.ShowDialog();
                // Saved whatever the dialog result, because WhatsNewOptionVM writes edits straight
                // into this same option object.
                _manager.MiharibanOption.Save();
                // DialogResult is nullable and stays null when the dialog is closed without
                // setting it; only true goes on to the request settings.
                if (dlg.DialogResult != null && dlg.DialogResult.Value == true)
                {
                    RequestConfigDialog dlg2 = new RequestConfigDialog();
                    RequestConfig conf = new RequestConfig();
                    conf.Load();
                    dlg2.DataContext = conf;
                    dlg2.ShowDialog();
                    if (dlg2.DialogResult != null && dlg2.DialogResult.Value == true)
                    {
                        // The request settings are written back only when their own dialog is
                        // confirmed.
                        conf.Save();
                    }
                }
                // The shortcut is created or removed to match the option on every settings run,
                // even when the dialog was cancelled.
                if (_manager.MiharibanOption.Shortcut)
                {
                    MiharibanShortcut.CreateShortcut(true);
                }
                else
                {
                    MiharibanShortcut.DeleteShortcut();
                }
                Application.Current.Shutdown();
                return;
            }

            // With the feature switched off and no explicit view request, nothing is fetched or
            // shown.
            if (Action != "WhatsNewView" && _manager.MiharibanOption.WhatsNew == false)
            {
                Application.Current.Shutdown();
                return;
            }

            _vm = new WhatsNewVM(_manager);

            _win = new WhatsNewWindow();

            _win.DataContext = _vm;

            if (Action != "WhatsNewView")
            {
                // 最初から表示しない。
                _win.WindowState = WindowState.Minimized;
                // The view model's close handling is attached only in this background mode, not
                // when the window was opened on request.
                _win.Closing += _vm.OnClosing;
            }
            // The window must be shown first, because WindowInteropHelper.Handle is zero until the
            // native window exists.
            _win.Show();

            // The path is stored before the fetch starts so the exit handler can find and parse
            // the result file.
            _resultfile = GetTempFile();

#pragma warning disable 0618
            WindowInteropHelper whnd = new WindowInteropHelper(_win);
            _manager.DoWebInfoSonota(
                new EventHandler(SonotaExitEventHandler)
                , _resultfile
                , true
                , whnd.Handle);
#pragma warning restore 0618
        }

        /// <summary>
        /// Returns a fresh GUID-named path inside a temp subfolder, creating the folder if needed;
        /// the file itself is not created here.
        /// </summary>
        private static string GetTempFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "Sampleware");
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return Path.Combine(dir, Guid.NewGuid().ToString());
        }

        /// <summary>
        /// 画面を閉じます。
        /// </summary>
        private void Close()
        {
            if (_win != null)
            {
                _win.Close();
            }
        }

        /// <summary>
        /// 画面を表示します。
        /// </summary>
        private void Show()
        {
            if (_win != null)
            {
                // Hidden while it is resized, moved and restored from minimized, then made visible
                // again.
                _win.Visibility = Visibility.Hidden;
                MoveCenter();
                _win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // Topmost brings the window to the front; WindowActivated clears it and
                // unsubscribes on the first activation, so it does not stay above other windows.
                _win.Activated += WindowActivated;
                _win.Topmost = true;
                _win.WindowState = WindowState.Normal;
                _win.Visibility = Visibility.Visible;
                _win.Activate();
                _win.Focus();
            }
        }

        private void WindowActivated(object sender, EventArgs e)
        {
            _win.Topmost = false;
            _win.Activated -= WindowActivated;
        }

        /// <summary>
        /// ウインドウ位置をスクリーンセンターに移動します。
        /// </summary>
        private void MoveCenter()
        {
            try
            {
                // Example: a 1920x1040 work area and an 800x600 window give margins of 1120 and
                // 440, so Left 560 and Top 220. A window larger than the work area is placed at 0
                // and shrunk to fit. Any exception is swallowed so the window is still shown.
                Rect r = System.Windows.SystemParameters.WorkArea;
                double marginWidth = r.Width - _win.Width;
                double marginHeight = r.Height - _win.Height;
                if (marginWidth > 0)
                {
                    _win.Left = marginWidth / 2;
                }
                else
                {
                    _win.Left = 0;
                    _win.Width = r.Width;
                }
                if (marginHeight > 0)
                {
                    _win.Top = marginHeight / 2;
                }
                else
                {
                    _win.Top = 0;
                    _win.Height = r.Height;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 情報収集終了時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SonotaExitEventHandler(object sender, EventArgs e)
        {
            // Without a result file, parsing is skipped, but the refresh and the show-or-close
            // decision below still run.
            if (!string.IsNullOrEmpty(_resultfile) && File.Exists(_resultfile))
            {
                string errorMsg = string.Empty;

                UpdateRequestSession sess = new UpdateRequestSession();
                sess.LoadResult(_resultfile);

                // Each result with a message adds a "Title<TAB>Message" line. Two failures give
                // "A\tm1\r\nB\tm2".
                foreach (UpdateResult r in sess.Results)
                {
                    if (!string.IsNullOrEmpty(r.Message))
                    {
                        bool noErrorSet = false;
                        // Shared-resource messages are dropped when the service flag is set and
                        // the web check is off.
                        if (LglTopicsService.Instance.IsNoUseFenrobexOnline && _manager.MiharibanOption.WebCheck == false)
                        {
                            if (r.Message.IndexOf("共有リソース") >= 0)
                            {
                                noErrorSet = true;
                            }
                        }

                        if (noErrorSet == false)
                        {
                            ResourceInfo info = ResourceInfo.Create(r.ResourceType);
                            string line = info.Title + "\t" + r.Message;
                            if (string.IsNullOrEmpty(errorMsg))
                            {
                                errorMsg = line;
                            }
                            else
                            {
                                errorMsg += "\r\n" + line;
                            }
                        }
                    }
                    else
                    {
                        // A patch result without a message is checked for a pending patch; if none
                        // is found, CheckAppConfig's 1 (versions differ) or 2 (version too old)
                        // still flags it with a message.
                        if (r.ResourceType == DownloadResourceType.LegalPatch)
                        {
                            checkPatchResult(r);
                            if (_vm.ExistPatch == false)
                            {
                                int check = CheckAppConfig();
                                if (check == 1)
                                {
                                    _vm.ExistPatch = true;
                                    _vm.PatchError = "バージョンが一致していません。\r\n" + this.GetAppConfig();
                                }
                                else if (check == 2)
                                {
                                    _vm.ExistPatch = true;
                                    _vm.PatchError = "アプリケーションのバージョンが古いため、オンライン申請が正しくできません。バージョンアップをしてください。\r\n" + this.GetAppConfig();
                                }
                            }
                        }
                    }
                }
                // Errors is only assigned when there is text, so an empty pass leaves its earlier
                // value.
                if (!string.IsNullOrEmpty(errorMsg))
                {
                    _vm.Errors = errorMsg;
                }
                File.Delete(_resultfile);
            }
            _manager.RefreshInfo();

            // 更新コンポーネント関連で確認していない物がある場合は、表示（必ずクローズボタンでのみ画面を閉じたいため）
            if (_vm.IsExistVupNavigate && _vm.IsNextCloseVupNavigate == false)
            {
                _vm.Status = "確認終了";
                _win.Dispatcher.Invoke(new Action(Show));
            }
            else
            {
                if (_vm.IsExistNewInfo)
                {
                    _vm.Status = "確認終了";
                    _win.Dispatcher.Invoke(new Action(Show));
                }
                else if (Action == "WhatsNewView")
                {
                    _vm.Status = "確認終了";
                    _win.Dispatcher.Invoke(new Action(Show));
                }
                else
                {
                    if (_vm.ExistErrors || _vm.ExistPatch)
                    {
                        _vm.Status = "確認終了";
                        _win.Dispatcher.Invoke(new Action(Show));
                    }
                    else
                    {
                        _win.Dispatcher.Invoke(new Action(Close));
                    }
                }
            }
        }

        /// <summary>
        /// パッチファイルの確認を行う。
        /// </summary>
        /// <param name="result"></param>
        private void checkPatchResult(UpdateResult result)
        {
            if (result.ResourceType != DownloadResourceType.LegalPatch)
            {
                return;
            }

            // A later download timestamp means a new patch arrived. Equal timestamps lead to an
            // inspection of the downloaded Patch.xml. An older one does nothing.
            if (result.After.Updated > result.Before.Updated)
            {
                _vm.ExistPatch = true;
            }
            else if (result.After.Updated == result.Before.Updated)
            {
                string errorMessage = string.Empty;

                ResourceInfo info = ResourceInfo.Create(DownloadResourceType.LegalPatch);
                string localpath = info.CurrentLocalResouceFolder;
                // Without a local patch folder there is nothing to compare, and no message is set.
                if (!string.IsNullOrEmpty(localpath) && System.IO.Directory.Exists(localpath))
                {
                    WebPatchEntry localpatch = new WebPatchEntry();
                    localpatch.Load(Path.Combine(localpath, "Patch.xml"));
                    LglTopicsService lglts = LglTopicsService.Instance;
                    // Only the patch file's AppID is upper-cased; the service value is compared as
                    // it is.
                    if (lglts.AppID == localpatch.AppID.ToUpper())
                    {
                        // Both PSVersion and KitID must parse as System.Version; "9.01.00"
                        // compares as 9.1.0.
                        Version current = new Version(lglts.PSVersion);
                        Version local = new Version(localpatch.KitID);
                        if (local == current)
                        {
                            string kitpatchid = localpatch.PatchID;
                            string localpatchid = lglts.PSPatchVersion;
                            // Patch IDs are compared as integers, with non-numeric or empty text
                            // counting as 0. Kit "3" against installed "2" gives 3 > 2, so a
                            // downloaded patch is not yet applied.
                            if (ConvertInt(kitpatchid, 0) > ConvertInt(localpatchid, 0))
                            {
                                _vm.ExistPatch = true;

                                if (lglts.IsNoUseFenrobexOnline)
                                {
                                    errorMessage = "最新のバージョンアップ用ファイルはダウンロードされていますが、適用されていません。\r\n" +
                                        "必ずバージョンアップしてください。";
                                }
                                else
                                {
                                    errorMessage = "最新のバージョンアップ用ファイルはダウンロードされていますが、適用されていません。\r\n" +
                                        "オンライン申請が正しくできない場合がありますので、必ずバージョンアップしてください。";
                                }
                            }
                        }
                        else if (local > current)
                        {
                            _vm.ExistPatch = true;
                            if (lglts.IsNoUseFenrobexOnline)
                            {
                                errorMessage = "アプリケーションのバージョンが古いため、パッチが適用されていません。\r\n" +
                                    "必ずパッチを適用してください。";
                            }
                            else
                            {
                                errorMessage = "アプリケーションのバージョンが古いため、パッチが適用されていません。\r\n" +
                                    "オンライン申請が正しくできない場合がありますので、必ずパッチを適用してください。";
                            }
                        }
                    }
                    else
                    {
                        _vm.ExistPatch = true;
                        errorMessage = "異なるアプリケーションのパッチがダウンロードされています。";
                    }
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        string adddescription = string.Empty;
                        // Appends the application details and the patch's target version and SP
                        // number to whichever message was chosen.
                        adddescription = string.Format("\r\n{0}\r\n" +
                            "[パッチ情報]\r\n" +
                            "TargetVersion={1} SP={2}",
                            GetAppConfig(),
                            localpatch.KitID,
                            localpatch.PatchID);
                        _vm.PatchError = errorMessage + adddescription;
                    }
                }
            }
        }

        /// <summary>
        /// アプリケーション情報を取得します。
        /// </summary>
        /// <returns></returns>
        private string GetAppConfig()
        {
            string appinfomsg = string.Empty;
            LglTopicsService lg2 = LglTopicsService.Instance;

            // A contact sentence is prepended only when this service flag is false.
            if (lg2.IsNikon == false)
            {
                appinfomsg = "ご不明な点がありましたら、Samplewareまでご連絡ください。\r\n\r\n";
            }

            // The SP field is included only when the patch version parses to a positive number;
            // "0", "" or non-numeric text omit it.
            if (ConvertInt(lg2.PSPatchVersion, 0) > 0)
            {
                appinfomsg += string.Format("[アプリケーション情報]\r\n" +
                    "PSVersion={0} SP={1} DSVersion={2} KitVersion={3}",
                    lg2.PSVersion, lg2.PSPatchVersion, lg2.DSVersion, lg2.KitVersion);
            }
            else
            {
                appinfomsg += string.Format("[アプリケーション情報]\r\n" +
                    "PSVersion={0} DSVersion={1} KitVersion={2}",
                    lg2.PSVersion, lg2.DSVersion, lg2.KitVersion);
            }

            return appinfomsg;
        }

        /// <summary>
        /// アプリケーションの内容を確認します。
        /// </summary>
        /// <returns></returns>
        private int CheckAppConfig()
        {
            LglTopicsService lg2 = LglTopicsService.Instance;
            Version psver = new Version(lg2.PSVersion);
            Version dsver = new Version(lg2.DSVersion);
            Version kitver = new Version(lg2.KitVersion);

            // Returns 2 when PSVersion is below a minimum. The threshold depends on the AppID and
            // on the online flag. Example: "8.05.02" is 8.5.2, below 9.1.0. Then it returns 1 if
            // the PS, DS and Kit versions differ, and 0 when all match.
            if (lg2.AppID.ToUpper() == "QUABEVIK")
            {
                if (psver < new Version("9.01.00"))
                {
                    return 2;
                }
            }
            else if (lg2.IsNoUseFenrobexOnline == false)
            {
                if (psver < new Version("7.01.00"))
                {
                    return 2;
                }
            }

            if (psver != dsver)
            {
                return 1;
            }

            if (kitver != dsver)
            {
                return 1;
            }

            if (kitver != psver)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// int.Parse throws on null, non-numeric or out-of-range text; every such case returns
        /// defaultValue instead.
        /// </summary>
        private static int ConvertInt(string data, int defaultValue)
        {
            try
            {
                return int.Parse(data);
            }
            catch
            {
            }

            return defaultValue;
        }


        /// <summary>
        /// Result file of the current fetch; empty until Run assigns it.
        /// </summary>
        string _resultfile = string.Empty;
    }
}
