/*
 * Runs the automatic search. A context object shows a window bound to a view model and, when the
 * session names a host window handle, parents the window under it. The view model starts from a
 * copy of the session's property search values and the saved default prefecture. On the search
 * command it saves changed settings, runs the search runner and copies the produced file into the
 * session folder. It then writes itself back to the session file as a synchronous result and
 * closes the window.
 */
namespace Legal.TokiGWAppLib.MOJOPS {
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using Legal.FENROBEX.Site;
    using JalsaLia.Util.Logging;
    using JalsaLia.UI;
    using JalsaLia.UI.Core.Util;
    using Legal.TJSNavigator.Fudousan.UI;
    using Legal.ToukiJouhouService.DataModel;
    using Legal.FENROBEX.TokiGW2;
    public class TokiGWAutoCtx : TokiGWAppCtx {
        private TokiGWAutoMainWindow _mWin;

        internal TokiGWAutoCtx(TokiGWSessionCtx sessionCtx)
            : base(sessionCtx) {
            ;
        }

        public override bool IsMessageLoopTypeApp {
            get { return true; }
        }

        public TokiGWAutoMainWindow MainWindow {
            get { return _mWin; }
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// The handle is read only after Show. Any failure while re-parenting is caught and
        /// ignored, and the window stays shown as it is.
        /// </summary>
        public override void Run() {
            var vm = new TokiGWAutoVM(this);
            _mWin = new TokiGWAutoMainWindow();
            _mWin.DataContext = vm;
            _mWin.Show();

            try {
                // ホストウインドウにする
                if (this.SessionCtx.AppCtxHandle.HasValue) {
                    IntPtr hdl = this._mWin.Handle;
                    IntPtr hdlp = this.SessionCtx.AppCtxHandle.Value;
                    SetParent(hdl, hdlp);
                }
            }
            catch {
            }
        }
    }

    internal class TokiGWAutoVM : VMBase, ITokiGWSessionResult {
        private static ILog Log = Logger.GetLog(typeof(TokiGWAutoVM));
        private TokiGWAutoCtx _ctx;
        /// <summary>
        /// The loaded object is kept so that a later save changes only DefaultPrefecture and
        /// carries its other values over.
        /// </summary>
        private EngineSettings _oldFenrobexOpsSetting;
        private TokiGWPropertySerarchCtx _psCtx;
        /// <summary>
        /// This is the prefecture as loaded, and it is never null after Init. It is compared with
        /// DefaultPrefecture to decide whether to save.
        /// </summary>
        private string _initialDefaultPrefecture = string.Empty;
        /// <summary>
        /// Holds bare file names, without folder, copied into RootDirectory during this session.
        /// GetInformerFiles returns them.
        /// </summary>
        private List<string> _gotInformers = new List<string>();
        public TokiGWAutoVM(TokiGWAutoCtx actx) {
            this.Init(actx);
        }

        private TokiGWAutoCtx Ctx {
            get { return _ctx; }
        }

        private bool _heisa;
        private void Init(TokiGWAutoCtx ctx) {
            _ctx = ctx;
            this.Specific = this.Ctx.SessionCtx.Specific;
            // The context is cloned so that edits through the bound properties leave the session
            // context's own search values unchanged.
            this._psCtx = this.Ctx.SessionCtx.MakeClonePropertySearchCtx();

            try {
                _initialDefaultPrefecture = string.Empty;
                this._oldFenrobexOpsSetting = EngineSettingsManager.Load();
                if (_oldFenrobexOpsSetting != null) {
                    _initialDefaultPrefecture = this._oldFenrobexOpsSetting.DefaultPrefecture;
                }
            }
            catch {
                this._oldFenrobexOpsSetting = null;
            }
            finally {
                // This runs even when loading failed. Both values therefore start as the same
                // non-null string, and an unchanged form triggers no save.
                if (string.IsNullOrEmpty(_initialDefaultPrefecture)) {
                    _initialDefaultPrefecture = string.Empty;
                }
                this.DefaultPrefecture = _initialDefaultPrefecture;
            }
        }

        /// <summary>
        /// Writes only when DefaultPrefecture differs from its start value. If no settings were
        /// loaded, it creates a default object first.
        /// </summary>
        void SaveIfSettingsIsModified() {
            if (!this._initialDefaultPrefecture.Equals(this.DefaultPrefecture)) {
                // 何らかの設定を変更していれば
                if (this._oldFenrobexOpsSetting == null) {
                    this._oldFenrobexOpsSetting = new EngineSettings();
                }
                this._oldFenrobexOpsSetting.DefaultPrefecture = this.DefaultPrefecture;
                this._oldFenrobexOpsSetting.Save();
            }
        }

        public TJSFudousanKind PropertyKind {
            get { return this._psCtx.PropertyKind; }
            set { this._psCtx.PropertyKind = value; }
        }
        public string District {
            get { return this._psCtx.District; }
            set { this._psCtx.District = value; }
        }
        public string Number {
            get { return this._psCtx.Number; }
            set { this._psCtx.Number = value; }
        }
        public bool Heisa {
            get { return this._heisa; }
            set { this._heisa = value; }
        }
        public string DefaultPrefecture { get; set; }
        public TokiGWSpecific Specific { get; set; }

        private RelayCommand _doSearchCmd;
        public ICommand DoSearchCmd {
            get {
                if (this._doSearchCmd == null) {
                    this._doSearchCmd = new RelayCommand(this.OnDoSearchCmd);
                }
                return this._doSearchCmd;
            }
        }

        /// <summary>
        /// Builds the location text in three tries. First, District is used as typed if splitting
        /// it yields a non-null Prefecture. Next, the Prefecture of the site row whose ToukisyoCode
        /// matches Sitecode, ignoring case, is put before District. Last, DefaultPrefecture is put
        /// before District. For example, with District D, no prefecture found in it, and a matching
        /// row with Prefecture P, the result is P followed by D. An error in a try is logged and
        /// the next try is used.
        /// </summary>
        string GetSerarchSyozai() {
            try {
                var ret = global::Legal.ToukiJouhouService.DataModel.PrefectureCode.SplitSyozai(this.District);
                if (ret.Prefecture != null) {
                    return this.District;
                }
            }
            catch (Exception err) {
                Log.Write(err);
            }

            if (this._psCtx != null && !string.IsNullOrEmpty(this._psCtx.Sitecode)) {
                try {
                    var hizukeReader = SiteInformationReaderFactory.Create(SiteInformationKubun.Fudousan);
                    using (hizukeReader) {
                        // The first matching row wins, and the using block disposes the reader on
                        // return.
                        while (hizukeReader.Read()) {
                            if (this._psCtx.Sitecode.Equals(hizukeReader.ToukisyoCode, StringComparison.OrdinalIgnoreCase)) {
                                return hizukeReader.Prefecture + this.District;
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    Log.Write(ex);
                }
            }
            return this.DefaultPrefecture + this.District;
        }

        private void OnDoSearchCmd(object par) {
            try {
                try {
                    // A failed settings save is logged and does not stop the search.
                    this.SaveIfSettingsIsModified();
                }
                catch (Exception er) {
                    Log.Write(er);
                }

                MOJOPSRunner runner = new MOJOPSRunner();
                runner.SeikyuuCtx.ServiceKubun = TJSServiceKubun.WebFudousanShoumei_MitakuKiChizu;
                runner.SeikyuuCtx.FudousanJikou.FudousanKind = this.PropertyKind;
                runner.SeikyuuCtx.FudousanJikou.Heisa = this.Heisa;
                runner.SeikyuuCtx.FudousanJikou.SyozaiCtx.SyozaiText = this.GetSerarchSyozai();
                runner.SeikyuuCtx.FudousanJikou.ChibanOrKaoku = this.Number;

                // Everything below reads the runner's InformerPath, so it depends on Run having
                // finished.
                runner.Run(this.Ctx.MainWindow);

                // ファイルをフォルダにコピー
                string dir = Ctx.SessionCtx.RootDirectory;
                // Without a RootDirectory or a produced file, nothing is copied or recorded for
                // this search.
                if (!string.IsNullOrEmpty(dir)) {
                    string informerPath = runner.InformerPath;
                    if (!string.IsNullOrEmpty(informerPath)) {
                        if (!System.IO.Directory.Exists(dir)) {
                            System.IO.Directory.CreateDirectory(dir);
                        }
                        string nfile = System.IO.Path.GetFileName(informerPath);
                        string npath = System.IO.Path.Combine(dir, nfile);
                        // A same-named file in the folder is overwritten, and only the bare file
                        // name is recorded.
                        System.IO.File.Copy(informerPath, npath, true);
                        _gotInformers.Add(nfile);
                        // Deleting the source is best effort: a failure is logged, and the copied
                        // file still counts as obtained.
                        try {
                            if (System.IO.File.Exists(informerPath)) {
                                System.IO.File.Delete(informerPath);
                            }
                        }
                        catch (Exception ex) {
                            Log.Write(ex);
                        }
                    }
                }

                // This is written before closing, so the session file gets its Results element
                // with the sync type and the recorded names.
                this.Ctx.SessionCtx.SaveSessionInfo(this);
                this.Ctx.MainWindow.Close();
            }
            catch (Exception er) {
                // Any earlier exception ends here, so SaveSessionInfo and Close are skipped and
                // the window stays open.
                Log.Write(er);
            }
        }

        #region ITokiGWSessionResult Members

        public bool ResultIsSync {
            get { return true; }
        }
        /// <summary>
        /// Returns a new array of the names gathered so far. It is empty when nothing was copied.
        /// </summary>
        public string[] GetInformerFiles() {
            return _gotInformers.ToArray();
        }

        #endregion
    }
}
