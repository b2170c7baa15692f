/*
 * Hosts up to three browsers that fill the same area of this user control: the designer-created
 * top page browser, a target-frame browser and a content-window browser. When one browser in that
 * chain asks to open a new window, the next browser is created on first use. Its Application
 * dispatch object is handed back through the event args, so the new window loads inside this
 * control, and that browser is made visible. When a created browser raises Quit, its handlers are
 * detached, it is disposed and its field cleared, and the top page browser is shown again. The
 * engine is built in the constructor with this control and is given each newly created
 * content-window browser.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Legal.MS.IE.WinForms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// 登記情報提供サービス - 商業法人ナビゲーターコントロール
    /// </summary>
    public class TJSSyougyouNavigatorControl : NavigatorControlBase
    {
        #region <<エンジンへのアクセスと生成>>

        /// <summary>
        /// 登記情報提供サービス - 商業法人ナビゲーターエンジン
        /// </summary>
        private SyougyouNavigatorEngine _engine;

        /// <summary>
        /// 登記情報提供サービス - 商業法人ナビゲーターコントロール。
        /// コントロールの初期化と各ブラウザのイベントハンドラの設定をした後に、
        /// ナビゲーターエンジンを準備します。
        /// </summary>
        public TJSSyougyouNavigatorControl()
        {
            // InitializeComponent must run first because it creates tjsWSBrowser, which the
            // following lines dereference.
            InitializeComponent();

            // [HTMLコンテナ]
            this.tjsWSBrowser.Dock = DockStyle.Fill;

            // [HTMLコンテナ]
            this.tjsWSBrowser.NewWindow2x += new EventHandler<NewWindow2xEventArgs>(tjsWSBrowser_NewWindow2x);
            this.tjsWSBrowser.Navigated += new WebBrowserNavigatedEventHandler(tjsWSBrowser_Navigated);

            // IE設定の変更
            IESettingChanger.SetScriptErrorsSuppressed(this.tjsWSBrowser);

            // エンジンの生成
            _engine = new SyougyouNavigatorEngine(this /* TJSSyougyouNavigatorControl */);

        }

        /// <summary>
        /// Created lazily by ValidateTargetFrameBrowser and set back to null by its Quit handler,
        /// so null means no target-frame browser currently exists.
        /// </summary>
        private TJSWebSiteBrowser _tjsTargetFrameBrowser;   // as WebBrowser
        /// <summary>
        /// Same lifecycle for the content-window browser: created by ValidateApWindowBrowser, which
        /// TJSContentsBrowser also calls, and cleared by its Quit handler.
        /// </summary>
        private TJSHyoujiBrowser _tjsApWindowBrowser;       // as WebBrowser

        /// <summary>
        /// Returns the existing target-frame browser or builds one; repeated calls return the same
        /// instance until Quit clears the field.
        /// </summary>
        private TJSWebSiteBrowser ValidateTargetFrameBrowser()
        {
            if (_tjsTargetFrameBrowser == null)
            {
                _tjsTargetFrameBrowser = new TJSWebSiteBrowser();
                IESettingChanger.SetScriptErrorsSuppressed(_tjsTargetFrameBrowser);
                // Dock Fill places every browser over the same area, so only the Visible settings
                // made in SetActiveBrowser decide which one the user sees.
                this._tjsTargetFrameBrowser.Dock = DockStyle.Fill;
                this.Controls.Add(_tjsTargetFrameBrowser);
                // These three subscriptions mirror the three removals in
                // tjsTargetFrameBrowser_Quit; adding a handler here needs a matching removal
                // there.
                _tjsTargetFrameBrowser.NewWindow2x += new EventHandler<NewWindow2xEventArgs>(tjsTargetFrameBrowser_NewWindow2x);
                _tjsTargetFrameBrowser.Navigated += new WebBrowserNavigatedEventHandler(tjsTargetFrameBrowser_Navigated);

                _tjsTargetFrameBrowser.Quit += new EventHandler(tjsTargetFrameBrowser_Quit);
            }
            return this._tjsTargetFrameBrowser;
        }

        /// <summary>
        /// Same lazy creation as ValidateTargetFrameBrowser, plus passing each newly created
        /// instance to the engine through SetHyoujiBrowser.
        /// </summary>
        private TJSHyoujiBrowser ValidateApWindowBrowser()
        {
            if (_tjsApWindowBrowser == null)
            {
                _tjsApWindowBrowser = new TJSHyoujiBrowser();
                IESettingChanger.SetScriptErrorsSuppressed(_tjsApWindowBrowser);
                this._tjsApWindowBrowser.Dock = DockStyle.Fill;
                this.Controls.Add(_tjsApWindowBrowser);

                // [登記ウインドウ] の設定
                _engine.SetHyoujiBrowser(_tjsApWindowBrowser);

                _tjsApWindowBrowser.NewWindow2x += new EventHandler<NewWindow2xEventArgs>(tjsApWindowBrowser_NewWindow2x);
                _tjsApWindowBrowser.Navigated += new WebBrowserNavigatedEventHandler(tjsApWindowBrowser_Navigated);

                _tjsApWindowBrowser.Quit += new EventHandler(tjsApWindowBrowser_Quit);
            }
            return this._tjsApWindowBrowser;
        }

        #endregion

        #region <<ブラウザイベントの処理>>

        #region 【1】 [HTMLコンテナ]
        // 商業法人ナビゲーターコントロールのデザイン画面で「埋め込み」した「HTMLコンテナ」

        void tjsWSBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            
        }

        /// <summary>
        /// Runs when a page in the top page browser is about to open a new window.
        /// </summary>
        void tjsWSBrowser_NewWindow2x(object sender, NewWindow2xEventArgs e)
        {
            ValidateTargetFrameBrowser();
            // Assigning the target browser's Application object makes the new window open inside
            // that browser; the browser must exist before its Application is read, hence the
            // Validate call above.
            e.IDispatchObject = _tjsTargetFrameBrowser.Application;
            SetActiveBrowser(TjsBrowserId.TargetFrame);
        }
        #endregion

        #region 【2】 [ターゲットフレーム]

        void tjsTargetFrameBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        /// <summary>
        /// Second step of the chain: a new window from the target frame is routed into the
        /// content-window browser the same way.
        /// </summary>
        void tjsTargetFrameBrowser_NewWindow2x(object sender, NewWindow2xEventArgs e)
        {
            ValidateApWindowBrowser();
            e.IDispatchObject = _tjsApWindowBrowser.Application;
            SetActiveBrowser(TjsBrowserId.ApWindow);
        }

        /// <summary>
        /// Raised when the page in the target-frame browser closes its window.
        /// </summary>
        void tjsTargetFrameBrowser_Quit(object sender, EventArgs e)
        {
            try
            {
                // Removing with a new delegate instance works because delegates compare equal by
                // target and method.
                _tjsTargetFrameBrowser.NewWindow2x -= new EventHandler<NewWindow2xEventArgs>(tjsTargetFrameBrowser_NewWindow2x);
                _tjsTargetFrameBrowser.Navigated -= new WebBrowserNavigatedEventHandler(tjsTargetFrameBrowser_Navigated);
                _tjsTargetFrameBrowser.Quit -= new EventHandler(tjsTargetFrameBrowser_Quit);
                _tjsTargetFrameBrowser.Dispose();
                _tjsTargetFrameBrowser = null;
            }
            catch { }

            // Runs even if cleanup threw, because the catch swallows any exception, so the view
            // returns to the top page browser in every case.
            SetActiveBrowser(TjsBrowserId.WebSite);
        }
        #endregion

        #region 【5】 [登記コンテンツウインドウ]
        // 登記コンテンツウィンドウを英訳して ApWindow としています。

        void tjsApWindowBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        void tjsApWindowBrowser_NewWindow2x(object sender, NewWindow2xEventArgs e)
        {
        }
        #endregion

        #region 【6】 [登記ウインドウ]

        /// <summary>
        /// Same teardown as tjsTargetFrameBrowser_Quit for the content-window browser; an existing
        /// target-frame browser is kept but stays hidden, since the top page browser is shown.
        /// </summary>
        void tjsApWindowBrowser_Quit(object sender, EventArgs e)
        {
            try
            {
                _tjsApWindowBrowser.NewWindow2x -= new EventHandler<NewWindow2xEventArgs>(tjsApWindowBrowser_NewWindow2x);
                _tjsApWindowBrowser.Navigated -= new WebBrowserNavigatedEventHandler(tjsApWindowBrowser_Navigated);
                _tjsApWindowBrowser.Quit -= new EventHandler(tjsApWindowBrowser_Quit);
                _tjsApWindowBrowser.Dispose();
                _tjsApWindowBrowser = null;
            }
            catch { }

            SetActiveBrowser(TjsBrowserId.WebSite);
        }
        #endregion
        
        #endregion

        #region <<ナビゲーターコントロールのインターフェース系>>

        public ITJSSyougyouNavigatorEngine Engine
        {
            get { return _engine; }
        }

        /// <summary>
        /// [HTMLコンテナ], [ターゲットフレーム], [登記ウインドウ] のいづれかブラウザを選択し、該当ブラウザを表示し、他は隠す。
        /// 各ブラウザのイベントハンドラから呼び出される。
        /// </summary>
        /// <param name="bid">選択するブラウザ</param>
        private void SetActiveBrowser(TjsBrowserId bid)
        {
            // The top page browser's Visible is set in every case, while the two lazily created
            // browsers are touched only when their fields are not null.
            switch (bid)
            {
                case TjsBrowserId.WebSite:
                    this.tjsWSBrowser.Visible = true;
                    if (_tjsTargetFrameBrowser != null)
                        this._tjsTargetFrameBrowser.Visible = false;
                    if (_tjsApWindowBrowser != null)
                        this._tjsApWindowBrowser.Visible = false;
                    break;

                // This case does not create the target-frame browser; if it is null, all three
                // browsers end up hidden.
                case TjsBrowserId.TargetFrame:
                    if (_tjsTargetFrameBrowser != null)
                        this._tjsTargetFrameBrowser.Visible = true;
                    this.tjsWSBrowser.Visible = false;
                    if (_tjsApWindowBrowser != null)
                        this._tjsApWindowBrowser.Visible = false;
                    break;

                case TjsBrowserId.ApWindow:
                    // Unlike the TargetFrame case, this creates the content-window browser when it
                    // is missing, so the null check below always passes.
                    ValidateApWindowBrowser();
                    if (_tjsApWindowBrowser != null)
                        this._tjsApWindowBrowser.Visible = true;
                    this.tjsWSBrowser.Visible = false;
                    if (_tjsTargetFrameBrowser != null)
                        this._tjsTargetFrameBrowser.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Selects which browser SetActiveBrowser shows; WebSite is the designer-created top page
        /// browser.
        /// </summary>
        enum TjsBrowserId
        {
            WebSite,
            TargetFrame,
            ApWindow,
        }

        /// <summary>
        /// 登記情報提供サービス - 商業法人ナビゲーターコントロールの描画の初期化。
        /// 基底クラスの初期化の後に、URLナビゲーション開始ページを表示する。
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // Initialisation and each navigation start both return to the top page browser,
            // leaving any created target-frame or content browsers hidden but not disposed.
            SetActiveBrowser(TjsBrowserId.WebSite);
        }

        /// <summary>
        /// 商業法人ナビゲーターの描画更新の開始通知を受信したら、
        /// URLナビゲーション開始ページを表示する。
        /// </summary>
        public override void OnStartNavigation()
        {
            base.OnStartNavigation();
            SetActiveBrowser(TjsBrowserId.WebSite);
        }

        public override ITJSWebSiteBrowser WebSiteBrowser
        {
            get { return this.tjsWSBrowser; }
        }

        public override ITJSHyoujiBrowser TJSContentsBrowser
        {
            // Reading this property creates and registers the content-window browser if needed,
            // without changing which browser is active.
            get { return ValidateApWindowBrowser(); }
        }

        #endregion

        #region <<コントロールのIContainer自動生成コード>>

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so this branch is skipped and disposal
            // of the child browsers is left to base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tjsWSBrowser = new Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.TJSWebSiteBrowser();
            this.SuspendLayout();
            // 
            // tjsWSBrowser
            // 
            this.tjsWSBrowser.Location = new System.Drawing.Point(0, 3);
            this.tjsWSBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.tjsWSBrowser.Name = "tjsWSBrowser";
            this.tjsWSBrowser.Size = new System.Drawing.Size(188, 162);
            this.tjsWSBrowser.TabIndex = 0;
            // 
            // TJSSyougyouNavigatorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tjsWSBrowser);
            this.Name = "TJSSyougyouNavigatorControl";
            this.Size = new System.Drawing.Size(580, 207);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// HTMLコンテナ
        /// Component Designer
        /// （トップページのブラウザ）
        /// </summary>
        private TJSWebSiteBrowser tjsWSBrowser;

        #endregion
    }
}
