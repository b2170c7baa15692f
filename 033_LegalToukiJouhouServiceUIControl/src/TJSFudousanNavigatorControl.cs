/*
 * Hosts two embedded browsers in one WinForms control: a site browser that fills the control, and
 * a display browser created on demand for pages that ask to open a new window. When the site
 * browser raises NewWindow2x, the handler creates the display browser if it is missing and hands
 * back its Application object so the new window opens inside it. It then shows that browser and
 * hides the site browser. When the display browser raises Quit, it is disposed and cleared, and
 * the site browser is shown again. Init and navigation start also switch back to the site browser.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public class TJSFudousanNavigatorControl : NavigatorControlBase
    {
        private FudousanNavigatorEngine _engine = null;
        private TJSHyoujiBrowser _tjsTargetFrameBrowser = null;

        #region 列挙値
        /// <summary>
        /// Chooses which browser SetActiveBrowser makes visible; the other one is hidden.
        /// </summary>
        private enum TjsBrowserId
        {
            WebSite = 0,
            TargetFrame = 1
        }
        #endregion

        /// <summary>
        /// Setting e.IDispatchObject to the display browser's Application makes the requested
        /// window load in that embedded browser.
        /// </summary>
        private void tjsWSBrowser_NewWindow2x(object sender, MS.IE.WinForms.NewWindow2xEventArgs e)
        {
            ValidateTargetFrameBrowser();
            e.IDispatchObject = _tjsTargetFrameBrowser.Application;
            SetActiveBrowser(TjsBrowserId.TargetFrame);
        }

        public TJSFudousanNavigatorControl()
        {
            InitializeComponent();

            //TJSWebSiteBrowser コントロールにFillをつける
            ((System.Windows.Forms.Control)tjsWSBrowser).Dock = DockStyle.Fill;

            // _engine is assigned later in this constructor, and this handler's call to
            // ValidateTargetFrameBrowser uses it.
            tjsWSBrowser.NewWindow2x += new EventHandler<MS.IE.WinForms.NewWindow2xEventArgs>(tjsWSBrowser_NewWindow2x);

            //tjsWSBrowser のスクリプトエラー通知を抑止する
            IESettingChanger.SetScriptErrorsSuppressed(tjsWSBrowser);

            //エンジンインスタンス化
            _engine = new FudousanNavigatorEngine(this);
        }

        public ITJSFudousanNavigatorEngine Engine
        {
            get { return _engine; }
        }

        /// <summary>
        /// Builds a browser only when the field is null, which is the first use or after Quit
        /// cleared it. Each new instance is added to Controls, given to the engine and subscribed
        /// to Quit. Otherwise the existing instance is returned unchanged.
        /// </summary>
        private TJSHyoujiBrowser ValidateTargetFrameBrowser()
        {
            if (_tjsTargetFrameBrowser == null)
            {
                _tjsTargetFrameBrowser = new TJSHyoujiBrowser();
                IESettingChanger.SetScriptErrorsSuppressed(_tjsTargetFrameBrowser);
                _tjsTargetFrameBrowser.Dock = DockStyle.Fill;

                // Both browsers dock Fill in the same area, so only the Visible flags set in
                // SetActiveBrowser decide which one is seen.
                base.Controls.Add(_tjsTargetFrameBrowser);
                _engine.SetHyoujiBrowser(_tjsTargetFrameBrowser);
                _tjsTargetFrameBrowser.Quit += new EventHandler(tjsTargetFrameBrowser_Quit);
            }
            return _tjsTargetFrameBrowser;
        }

        private void tjsTargetFrameBrowser_Quit(object sender, EventArgs e)
        {
            // Any exception from unsubscribing or disposing is swallowed, so the switch back to
            // the site browser below still runs.
            try
            {
                _tjsTargetFrameBrowser.Quit -= new EventHandler(tjsTargetFrameBrowser_Quit);
                _tjsTargetFrameBrowser.Dispose();
                // Clearing the field makes the next ValidateTargetFrameBrowser call build a fresh
                // browser.
                _tjsTargetFrameBrowser = null;
            }
            catch
            {
            }

            this.SetActiveBrowser(TjsBrowserId.WebSite);
        }

        private void SetActiveBrowser(TjsBrowserId bid)
        {
            switch (bid)
            {
                case TjsBrowserId.WebSite:
                    if (this.tjsWSBrowser != null)
                        this.tjsWSBrowser.Visible = true;

                    if (this._tjsTargetFrameBrowser != null)
                        this._tjsTargetFrameBrowser.Visible = false;

                    break;
                case TjsBrowserId.TargetFrame:
                    // Showing the target frame first creates the display browser if it is absent.
                    ValidateTargetFrameBrowser();
                    if (this._tjsTargetFrameBrowser != null)
                        this._tjsTargetFrameBrowser.Visible = true;

                    if (this.tjsWSBrowser != null)
                        this.tjsWSBrowser.Visible = false;

                    break;
            }

        }

        public override void OnInit()
        {
            base.OnInit();

            // Each initialisation starts on the site browser, hiding any display browser that is
            // left over.
            this.SetActiveBrowser(TjsBrowserId.WebSite);
        }

        public override void OnStartNavigation()
        {
            base.OnStartNavigation();

            this.SetActiveBrowser(TjsBrowserId.WebSite);
        }

        /// <summary>
        /// TJS検索画面表示用WebSiteブラウザ
        /// TJSFudousanNavigatorControl 内部でnavigatorする以外は勝手に制御しないこと
        /// </summary>
        public override ITJSWebSiteBrowser WebSiteBrowser
        {
            get { return this.tjsWSBrowser; }
        }
        /// <summary>
        /// 謄本表示用テンプレートブラウザ
        /// TJSFudousanNavigatorControl 内部でnavigatorする以外は勝手に制御しないこと
        /// </summary>
        public override ITJSHyoujiBrowser TJSContentsBrowser
        {
            // Reading this property creates and attaches the display browser if none exists yet.
            get { return this.ValidateTargetFrameBrowser(); }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is released here before base disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// コンポーネント用の定義
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// デザイナ サポートのメソッドで、コード エディタで変更しないで
        /// ください。
        /// </summary>
        private void InitializeComponent()
        {
            this.tjsWSBrowser = new TJSWebSiteBrowser();
            this.SuspendLayout();
            // 
            // tjsWSBrowser
            // 
            this.tjsWSBrowser.Location = new System.Drawing.Point(20, 24);
            this.tjsWSBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.tjsWSBrowser.Name = "tjsWSBrowser";
            this.tjsWSBrowser.Size = new System.Drawing.Size(188, 141);
            this.tjsWSBrowser.TabIndex = 0;
            // 
            // TJSFudousanNavigatorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tjsWSBrowser);
            this.Name = "TJSFudousanNavigatorControl";
            this.Size = new System.Drawing.Size(428, 196);
            this.ResumeLayout(false);

        }

        #endregion

        private TJSWebSiteBrowser tjsWSBrowser;
    }
}
