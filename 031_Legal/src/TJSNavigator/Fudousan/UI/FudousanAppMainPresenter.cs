/*
 * Steps through a queue of real-estate requests one at a time with a browser navigation engine.
 * SetAppCtx builds Items from the session's requests. In TJSSub mode it also imports window
 * position and flags from the session's app params. OnInitUI then connects the engine and may
 * start the first item. DoNext advances _curIdx and calls Engine.Navigate, and the
 * OnTJSNavigationFinished override records the outcome, saves results and the session, may run
 * MOJOPSRunner, and then continues, waits for the user or closes. SetAppCtx must run before
 * OnInitUI, because Items, _appParams and AppCtx must exist before navigation starts.
 */
using System;
using System.Linq;
using System.Windows;
using Legal.TJSNavigator.UI;
using Legal.ToukiJouhouService.DataModel;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using System.IO;
using Legal.ToukiJouhouService.UI.Controls;
using JalsaLia.Util.Logging;

namespace Legal.TJSNavigator.Fudousan.UI
{
    /// <summary>
    /// 請求項目リストの表示・ナビゲーション管理クラス
    /// </summary>
    public class FudousanAppMainPresenter : AppMainPresenterBase
    {
        /// <summary>
        /// Win32 calls used to bring the host window in _appParams.Handle to the front and to make
        /// this window its child.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// 指定されたウィンドウを親にする。
        /// </summary>
        public void SetParent()
        {
     
            // Acts only when _appParams holds a nonzero handle. If _appParams is null, reading
            // Handle throws and the empty catch ends the call with no effect.
            try
            {
                if (_appParams.Handle != 0)
                {
                    UI.FudousanAppMainWindow window = AppCtx.MainWindow as FudousanAppMainWindow;
                    if (window != null)
                    {
                        IntPtr selfPtr = window.Handle;
                        IntPtr parentHandle = new IntPtr(_appParams.Handle);

                        // The host is brought to the front both before and after SetParent, so it
                        // is the active window on both sides of the reparent.
                        SetForegroundWindow(parentHandle);
                        SetParent(selfPtr, parentHandle);
                        SetForegroundWindow(parentHandle);
                    }
                }
            }
            catch 
            {
            }
        }

        /// <see cref="AppMainPresenterBase"/>
        public override int GetKubun()
        {
            // Returns the fixed value 1 for this presenter.
            return 1;
        }

        /// <summary>
        /// 親ウィンドウを最前面に表示する。
        /// </summary>
        public void ActiveParentWindow()
        {
            try
            {
                // Same guard as SetParent: a zero handle does nothing, and a null _appParams
                // throws into the empty catch.
                if (_appParams.Handle != 0)
                {
                    IntPtr parentHandle = new IntPtr(_appParams.Handle);
                    SetForegroundWindow(parentHandle);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 初期状態をセットする。
        /// </summary>
        /// <param name="appCtx"></param>
        public void SetAppCtx(TJSFudousanNavigatorAppCtx appCtx)
        {
            // Assigned first because every step below reads SessionFolder, AppMode,
            // RunFenrobexNavi and MainWindow through AppCtx.
            AppCtx = appCtx;

            // 請求処理の初期化 → 処理対象となる請求項目の抽出
            var ssn = AppCtx.SessionFolder.SeikyuuSession;
            if (ssn != null)
            {
                // Results is rebuilt from Requests on every call. Only WebFudousanShoumei_MitakuKiChizu requests
                // with FudousanJikou are taken, as clones reset to Miseikyuu, so the originals stay
                // untouched. Items and Results share the same clone objects in the same order.
                ssn.Results = new TJSSeikyuuCtxCollection();
                foreach (TJSSeikyuuCtx ctx in ssn.Requests)
                {
                    if (ctx.ServiceKubun == TJSServiceKubun.WebFudousanShoumei_MitakuKiChizu && ctx.FudousanJikou != null)
                    {
                        TJSSeikyuuCtx ctx2 = ctx.MakeClone();
                        ctx2.State = TJSSeikyuuCtxState.Miseikyuu;
                        ssn.Results.Add(ctx2);

                        var ctxVM = new FudousanSeikyuuCtxVM();
                        ctxVM.Ctx = ctx2;

                        Items.Add(ctxVM);
                    }
                }
            }
            // Resets the cursor so the first DoNext moves to index 0. It also clears the latch so
            // HasMoreElement checks the newly built Items again.
            _curIdx = -1;
            _finished = false;

            try
            {
                // 位置あわせは、TJS起動時に指定された引数を使用する。
                if (AppCtx.AppMode == TJSNaviAppMode.TJSSub)
                {
                    if (ssn.AppParams != null)
                    {
                        // Seeded with the current AutoNavigate and RunFenrobexNavi before ImportFrom.
                        // These act as starting values that the imported params can overwrite, and
                        // the results are then copied back.
                        _appParams = new TJSFudousanAppParamCtx();
                        _appParams.AutoNavigate = this.AutoNavigate;
                        _appParams.RunFenrobexNavi = AppCtx.RunFenrobexNavi; 
                        _appParams.ImportFrom(ssn.AppParams);

                        AutoNavigate = _appParams.AutoNavigate;

                        AppCtx.RunFenrobexNavi = _appParams.RunFenrobexNavi;
                    }

                    UI.FudousanAppMainWindow window = AppCtx.MainWindow as FudousanAppMainWindow;
                    if (window != null)
                    {
                        // In TJSSub mode the request list is hidden, and the window becomes a
                        // borderless, fixed-size window placed over the rectangle given by the app
                        // params.
                        window.MainView.SeikyuuList.Visibility = Visibility.Collapsed;
                        window.WindowState = WindowState.Normal;

                        // ApplParamCtxから、位置を指定して、ウィンドウを表示させる。
                        window.WindowStartupLocation = WindowStartupLocation.Manual;
                        window.WindowStyle = WindowStyle.None;
                        window.ResizeMode = ResizeMode.NoResize;
                        // The params hold edges, so size is derived from them. Example: PosLeft
                        // 100, PosRight 900, PosTop 50, PosBottom 650 gives Width 800 and Height
                        // 600. If _appParams is null here, the read throws and the catch skips the
                        // rest of the settings, while those already applied stay.
                        window.Left = _appParams.PosLeft;
                        window.Top = _appParams.PosTop;
                        window.Width = _appParams.PosRight - _appParams.PosLeft;
                        window.Height = _appParams.PosBottom - _appParams.PosTop;
                        window.ShowInTaskbar = false;
                    }
                }
            }
            catch
            {

            }

            // ナビゲーションのステータスを次へに設定して、TJS終了時、結果処理後の次のTJSがあるような状態を作る。
            if (HasMoreElement()) {
                // With at least one item the status is NextConfirm. With an empty Items it is
                // FinishConfirm.
                this.NaviStatus = NaviViewState.NextConfirm;
            } else {
               this.NaviStatus = NaviViewState.FinishConfirm;
            }
        }

        /// <summary>
        /// Runs from the view's first Loaded event with the browser's engine. InitEngine must come
        /// before DoNext, because DoNext calls Engine.Navigate. In TJSSub mode the first item
        /// starts right away unless the imported params set StopStart. In other modes the user
        /// starts it with the next button.
        /// </summary>
        public void OnInitUI(ITJSFudousanNavigatorEngine engine)
        {
            // @see AppMainPresenterBase
            this.InitEngine(engine);

            if (AppCtx.AppMode == TJSNaviAppMode.TJSSub)
            {
                if (_appParams != null && !_appParams.StopStart)
                {
                    DoNext();
                }
            }
        }

        /// <summary>
        /// ナビゲーションを実行する請求ctxのリストを取得する
        /// </summary>
        public ObservableCollection<FudousanSeikyuuCtxVM> Items
        {
            get
            {
                // Created lazily, and only when the session has a SeikyuuSession. Otherwise it
                // stays null, and later reads try again.
                if (_seikyuuList == null)
                {
                    try
                    {
                        if (AppCtx.SessionFolder.SeikyuuSession != null)
                        {
                            _seikyuuList = new ObservableCollection<FudousanSeikyuuCtxVM>();
                        }
                    }
                    catch { }
                }

                return _seikyuuList;
            }
        }

        /// <summary>
        /// 画面を閉じることができるかを取得する。
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// ウィンドウの閉じるボタンが押下された時の処理
        /// </remarks>
        public override bool CanClose()
        {
            // Closing is refused only while an item is being navigated. Every other status allows
            // it.
            if (NaviStatus == NaviViewState.InNavigation)
                return false;
            return true;
        }


        #region data contents

        /// <summary>
        /// 次へボタンの表示名を取得する。
        /// </summary>
        public string NextButtonLabel
        {
            get
            {
                return _btnLable;
            }
            set
            {
                // Raises NextButtonLabel change notification only when the text actually changes.
                if (!this.NextButtonLabel.Equals(value))
                {
                    _btnLable = value;
                    this.OnPropertyChanged("NextButtonLabel");
                }
            }
        }

        /// <summary>
        /// 自動で次のナビをたたくかのフラグ
        /// </summary>
        public bool AutoNavigate
        {
            get
            {
                return _autoNavi;
            }
            set
            {
                // Raises AutoNavigate change notification only on a real change, so the copy from
                // _appParams in SetAppCtx notifies only when the value differs.
                if (AutoNavigate != value)
                {
                    _autoNavi = value;
                    OnPropertyChanged("AutoNavigate");
                }
            }
        }


        /// <summary>
        /// Index in Items of the item being processed. -1 means no item has started yet, and DoNext
        /// increments it before each navigation.
        /// </summary>
        private int _curIdx = -1;
        /// <summary>
        /// Initial button label, replaced by the 次へ label on the first DoNext.
        /// </summary>
        private string _btnLable = "開始";

        /// <summary>
        /// Latch set by HasMoreElement once no item is left after _curIdx. Only SetAppCtx clears
        /// it.
        /// </summary>
        private bool _finished = false;
        /// <summary>
        /// Created only in TJSSub mode when the session carries AppParams, and null otherwise. Each
        /// use is either null-checked or inside a try.
        /// </summary>
        private TJSFudousanAppParamCtx _appParams = null;
        /// <summary>
        /// Set after any navigation finishes in TJSSub mode. From then on the next-button command
        /// calls OnDoFinishCmd instead of DoNext.
        /// </summary>
        private bool _bFinishTJSSub;
        private bool _autoNavi;

        private ObservableCollection<FudousanSeikyuuCtxVM> _seikyuuList = null;

        private static ILog Log = Logger.GetLog(typeof(FudousanAppMainPresenter));

        /// <summary>
        /// 請求項目リストに次の処理請求項目があるかどうかを取得する。
        /// </summary>
        /// <remarks>
        /// ナビゲーションを次に問い合わせの窓を開くかをチェックする
        /// </remarks>
        /// <returns></returns>
        private bool HasMoreElement()
        {
            // Checks whether index _curIdx + 1 exists, without moving the cursor. Example: with 3
            // items and _curIdx -1, the result is true. After the third DoNext, _curIdx is 2, and
            // 2 + 1 >= 3 latches _finished, so the result is false from then on.
            if (!_finished)
            {
                if (Items.Count <= 0)
                {
                    _finished = true;
                }
                else if (_curIdx + 1 >= Items.Count)
                {
                    _finished = true;
                }
            }
            return !_finished;
        }

        /// <summary>
        /// 実行中の請求ctxを返す
        /// </summary>
        private FudousanSeikyuuCtxVM CurrentCtxVM
        {
            get
            {
                // Valid only after DoNext has advanced _curIdx. At -1 the indexer throws.
                return Items[_curIdx];
            }
        }

        /// <summary>
        /// 次へボタンの実行コマンド
        /// </summary>
        public ICommand DoNextCmd
        {
            get
            {
                if (_doNextCmd == null)
                {
                    _doNextCmd = new RelayCommand(OnDoNextCmd);
                }
                return _doNextCmd;
            }
        }
        private RelayCommand _doNextCmd = null;

        /// <summary>
        /// 次へボタン実行時の処理
        /// 実行中であれば次の照会項目を実行するめソッドを呼びます。
        /// </summary>
        /// <param name="par"></param>
        private void OnDoNextCmd(object par)
        {
            try
            {
                // In TJSSub mode, once an item has finished, the button ends the session instead
                // of navigating again.
                if (this._bFinishTJSSub)
                {
                    this.OnDoFinishCmd(null);
                }
                else
                {
                    this.DoNext();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged here so the command does not throw back into the UI.
                Log.Write(ex);
            }
        }


        /// <summary>
        /// 次の請求処理に移行する。
        /// </summary>
        private void DoNext()
        {
            // TJS_Subモードのとき、「実行」ボタンが押されたかを記録する。
            try
            {
                // Recorded before the HasMoreElement check, so NaviExecuted is true even when no
                // item remains to run.
                if (_appParams != null)
                {
                    _appParams.NaviExecuted = true;
                }
            }
            catch
            {
                
            }

            // With nothing left, an error message is shown and the status moves to FinishConfirm
            // without touching _curIdx.
            if (!HasMoreElement())
            {
                base.ShowErrorMsg("実行すべき請求項目がありません。");
                this.NaviStatus = NaviViewState.FinishConfirm;
                return;
            }

            this.NextButtonLabel = "次へ";
            // InNavigation makes CanClose refuse closing until OnTJSNavigationFinished sets
            // another status.
            this.NaviStatus = NaviViewState.InNavigation;

            // The increment stays in range because HasMoreElement just confirmed that index
            // _curIdx + 1 exists.
            _curIdx++;
            FudousanSeikyuuCtxVM ctxVM = CurrentCtxVM;

            // Makes the new entry the current item of the default collection view over Items.
            var vw = CollectionViewSource.GetDefaultView(this.Items);
            vw.MoveCurrentTo(ctxVM);
            ctxVM.SetProgress(TJSSeikyuuCtxState.NaviStarted);
            this.ConfirmNextMsgVisibility = Visibility.Collapsed;
            this.ErrorMsgVisibility = Visibility.Collapsed;

            try
            {
                // Runs the base class's DoPumpAndWait after the status and visibility changes
                // above. Any exception from it is ignored so navigation still starts.
                AppMainPresenterBase.DoPumpAndWait();
            }
            catch { }

            // Navigates with the clone from Results. The finish handler reaches the same object
            // again through CurrentCtxVM.
            this.Engine.Navigate(ctxVM.Ctx);
        }

        /// <see cref="AppMainPresenterBase"/>
        protected override void OnTJSNavigationFinished(TJSNavigationFinishedEventArgs e)
        {
            // True only for a successful item when AutoNavigate is on and the ctx allows auto
            // navigation. A failed result save or session save resets it.
            bool autoNext = false;

            bool bNaviExecuted = false;

            // Assumes the finish belongs to the item DoNext last started.
            FudousanSeikyuuCtxVM ctxVM = CurrentCtxVM;

            try
            {
                if (e.Reason == TJSNavigationFinishReason.Success)
                {
                    // Stays true only for a normal finish whose results were saved. It gates
                    // clearing the error message and launching the FENROBEX tool.
                    bNaviExecuted = true;

                    ctxVM.SetProgress(TJSSeikyuuCtxState.Success);

                    // 自動で次の処理
                    if (AutoNavigate && ctxVM.Ctx.CanAutoNavigationType())
                    {
                        autoNext = true;
                    }

                    try
                    {
                        // 結果データをセッションに保存する。
                        // 取得データのファイルパスを取得し、照会内容を処理結果（請求ctx）にセットする。
                        SetResultContents(ctxVM.Ctx.KeyInfoBag, ctxVM.Ctx.FudousanJikou);

                        // ダウンロードしたマシン上のファイルを削除する
                        DeleteDownloadedContentsFile();
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                        ctxVM.SetProgress(TJSSeikyuuCtxState.Fail);
                        this.ShowErrorMsg("取得データの保存に失敗しました");
                        autoNext = false;

                        bNaviExecuted = false;
                    }

                    // Shown after every Success reason, even when saving the results failed.
                    this.ConfirmNextMsgVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // SeikyuuError needs user action and is marked Failure. Every other abnormal
                    // reason is marked Error.
                    if (e.Reason == TJSNavigationFinishReason.SeikyuuError)
                    {
                        // ユーザー確認が必要なケース
                        ctxVM.SetProgress(TJSSeikyuuCtxState.Fail);
                    }
                    else
                    {
                        ctxVM.SetProgress(TJSSeikyuuCtxState.Error);
                    }
                    this.ShowErrorMsg(e);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }

            try
            {
                // セッションの状態更新
                AppCtx.SessionFolder.SeikyuuSession.State = TJSSeikyuuCtxState.Success;
                AppCtx.SessionFolder.SaveSeikyuuSession();
            }
            catch(Exception ex)
            {
                Log.Write(ex);
                // A session-save failure is shown, and auto advance cancelled, only when the
                // item's own State is Success, so an error already shown for a failed item is not
                // replaced.
                if (ctxVM.Ctx.State == TJSSeikyuuCtxState.Success)
                {
                    autoNext = false;
                    this.ShowErrorMsg("セッション状態の保存に失敗しました"); ;
                }
            }

            // Runs only for a Success finish whose results were saved.
            if (bNaviExecuted)
            {
                try
                {
                    if (this.ErrorMsgVisibility != System.Windows.Visibility.Collapsed)
                    {
                        ErrorMsgVisibility = System.Windows.Visibility.Collapsed;
                    }
                }
                catch
                {

                }

                // 不動産JOPSナビ起動
                if (ctxVM.Ctx.FudousanJikou != null
                    && ctxVM.Ctx.FudousanJikou.Syurui == TJSFudousanSeikyuuSyurui.登記情報提供制度
                    && AppCtx.RunFenrobexNavi)
                {
                    try
                    {
                        AppMainPresenterBase.DoPumpAndWait();
                    }
                    catch { }

                    try
                    {
                        // Failures in the launch are logged, so the status handling below still
                        // runs.
                        RunMOJOPSNavigator(ctxVM.Ctx.KeyInfoBag, ctxVM.Ctx.KeyInfoBag.TJDataDir);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                    }

                    try
                    {
                        AppMainPresenterBase.DoPumpAndWait();
                    }
                    catch { }
                }
            }

            // In TJSSub mode an instance never calls DoNext after a finish. It either waits for
            // the finish button or closes the window so the host can continue.
            if (AppCtx.AppMode == TJSNaviAppMode.TJSSub)
            {
                this._bFinishTJSSub = true;

                // For the last request, the status becomes FinishConfirm, and the window closes
                // only when the last entry in Results is Success. An empty Results throws inside
                // Last(), and the catch keeps the window open.
                if (_appParams != null && _appParams.LastSeikyuu)
                {
                    this.NaviStatus = NaviViewState.FinishConfirm;

                    // 終了。最後の結果のステータスをチェックし、OKだったらウィンドウを閉じる。
                    try
                    {
                        var lastRes = AppCtx.SessionFolder.SeikyuuSession.Results.Last();
                        if (lastRes.State == TJSSeikyuuCtxState.Success)
                        {
                            CloseMainWindow();
                        }
                    }
                    catch
                    {

                    }
                }
                else
                {
                    this.NaviStatus = NaviViewState.NextConfirm;

                    // Example: not the last request, AutoNavigate on, and a saved Success. The
                    // window closes at once and the method returns without further steps.
                    if (autoNext && AutoNavigate)
                    {
                        CloseMainWindow();
                        return;
                    }
                }
            }
            else
            {
                // In standalone mode the queue continues. With autoNext, DoNext starts the next
                // item right away. Otherwise the status waits on NextConfirm, or on FinishConfirm
                // once no item remains.
                if (HasMoreElement())
                {
                    if (autoNext)
                    {
                        DoNext();
                    }
                    else
                    {
                        this.NaviStatus = NaviViewState.NextConfirm;
                    }
                }
                else
                {
                    this.NaviStatus = NaviViewState.FinishConfirm;
                }
            }
        }

        /// <summary>
        /// 画面が閉じる際の処理
        /// </summary>
        public override void DoClose()
        {
            try
            {
                // Only TJSSub mode writes state back to the session before closing.
                if (AppCtx.AppMode == TJSNaviAppMode.TJSSub)
                {
                    // The parent is activated first so focus returns there. The current checkbox
                    // and FENROBEX settings are exported so the next launch can import them.
                    this.ActiveParentWindow();

                    TJSSeikyuuSession ssn = AppCtx.SessionFolder.SeikyuuSession;
                    ssn.State = TJSSeikyuuCtxState.Success;
                    if (ssn.AppParams != null && _appParams != null)
                    {
                        _appParams.AutoNavigate = AutoNavigate;
                        _appParams.RunFenrobexNavi = AppCtx.RunFenrobexNavi; 
                        // Exported only when the session has AppParams and _appParams was imported
                        // from them.
                        _appParams.ExportTo(ssn.AppParams);
                    }

                    AppCtx.SessionFolder.SaveSeikyuuSession();
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
            // Outside the try, so the base close runs even if the export or the save failed.
            base.DoClose();

        }

        /// <summary>
        /// Runs the FENROBEX tool for the current item and stores its informer file with the item's
        /// data. It builds a MOJOPSRunner request from CurrentCtxVM, runs it with the main window
        /// as owner, and then copies runner.InformerPath into tjDataDir. It records the copy's
        /// path, and the site code and name read from the file, in keyInfoBag, and finally deletes
        /// the source file. The caller must pass the KeyInfoBag and TJDataDir of the same item
        /// CurrentCtxVM returns.
        /// </summary>
        private void RunMOJOPSNavigator(TJSKeyInfoBag keyInfoBag, string tjDataDir)
        {
            // 不動産TJS照会処理で取得した請求ctxの情報を基に
            // ナビゲーションの裏で不動産JOPSを起動する。

            // 取得した登記情報を、TJデータフォルダに保存する。

            string syozaiTibanCode = keyInfoBag.Tibancd;
            // Falls back to the request's tiban code. Without any code the FENROBEX tool is not
            // launched.
            if (string.IsNullOrEmpty(syozaiTibanCode))
            {
                syozaiTibanCode = GetSeikyuuTibanCode();
            }
            if (string.IsNullOrEmpty(syozaiTibanCode))
            {
                return;
            }


            // The runner's request copies kind, Heisa, location text and ChibanOrKaoku from the
            // current item, and the location code is replaced by the tiban code resolved above.
            MOJOPSRunner runner = new MOJOPSRunner();
            runner.SeikyuuCtx.ServiceKubun = TJSServiceKubun.WebFudousanShoumei_MitakuKiChizu;
            runner.SeikyuuCtx.FudousanJikou.FudousanKind = this.CurrentCtxVM.Ctx.FudousanJikou.FudousanKind;
            runner.SeikyuuCtx.FudousanJikou.Heisa = this.CurrentCtxVM.Ctx.FudousanJikou.Heisa;
            runner.SeikyuuCtx.FudousanJikou.SyozaiCtx.TibanCode = syozaiTibanCode;
            runner.SeikyuuCtx.FudousanJikou.SyozaiCtx.SyozaiText = this.CurrentCtxVM.Ctx.FudousanJikou.SyozaiCtx.SyozaiText;
            runner.SeikyuuCtx.FudousanJikou.ChibanOrKaoku = this.CurrentCtxVM.Ctx.FudousanJikou.ChibanOrKaoku;
            runner.Run(AppCtx.MainWindow);

            // When tjDataDir or InformerPath is empty, nothing is copied and keyInfoBag is not
            // updated.
            if (!string.IsNullOrEmpty(tjDataDir))
            {
                string src = runner.InformerPath;
                if (!string.IsNullOrEmpty(src))
                {
                    if (!Directory.Exists(tjDataDir))
                    {
                        Directory.CreateDirectory(tjDataDir);
                    }

                    string fname = Path.GetFileName(src);
                    string dst = Path.Combine(tjDataDir, fname);

                    // Overwrites any file of the same name already in tjDataDir.
                    File.Copy(src, dst, true);

                    if (keyInfoBag != null)
                    {
                        keyInfoBag.InformerFPath = dst;

                        FenrobexInformerF fInfo = new FenrobexInformerF();
                        // The site code is read from src before src is deleted below. Moving the
                        // delete earlier would leave nothing to load.
                        fInfo.LoadFromInformerfXml(src);

                        // 請求時の出力の場合、TJSではサイトコードを取得できていない
                        keyInfoBag.SiteCode = fInfo.Sitecode;
                        // The site name is looked up only for a non-empty site code, and the
                        // lookup uses the Fudousan kind of site information.
                        if (!string.IsNullOrEmpty(keyInfoBag.SiteCode))
                        {
                            keyInfoBag.SiteName = Legal.FENROBEX.Site.SiteInfoCacheManager.GetSiteName(
                                Legal.FENROBEX.Site.SiteInformationKubun.Fudousan,
                                keyInfoBag.SiteCode);
                        }
                    }

                    // A failed delete is logged only, and the copy and the keyInfoBag updates
                    // remain in place.
                    try
                    {
                        if (File.Exists(src))
                        {
                            File.Delete(src);
                        }
                    }
                    catch (Exception ex) { Log.Write(ex); }
                }
            }
        }
        #endregion
    }
}
