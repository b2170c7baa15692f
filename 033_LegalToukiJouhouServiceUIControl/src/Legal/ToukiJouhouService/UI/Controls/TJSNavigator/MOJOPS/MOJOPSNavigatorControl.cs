using System.Windows.Forms;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.MOJOPS
{
    /// <summary>
    /// The online search gateway's navigator: one site browser driven by the gateway engine,
    /// which hands the downloaded informer file to its host (IMOJOPSNavigatorEngine).
    /// </summary>
    public class MOJOPSNavigatorControl : NavigatorControlBase
    {
        private readonly TJSWebSiteBrowser _wsBrowser;
        private readonly MOJOPSNavigatorEngine2013 _engine;

        public MOJOPSNavigatorControl()
        {
            this._wsBrowser = new TJSWebSiteBrowser();
            this._wsBrowser.Name = "tjsWSBrowser";
            this._wsBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this._wsBrowser.Dock = DockStyle.Fill;
            this.Controls.Add(this._wsBrowser);
            this.Name = "MOJOPSNavigatorControl";

            IESettingChanger.SetScriptErrorsSuppressed(this._wsBrowser);

            this._engine = new MOJOPSNavigatorEngine2013(this);
        }

        public IMOJOPSNavigatorEngine Engine
        {
            get { return this._engine; }
        }

        public override ITJSWebSiteBrowser WebSiteBrowser
        {
            get { return this._wsBrowser; }
        }
    }
}
