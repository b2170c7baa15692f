/*
 * Runs the startup wizard's update page: it checks for a newer application version, applies it,
 * and exposes status, message, versions and a Finish button through bindable properties.
 * BeginCheckForUpdate starts a background worker that finds a kit base URI and runs
 * AppUpdater.CheckForUpdate. Its completion handler maps the result to a State and, when a newer
 * version exists, starts a second worker that runs DoUpdateTask. A completed update writes a
 * reboot command line and reboots. Any other update outcome shows the Finish button. When no
 * update runs, a VUP-reboot run calls the extension end hook, a G2 boot moves to the next page,
 * and otherwise the page stops. The checker travels from the check phase to the update phase in
 * _vUpdater.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.Guardian.AppEnv;
using Legal.Guardian.AppUpdate;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.Logging;

namespace Legal.Guardian.UI.Startup
{
    /// <summary>
    /// 起動アプリケーションが終了できるようにするために、WindowsのMessageLoopを走らせたかった。
    /// 結局このクラスを実装して、WindowsのDialog上を遷移するように実装した。
    /// </summary>
    public class AppUpdateVM : WizardPageVMBase, ISolviRio
    {
        #region Private Members
        private static ILog Log = Logger.GetLog(typeof(AppUpdateVM));

        /// <summary>
        /// Backing fields for Status and MessageText. Both are assigned only in SetStatus, so
        /// bindings always see them change together.
        /// </summary>
        private State _state;
        private string _msgText = string.Empty;
        /// <summary>
        /// _newVer is set from the checker when a newer version is found and set again from the
        /// updater after a completed update. _orgVer is read from the current kit manifest in the
        /// check worker and keeps its previous value if that read fails.
        /// </summary>
        private Version _newVer;
        private Version _orgVer;
        /// <summary>
        /// Set to true only by SetStopState and never cleared in this class, so once the page
        /// stops, the Finish button stays visible.
        /// </summary>
        private bool _bStop_;
        /// <summary>
        /// Holds the checker between a NewerVersionExist result and the start of the update, and is
        /// cleared as soon as the update worker receives it.
        /// </summary>
        private AppUpdater _vUpdater;

        /// <summary>
        /// Created on first use by ExtensionHandler.
        /// </summary>
        private SolviRioExtensionHandler _extHandler;
#endregion

        #region State

        /// <summary>
        /// AppのStatus
        /// </summary>
        public enum State
        {
            /// <summary>InitStatus</summary>
            Init,
            /// <summary>
            /// CheckUpdate is set when a check starts, VUPProgress when an update starts,
            /// VUPComplated after UpdateCompleted, UpToDate after an up-to-date check, and
            /// ErrorStop for every failure or unclear result. Init is the field's default before
            /// any call.
            /// </summary>
            CheckUpdate,
            VUPProgress,
            VUPComplated,
            UpToDate,
            ErrorStop,
        }

        /// <summary>StateプロパティのAccessor</summary>
        public State Status { get { return _state; } }

        /// <summary>StringプロパティFor AppStatusMsg</summary>
        public string MessageText { get { return _msgText; } }

        /// <summary>
        /// Raises change notifications for all four display properties, including the version
        /// fields written on the worker thread, so a single call refreshes every bound value once
        /// it runs back on the UI side.
        /// </summary>
        private void SetStatus(State status, string message)
        {
            _state = status;
            _msgText = message;
            OnPropertyChanged("Status");
            OnPropertyChanged("MessageText");
            OnPropertyChanged("NewVersion");
            OnPropertyChanged("OriginalVersion");
        }

        /// <summary>Version プロパティ</summary>
        public Version NewVersion { get { return _newVer; } }

        /// <summary>Version プロパティ</summary>
        public Version OriginalVersion { get { return _orgVer; } }
        #endregion

        #region CommonProc
        private void SetStopState()
        {
            _bStop_ = true;
            OnPropertyChanged("FinishButtonVisibility");

            // The window is raised and made topmost only when the page is attached to a dialog
            // that has a window; otherwise only the flag and its notification change.
            if (OwnerDialog != null && OwnerDialog.Wind != null)
            {
                OwnerDialog.Wind.Activate();
                OwnerDialog.Wind.Topmost = true;
            }
        }

        /// <summary>Finishボタンの表示・非表示</summary>
        public Visibility FinishButtonVisibility
        {
            get
            {
                return _bStop_ ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        #endregion

        #region 更新チェック
        /// <summary>
        /// バージョンチェックを開始する
        /// </summary>
        public void BeginCheckForUpdate()
        {
            try
            {
                // The status changes before the worker starts. The catch below covers only this
                // setup; exceptions inside the worker reach the completion handler as e.Error
                // instead.
                SetStatus(State.CheckUpdate, string.Empty);
                System.ComponentModel.BackgroundWorker work;
                work = new System.ComponentModel.BackgroundWorker();
                work.DoWork += new System.ComponentModel.DoWorkEventHandler(CheckForUpdate_DoWork);
                work.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(CheckForUpdateRunWorkerCompleted);

                // 開始
                work.RunWorkerAsync();
            }
            catch (Exception se)
            {
                Log.Write(se);
            }
        }

        /// <summary>
        /// Runs on the worker thread. When no base URI is resolved, e.Result stays null and the
        /// completion handler reports that the update status could not be confirmed.
        /// </summary>
        private void CheckForUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string sWebAppBaseUri_ = string.Empty;
                AppUpdateTargetEnv vTargetEnv = AppCtx.Instance.CurrentAppEnv;

                // MasterData同期を行う。Manifestを変更してから、Dataを同期すること。
                try
                {
                    // 今の所はここで呼ばないと同期できない。
                    KSManifest.SetDataStoreVersion(vTargetEnv.CurrentKitLocation.KitManifest.DataStoreVersion.VersionValue);
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }

                // コマンドラインからのWebAppFeed設定を優先する
                if (AppCtx.Instance.AppStartupArgs != null)
                {
                    // Every argument is scanned, so the last matching one wins. The match ignores
                    // case, so "/vupfrom=abc" also counts.
                    foreach (string sArg in AppCtx.Instance.AppStartupArgs)
                    {
                        if (sArg != null && sArg.StartsWith("/VUPFrom", StringComparison.OrdinalIgnoreCase))
                        {
                            int iPos_ = sArg.IndexOf('=');
                            // Example: for "/VUPFrom=abc", '=' is at index 8, so the URI becomes
                            // "abc". An argument without '=' gives -1 and is skipped. "/VUPFrom="
                            // gives an empty string, which falls through to the feed lookup.
                            if (iPos_ > 0)
                            {
                                try
                                {
                                    sWebAppBaseUri_ = sArg.Substring(iPos_ + 1);
                                }
                                catch { }
                            }
                        }
                    }
                }

                try
                {
                    // If any link in this chain is null, the exception is swallowed and _orgVer
                    // keeps its previous value.
                    _orgVer = vTargetEnv.CurrentKitLocation.KitManifest.Version.VersionValue;
                }
                catch { }

                // The feed is consulted only when no command-line URI was given. A /VUPFrom
                // argument therefore bypasses the VUPCheckDisable setting, while a disabled check
                // with no argument leaves the URI empty.
                if (string.IsNullOrEmpty(sWebAppBaseUri_))
                {
                    IRuntimeSettings vRS = vTargetEnv.RuntimeSettings;
                    if (!vRS.VUPCheckDisable.BoolValue)
                    {
                        WebAppFeed vWebAppFeed;

                        vWebAppFeed = AppCtx.Instance.WebAppFeed;
                        sWebAppBaseUri_ = vWebAppFeed.GetKitBaseUri();
                    }
                }

                if (string.IsNullOrEmpty(sWebAppBaseUri_) == false)
                {
                    // The checker is created and run on the worker thread and handed to the
                    // completion handler through e.Result.
                    AppUpdater vAppUpdater = new AppUpdater(KitLocation.CreateKitLocation(sWebAppBaseUri_), vTargetEnv);
                    vAppUpdater.CheckForUpdate();
                    e.Result = vAppUpdater;
                }
            }
            catch (Exception se)
            {
                Log.Write(se);
                // Rethrowing makes BackgroundWorker deliver the exception as e.Error, which the
                // completion handler shows as ErrorStop with its message.
                throw;
            }
        }

        /// <summary>
        /// 拡張処理ハンドラー
        /// </summary>
        public SolviRioExtensionHandler ExtensionHandler
        {
            get
            {
                // The handler gets a back reference to this view model, so its start, end and
                // next-app hooks can reach the page.
                if (_extHandler == null)
                {
                    _extHandler = SolviRioExtensionFactory.CreateNewHandler();
                    _extHandler.AppUpdater = this;
                }
                return _extHandler;
            }
        }

        /// <summary>
        /// BackgroundWorker raises this through the starting thread's synchronization context,
        /// which makes it safe to update bound state here.
        /// </summary>
        private void CheckForUpdateRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bCanUpdate_ = false;
            if (e.Error != null)
            {
                SetStatus(State.ErrorStop, e.Error.Message);
            }
            else
            {
                AppUpdater vAppUpdater = e.Result as AppUpdater;
                if (vAppUpdater != null)
                {
                    switch (vAppUpdater.VersionCheckStatus)
                    {
                        case AppVersionCheckStatus.UpToDate:
                            SetStatus(State.UpToDate, "");
                            break;
                        case AppVersionCheckStatus.NewerVersionExist:
                            // No status is set here because OnStartVUPCmd, called just below,
                            // immediately sets VUPProgress and takes this checker over.
                            _vUpdater = vAppUpdater;
                            _newVer = _vUpdater.NewVersion;
                            bCanUpdate_ = true;
                            break;
                        case AppVersionCheckStatus.Error:
                            SetStatus(State.ErrorStop, vAppUpdater.StatusDescription);
                            break;
                        // NoCheck, the only other listed value, ends up here.
                        default:
                            Log.Write(LogSeverity.Warn, "不明なVersionCheckStatus");
                            SetStatus(State.ErrorStop, "更新状況を特定できませんでした");
                            break;
                    }
                }
                else
                {
                    SetStatus(State.ErrorStop, "更新状況を確認できませんでした");
                }
            }

            if (bCanUpdate_)
            {
                // The update starts automatically after a positive check, with a null command
                // parameter and no user action.
                OnStartVUPCmd(null);
            }
            else
            {
                if (AppCtx.IsVupReboot)
                {
                    try
                    {
                        // 更新終了ハンドラーをコール
                        if (AppCtx.IsVupReboot)
                        {
                            this.ExtensionHandler.OnEndVupProcess();
                        }
                    }
                    catch (Exception toe)
                    {
                        Log.Write(toe);
                    }
                    
                    SetStopState();
                }
                else if (AppCtx.IsG2Boot)
                {
                    // A G2 boot advances whatever state was just set, for example UpToDate or
                    // ErrorStop.
                    GoNextPage();
                }
                else
                {
                    // Error
                    SetStopState();
                }
            }
        }

        #endregion

        #region Version更新
        /// <summary>StartVUPCmdコマンドのAccessor。</summary>
        public ICommand StartVUPCmd
        {
            get
            {
                // Created once and reused. The bound command and the direct call above both run
                // OnStartVUPCmd, which ignores its parameter.
                if (_startVUPCmd == null)
                {
                    _startVUPCmd = new RelayCommand(OnStartVUPCmd);
                }
                return _startVUPCmd;
            }
        }
        private RelayCommand _startVUPCmd;

        /// <summary>
        /// バージョンアップ処理開始。
        /// </summary>
        private void OnStartVUPCmd(object par)
        {
            try
            {
                SetStatus(State.VUPProgress, string.Empty);

                try
                {
                    // 更新開始ハンドラをコール
                    if (!AppCtx.IsVupReboot)
                    {
                        this.ExtensionHandler.OnStartVupProcess();
                    }
                }
                catch (Exception toe)
                {
                    Log.Write(toe);
                }

                System.ComponentModel.BackgroundWorker work;

                work = new System.ComponentModel.BackgroundWorker();
                work.DoWork += new System.ComponentModel.DoWorkEventHandler(worker_DoUpdateWork);
                work.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(worker_RunUpdateWorkerCompleted);

                // Handing off and clearing the field gives each checker to one update run only.
                AppUpdater vAppUpdater = _vUpdater;
                _vUpdater = null;

                // 開始
                work.RunWorkerAsync(vAppUpdater);

            }
            catch (Exception se)
            {
                Log.Write(se);
            }
        }

        private void worker_DoUpdateWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The checker arrives as the worker argument from OnStartVUPCmd and is returned as
                // the result for the completion handler.
                AppUpdater vAppUpdater = e.Argument as AppUpdater;
                vAppUpdater.DoUpdateTask();
                e.Result = vAppUpdater;
            }
            catch (Exception se)
            {
                Log.Write(se);
                // Rethrowing delivers the failure as e.Error, which the completion handler turns
                // into ErrorStop.
                throw;
            }
        }

        private void worker_RunUpdateWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool bUpdated_ = false;
            if (e.Error != null)
            {
                SetStatus(State.ErrorStop, e.Error.Message);
            }
            else
            {
                AppUpdater vAppUpdater = e.Result as AppUpdater;
                if (vAppUpdater != null)
                {
                    switch (vAppUpdater.UpdateStatus)
                    {
                        case AppUpdateStatus.UpdateCompleted:
                            _newVer = vAppUpdater.NewVersion;
                            SetStatus(State.VUPComplated, string.Empty);
                            bUpdated_ = true;
                            break;
                        case AppUpdateStatus.Error:
                            SetStatus(State.ErrorStop, vAppUpdater.StatusDescription);
                            break;
                        // A run that updated nothing is still treated as a stop with a message,
                        // not as success.
                        case AppUpdateStatus.NoUpdate:
                            SetStatus(State.ErrorStop, "更新は行われませんでした");
                            break;
                        default:
                            SetStatus(State.ErrorStop, "更新状態を特定できませんでした");
                            break;
                    }
                }
                else
                {
                    SetStatus(State.ErrorStop, "更新処理結果が不明です");
                }
            }
            
            if (bUpdated_)
            {
                // Builds "/Context=OnVupRebootG2Boot" for a G2 boot and "/Context=OnVupReboot"
                // otherwise. The value is stored on the application context before DoRebootCmd
                // runs.
                string sRebootCommntLine_ = "/Context=";
                if (AppCtx.IsG2Boot)
                {
                    sRebootCommntLine_ += "OnVupRebootG2Boot"; // LT再起動フラグ
                }
                else
                {
                    sRebootCommntLine_ += "OnVupReboot"; // LT再起動フラグ
                }
                AppCtx.Instance.RebootCommandLine = sRebootCommntLine_;
                DoRebootCmd();
            }
            else
            {
                // Every outcome other than UpdateCompleted ends here, showing the Finish button.
                SetStopState();
            }
        }

        #endregion

        #region IStartupWizardPageVM
        /// <summary>
        /// StartupWizardDialog.GoNextPage calls this after setting DialogResult to true.
        /// </summary>
        public override void OnClosePage()
        {
            try
            {
                base.OnClosePage();

                // Next apps run only on a G2 boot that is not rebooting, so no further apps start
                // after a successful update has triggered a reboot.
                if (!AppCtx.Instance.InRebootProcess && AppCtx.IsG2Boot)
                {
                    this.ExtensionHandler.RunNextApps();
                }
            }

            catch (Exception se)
            {
                Log.Write(se);
            }
        }
        #endregion
    }
}
