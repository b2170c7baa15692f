/*
 * Hosts two browsers in one navigator control and switches which one is visible. The web-site
 * browser from the designer fills the control and is shown on init and at each navigation start.
 * The second browser is built lazily by ValidateApWindowBrowser, either when TJSContentsBrowser is
 * read or when ApWindow is activated; it is then added to Controls, handed to the engine and
 * hooked to three events. Its Quit event unhooks those handlers, disposes it and clears the field,
 * so the next request builds a fresh instance.
 */
using System;

using System.Windows.Forms;

using Legal.MS.IE.WinForms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// 登記ナビの、表示内容に応じたウィンドウオブジェクトを生成し、
    /// それらを画面上にリソースを保持する。
    /// Webページの閲覧や、ファイルのレンダリングも行う。
    /// </summary>
    public partial class TJSUserConfigNavigatorControl : NavigatorControlBase
    {
        /// <summary>
        /// Null until first requested and again after Quit; ValidateApWindowBrowser is the only
        /// place that assigns a new instance.
        /// </summary>
        TJSHyoujiBrowser _tjsApWindowBrowser;

        UserConfigNavigatorEngine _engine;

        public TJSUserConfigNavigatorControl()
        {
            InitializeComponent();

            tjsWSBrowser.Dock = DockStyle.Fill;
            IESettingChanger.SetScriptErrorsSuppressed(tjsWSBrowser);

            // Created after the browsers are set up because it receives this control; the second
            // browser reaches it later through SetHyoujiBrowser.
            _engine = new UserConfigNavigatorEngine(this);
        }

        /// <summary>
        /// Returns the cached second browser or builds one; repeated calls return the same instance
        /// until Quit clears the field.
        /// </summary>
        private TJSHyoujiBrowser ValidateApWindowBrowser()
        {
            if (_tjsApWindowBrowser == null)
            {
                _tjsApWindowBrowser = new TJSHyoujiBrowser();

                IESettingChanger.SetScriptErrorsSuppressed(_tjsApWindowBrowser);

                _tjsApWindowBrowser.Dock = DockStyle.Fill;
                this.Controls.Add(_tjsApWindowBrowser);

                // Every newly built instance is passed to the engine, since a browser rebuilt
                // after Quit is a different object.
                _engine.SetHyoujiBrowser(_tjsApWindowBrowser);

                _tjsApWindowBrowser.NewWindow2x += tjsApWindowBrowser_NewWindow2x;
                _tjsApWindowBrowser.Navigated += new WebBrowserNavigatedEventHandler(tjsApWindowBrowser_Navigated);
                _tjsApWindowBrowser.Quit += new EventHandler(tjsApWindowBrowser_Quit);
            }

            return _tjsApWindowBrowser;
        }

        void tjsApWindowBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
        }

        void tjsApWindowBrowser_NewWindow2x(object sender, NewWindow2xEventArgs e)
        {
        }

        /// <summary>
        /// Unhooks the same three handlers added at creation, then disposes the browser; the empty
        /// catch swallows any exception from these steps.
        /// </summary>
        void tjsApWindowBrowser_Quit(object sender, EventArgs e)
        {
            try
            {

                _tjsApWindowBrowser.NewWindow2x -= tjsApWindowBrowser_NewWindow2x;
                _tjsApWindowBrowser.Navigated -= new WebBrowserNavigatedEventHandler(tjsApWindowBrowser_Navigated);
                _tjsApWindowBrowser.Quit -= new EventHandler(tjsApWindowBrowser_Quit);

                _tjsApWindowBrowser.Dispose();
                _tjsApWindowBrowser = null;
            }
            catch
            {
            }
        }

        public ITJSUserConfigNavigatorEngine Engine
        {
            get
            {
                return _engine;
            }
        }

        enum TjsBrowserId
        {
            WebSite, TargetFrame, ApWindow
        }

        /// <summary>
        /// TargetFrame has no case here, so passing it leaves both browsers' visibility unchanged.
        /// </summary>
        private void SetActiveBrowser(TjsBrowserId bid)
        {
            switch (bid)
            {
                case TjsBrowserId.ApWindow:
                    ValidateApWindowBrowser();

                    if (_tjsApWindowBrowser != null)
                    {
                        _tjsApWindowBrowser.Visible = true;
                    }

                    tjsWSBrowser.Visible = false;

                    break;

                case TjsBrowserId.WebSite:
                    tjsWSBrowser.Visible = true;

                    if (_tjsApWindowBrowser != null)
                    {
                        _tjsApWindowBrowser.Visible = false;
                    }

                    break;
            }
        }

        /// <summary>
        /// 初期化時の各種イベント処理を記述する
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            SetActiveBrowser(TjsBrowserId.WebSite);
        }

        /// <summary>
        /// ナビゲーション開始前の処理を記述する
        /// </summary>
        public override void OnStartNavigation()
        {
            base.OnStartNavigation();

            SetActiveBrowser(TjsBrowserId.WebSite);
        }

        public override ITJSWebSiteBrowser WebSiteBrowser
        {
            get { return tjsWSBrowser; }
        }

        /// <summary>
        /// Reading this property may create the second browser, but it stays hidden until
        /// SetActiveBrowser(ApWindow) shows it.
        /// </summary>
        public override ITJSHyoujiBrowser TJSContentsBrowser
        {
            get { return ValidateApWindowBrowser(); }
        }
    }
}
