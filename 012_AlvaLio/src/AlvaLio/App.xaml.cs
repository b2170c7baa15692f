/*
 * At startup, reads the application ID from SymbolMap, builds a ServiceMgr and an AppPrepareDriver
 * over it, wraps the driver in a DefaultExternalDriverProvider and registers that provider with
 * ExternalDriverProviderManager before filling in its user info. The ServiceMgr constructor throws
 * for an unsupported product or version, and that exception leaves Startup before the provider is
 * registered.
 */
using System.Windows;
using JalsaLia.ExternalAccess.Driver.Provider;
using JalsaLia.ExternalAccess.Driver;
using Legal.G2Bridge.G2ENV;
using JalsaLia.Driver;

namespace AlvaLio
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        //*************************************
        // ログ
        //*************************************
        private static JalsaLia.Util.Logging.ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(App));

        //*************************************
        // アプリケーション起動時に開始して下さい。
        //*************************************
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The same ID is passed to the driver and stored in the AppUser record.
            string appid = SymbolMap.Instance.GetKitManifestAppID();

            //ServiceMgr
            var serviceMgr = new ServiceMgr();
            //Driver
            AppPrepareDriver driver = new AppPrepareDriver(appid, serviceMgr);
            //Provider
            DefaultExternalDriverProvider provider = new DefaultExternalDriverProvider(driver);
            //Manager
            ExternalDriverProviderManager.InitProvider(provider);

            //ユーザ情報
            provider.AppUser = new JalsaLia.ExternalAccess.AppUserInfo()
            {
                AppId = appid,
                UserId = "taro",
                UserName = "太郎",
            };
        }
    }
}
