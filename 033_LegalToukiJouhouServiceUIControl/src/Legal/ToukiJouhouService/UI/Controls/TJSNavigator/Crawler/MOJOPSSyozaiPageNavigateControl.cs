/*
 * Hosts a site browser docked to fill the control and hands it to the shared navigator base
 * through the WebSiteBrowser override. It also builds a navigator around this control and exposes
 * it through the Navigator property. The designer part creates the browser with script errors
 * suppressed, and Dispose releases the designer container before the base class runs its own
 * cleanup.
 */
using System.Windows.Forms;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.Crawler;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.Crawler {
    /// <summary>
    /// ナビゲート処理におけるWEBブラウザのコントロールです。
    /// </summary>
    public partial class MOJOPSSyozaiPageNavigateControl : NavigatorControlBase {
        /// <summary>内部変数</summary>
        private IMOJSyozaiPageNavigator _navigator;

        /// <summary>
        /// 登記情報サービスボタンナビゲーションコントロールを初期化します。
        /// </summary>
        public MOJOPSSyozaiPageNavigateControl() {
            // Runs first so that tjsWebSite is already assigned before the navigator, which is
            // given this control, could read WebSiteBrowser.
            InitializeComponent();
            _navigator = new MOJOPSSyozaiPageNavigator(this);
        }

        /// <summary>
        /// 本ナビゲーションコントロールのナビゲータクラスのインターフェースを取得します。
        /// </summary>
        public IMOJSyozaiPageNavigator Navigator { get { return _navigator; } }

        #region ーーー オーバーライド（プロパティ） ーーー

        /// <summary>
        /// Webサイトブラウザクラスを定義する WebブラウザコントロールのBase を返却します。
        /// </summary>
        public override ITJSWebSiteBrowser WebSiteBrowser { get { return tjsWebSite; } }
        #endregion ーーー（プロパティ） ーーー

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合は true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            // When disposing is false the call comes from finalization, so managed objects such as
            // the container are left alone.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // The base Control disposal also disposes child controls in Controls, which includes
            // the browser.
            base.Dispose(disposing);
        }
    }
}
