/*
 * Base WPF view-model for the navigator main windows. It hooks an ITJSNavigatorEngine's
 * request-start and navigation-finished events to overridable methods. It keeps the engine's
 * confirmation form data from the start of a request. Later it runs PdfHtmlCreator on the
 * downloaded contents and passes the results to TJSDataPostProcessor. Subclasses must call
 * InitEngine first, because Engine, the captured form data and the result steps all depend on it.
 * The error text, navigation state and message visibilities are bindable properties that notify
 * only when their value changes, and static helpers optionally wait and pump the dispatcher as
 * configured.
 */
using System;
using System.Windows;
using System.Collections.Specialized;
using System.IO;
using System.Windows.Input;

using Legal.Util;
using Legal.Util.PDF;
using JalsaLia.Util.Logging;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms;
using JalsaLia.UI.Core.Util;

namespace Legal.TJSNavigator.UI
{
    /// <summary>
    /// AppMainPresenterBase
    /// </summary>
    public abstract class AppMainPresenterBase : VMBase
    {
        public TJSNavigatorAppCtx AppCtx { get; set; }
        /// <summary>
        /// Value passed as the first argument to PdfHtmlCreator in SetResultContents; subclasses
        /// override it to change that argument.
        /// </summary>
        public virtual int GetKubun()
        {
            return 0;
        }

        #region ナビエンジン関連

        // ナビエンジン
        private ITJSNavigatorEngine _naviEngine;

        /// <summary>
        /// Null until InitEngine runs; DoClose handles that case, but SetResultContents needs
        /// InitEngine to have run first.
        /// </summary>
        public ITJSNavigatorEngine Engine
        {
            get { return _naviEngine; }
        }

        /// <summary>
        /// ナビゲーションエンジンの初期化
        /// </summary>
        /// <param name="engine"></param>
        protected void InitEngine(ITJSNavigatorEngine engine)
        {
            _naviEngine = engine;
            // Init runs before the handlers are attached; calling InitEngine twice with the same
            // engine would attach both handlers again, so each hook would run twice per event.
            _naviEngine.Init();
            _naviEngine.TJSNavigationFinished += new EventHandler<TJSNavigationFinishedEventArgs>(_naviEngine_TJSNavigationFinished);
            _naviEngine.TJSSeikyuuStart += new EventHandler<TJSSeikyuuStartEventArgs>(_naviEngine_TJSSeikyuuStart);
        }

        private void _naviEngine_TJSSeikyuuStart(object sender, TJSSeikyuuStartEventArgs e)
        {
            OnTJSSeikyuuStart(e);
        }
        protected virtual void OnTJSSeikyuuStart(TJSSeikyuuStartEventArgs e)
        {
            // Capturing the form data here, at request start, is what lets GetSeikyuuKakuninData
            // and SetResultContents see the submitted values; before the first request they get an
            // empty string and null respectively.
            _nvcKakunin = _naviEngine.SeikyuuKakuninFormData;

            if (KakuninMode)
            {
                try
                {
                    // A SystemDirectory of C:\Windows\system32 gives "C:", so the marker path sits
                    // at the root of the system drive.
                    string systemDrive = System.Environment.SystemDirectory.Substring(0, 2);
                    string targetPath = systemDrive + "\\Legal\\LTAppTestMode";

                    // The Yes/No prompt appears only when KakuninMode is on and this marker file
                    // exists; otherwise the request goes ahead without asking.
                    if (File.Exists(targetPath))
                    {
                        MessageBoxResult result = MessageBox.Show("請求しますか?", "確認",
                            MessageBoxButton.YesNo);
                        // Any answer but Yes cancels the request through e.Cancel; an exception
                        // anywhere in this block is swallowed, which leaves the request
                        // uncancelled.
                        if (result != System.Windows.MessageBoxResult.Yes)
                        {
                            e.Cancel = true;
                        }
                    }
                }
                catch
                {

                }
            }
        }

        private void _naviEngine_TJSNavigationFinished(object sender, TJSNavigationFinishedEventArgs e)
        {
            OnTJSNavigationFinished(e);
        }
        /// <summary>
        /// Empty by default; subclasses put their result handling here.
        /// </summary>
        protected virtual void OnTJSNavigationFinished(TJSNavigationFinishedEventArgs e)
        {
        }

        public virtual bool CanClose()
        {
            return true;
        }

        /// <summary>
        /// With an engine, shutdown is left to Terminate; without one, a cached logout is loaded
        /// and replayed only if LogoutCache reports one.
        /// </summary>
        public virtual void DoClose()
        {
            if (Engine != null)
            {
                Engine.Terminate();
            }
            else
            {
                if (LogoutCache.ExistCache())
                {
                    LogoutCache lc = LogoutCache.Load();
                    lc.Logout();
                }
            }
        }

        #endregion

        #region 閉じるボタンコマンド
        private RelayCommand _doFinishCmd;
        /// <summary>
        /// Created on first access and then reused, so every binding gets the same command
        /// instance.
        /// </summary>
        public ICommand DoFinishCmd
        {
            get
            {
                if (null == _doFinishCmd)
                {
                    _doFinishCmd = new RelayCommand(OnDoFinishCmd);
                }
                return _doFinishCmd;
            }
        }

        protected void OnDoFinishCmd(object par)
        {
            CloseMainWindow();
        }

        protected void CloseMainWindow()
        {
            // Does nothing when there is no context or no window yet; an InvalidOperationException
            // thrown by Close is swallowed.
            if (AppCtx != null && AppCtx.MainWindow != null)
            {
                try
                {
                    AppCtx.MainWindow.Close();
                }
                catch (InvalidOperationException e)
                {
                    e.ToString();
                }
            }
        }

        #endregion

        #region 送信値取得

        private NameValueCollection _nvcKakunin;

        /// <summary>
        /// 送信値を取得する
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetSeikyuuKakuninData(string name)
        {
            // Returns string.Empty when no request has started or the lookup throws; a key missing
            // from the collection yields the NameValueCollection indexer's null instead.
            if (_nvcKakunin != null)
            {
                try
                {
                    return _nvcKakunin[name];
                }
                catch
                {
                }
            }
            return string.Empty;
        }
        public string GetSeikyuuTibanCode()
        {
            // Tries three keys in order and keeps the first non-empty value. For example, if
            // p_tibancd is empty and p_shzcode is "123", the result is "123" and p_bkncode is
            // never read. If all three are empty, the last lookup's value is returned.
            string tiban = this.GetSeikyuuKakuninData("p_tibancd");
            if (string.IsNullOrEmpty(tiban))
            {
                tiban = this.GetSeikyuuKakuninData("p_shzcode");
                if (string.IsNullOrEmpty(tiban))
                {
                    tiban = this.GetSeikyuuKakuninData("p_bkncode");
                }
            }
            return tiban;
        }

        #endregion

        #region ビジネスロジックの実行

        /// <summary>
        /// Removes both the engine's download and the converted file from the last
        /// SetResultContents; any failure, including a missing engine, is only logged.
        /// </summary>
        protected void DeleteDownloadedContentsFile()
        {
            try
            {
                if (File.Exists(Engine.DownloadedContentsFilePath))
                {
                    File.Delete(Engine.DownloadedContentsFilePath);
                }
                if (File.Exists(pdffile))
                {
                    File.Delete(pdffile);
                }
            }
            catch (Exception e)
            {
                Log.Write(e);
            }
        }

        /// <summary>
        /// Path of the converted file; it is null before SetResultContents runs and empty after a
        /// failed conversion, and in both cases File.Exists is false, so nothing is deleted.
        /// </summary>
        private string pdffile;

        protected void SetResultContents(TJSKeyInfoBag keyInfoBag, TJSFudousanSeikyuuJikou fudousanJikou)
        {
            TJSDataPostProcessor d = new TJSDataPostProcessor();
            d.SessionFolder = this.AppCtx.SessionFolder;
            d.KeyInfoBag = keyInfoBag;
            if (fudousanJikou != null)
            {
                d.FudousanSeikyuuSyurui = fudousanJikou.Syurui;
            }
            d.DownloadedPDFFilePath = this.Engine.DownloadedContentsFilePath;
            // Converted files go under the temp folder in Legal\TJS\Convert and are named by the
            // download path's hash code, so two calls with the same path in one process use the
            // same file name.
            string dir = Path.Combine(Path.GetTempPath(), "Legal", "TJS", "Convert");
            Directory.CreateDirectory(dir);
            pdffile = Path.Combine(dir, this.Engine.DownloadedContentsFilePath.GetHashCode().ToString());
            try
            {
                // PDF変換
                PdfHtmlCreator.CreateToukiJohouHtml(GetKubun(), GetSeikyuuTibanCode(), Engine.DownloadedContentsFilePath, pdffile);
                // A conversion that returns without producing the file is treated the same as one
                // that throws.
                if (!File.Exists(pdffile))
                {
                    throw new Exception("PDFを解析できません");
                }
            }
            catch (Exception pe)
            {
                Log.Write(pe);
                // On failure any partial output is deleted and pdffile becomes empty, so the
                // post-processor receives an empty contents path instead of a broken file.
                if (File.Exists(pdffile))
                {
                    File.Delete(pdffile);
                }
                pdffile = string.Empty;
            }
            d.DownloadedContentsFilePath = pdffile;
            // The form data captured in OnTJSSeikyuuStart goes along with the results.
            d.SeikyuuKakuninData = _nvcKakunin;
            d.SetResultContents();
        }
        protected void SetResultContents(TJSKeyInfoBag keyInfoBag)
        {
            SetResultContents(keyInfoBag, null);
        }
        #endregion

        #region 戻る／進む進捗管理

        public enum NaviViewState
        {
            NextConfirm,
            InNavigation,
            FinishConfirm
        }

        /// <summary>
        /// When false, OnTJSSeikyuuStart never prompts, even if the marker file exists.
        /// </summary>
        protected bool KakuninMode = true;

        private NaviViewState _confState = NaviViewState.FinishConfirm;

        public NaviViewState NaviStatus
        {
            get
            {
                return _confState;
            }
            set
            {
                // Notification is raised only on a real change, so setting the same state twice
                // notifies once.
                if (NaviStatus != value)
                {
                    _confState = value;
                    OnPropertyChanged("NaviStatus");
                }
            }
        }

        #endregion

        #region エラー関連

        private string _errMsg = string.Empty;

        protected void ShowErrorMsg(string msg)
        {
            ErrorMsg = msg;
            ErrorMsgVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Maps the finish reason to text. NavigationError shows the engine's message as is, and
        /// CancelSeikyuu shows a fixed cancel text. Any other reason R shows "失敗(R):" followed by
        /// the engine's message.
        /// </summary>
        protected void ShowErrorMsg(TJSNavigationFinishedEventArgs e)
        {
            string msg;
            switch (e.Reason)
            {
                case TJSNavigationFinishReason.NavigationError:
                    {
                        msg = Engine.ErrorMessage;
                        break;
                    }
                case TJSNavigationFinishReason.CancelSeikyuu:
                    {
                        msg = "キャンセルされました";
                        break;
                    }
                default:
                    {
                        msg = "失敗(" + e.Reason.ToString() + "):" + Engine.ErrorMessage;
                        break;
                    }
            }
            ShowErrorMsg(msg);
        }

        public string ErrorMsg
        {
            get
            {
                return _errMsg;
            }
            set
            {
                // Compares against the current text, which starts as string.Empty, and notifies
                // only when the new text differs.
                if (!this.ErrorMsg.Equals(value))
                {
                    _errMsg = value;
                    OnPropertyChanged("ErrorMsg");
                }
            }
        }
        private Visibility _errVisibility = Visibility.Collapsed;
        public Visibility ErrorMsgVisibility
        {
            get
            {
                return _errVisibility;
            }
            set
            {
                if (!this.ErrorMsgVisibility.Equals(value))
                {
                    _errVisibility = value;
                    OnPropertyChanged("ErrorMsgVisibility");
                }
            }
        }

        private Visibility _confNextVisibility = Visibility.Collapsed;
        public Visibility ConfirmNextMsgVisibility
        {
            get
            {
                return _confNextVisibility;
            }
            set
            {
                if (!this.ConfirmNextMsgVisibility.Equals(value))
                {
                    _confNextVisibility = value;
                    OnPropertyChanged("ConfirmNextMsgVisibility");
                }
            }
        }

        #endregion

        #region ログ

        private static ILog Log = Logger.GetLog(typeof(AppMainPresenterBase));

        #endregion

        #region 進行状況表示サポート

        /// <summary>
        /// Both helpers swallow every exception, so a configuration failure just skips the wait or
        /// the pump.
        /// </summary>
        public static void DoWait()
        {
            try
            {
                if (TJSNavigatorConfig.Instance.NeedsWait)
                {
                    TJSNavigatorConfig.Instance.DoWait();
                }
            }
            catch
            {
            }
        }

        public static void DoPump()
        {
            try
            {
                if (TJSNavigatorConfig.Instance.NeedsPump)
                {
                    DispatcherHelper.DoEvents();
                }
            }
            catch
            {
            }
        }

        public static void DoPumpAndWait()
        {
            DoPumpAndWait(true, true);
        }

        /// <summary>
        /// Waiting always comes before pumping; the parameterless overload asks for both, and false
        /// skips a step, so (false, true) only pumps.
        /// </summary>
        public static void DoPumpAndWait(bool bWait, bool bPump)
        {
            if (bWait)
            {
                DoWait();
            }
            if (bPump)
            {
                DoPump();
            }
        }

        #endregion
    }
}
