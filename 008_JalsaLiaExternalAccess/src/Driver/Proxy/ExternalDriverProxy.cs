/*
 * Stands in for another application's access driver and loads it only on the first use of
 * Instance, into a separate AppDomain rooted at the driver's application folder. GetService goes
 * through Instance, so the first service request triggers the load. A failed load unloads the new
 * domain and leaves Instance null, and the next access tries again from scratch. _lock guards
 * _instance, _domain and _disposed across Instance and Dispose, and once disposed no load is
 * attempted again.
 */
using System;
using System.IO;
using System.Reflection;
using JalsaLia.ExternalAccess.Service;

namespace JalsaLia.ExternalAccess.Driver.Proxy
{
    /// <summary>
    /// 他アプリケーションのアクセスドライバーの代理です。
    /// 初回利用時に、ドライバー情報のドメイン名でアプリケーションフォルダを基点とするアプリケーションドメインを作り、
    /// その中にドライバータイプ（AppAccessDriver）を生成します。
    /// </summary>
    public class ExternalDriverProxy : MarshalByRefObject, IJalsaLiaAccessDriver, IDisposable
    {
        /// <summary>
        /// Makes loading and disposal one at a time, so two threads cannot each create a domain or
        /// race a load against Dispose.
        /// </summary>
        private readonly object _lock = new object();
        private IJalsaLiaAccessDriverInfo _driverInfo;
        /// <summary>
        /// Set inside CreateInstance before the driver is created, so a failure afterwards can
        /// still be unloaded; cleared only by UnloadDomain.
        /// </summary>
        private AppDomain _domain;
        private IJalsaLiaAccessDriver _instance;
        private bool _disposed;

        /// <summary>
        /// ドライバー情報を指定して初期化する。ドライバーはまだロードしない。
        /// </summary>
        /// <param name="driverInfo">ドライバー情報</param>
        public ExternalDriverProxy(IJalsaLiaAccessDriverInfo driverInfo)
        {
            _driverInfo = driverInfo;
        }

        /// <summary>リモートオブジェクトのライフリース無効</summary>
        public override object InitializeLifetimeService()
        {
            // A null lease never expires, so a proxy reached from another domain is not
            // disconnected after idle time.
            return null;
        }

        /// <summary>ドライバー情報</summary>
        public IJalsaLiaAccessDriverInfo DriverInfo
        {
            get { return _driverInfo; }
        }

        /// <summary>
        /// ドライバーの実体。未ロードならロードする。ロードできない場合はnull。
        /// </summary>
        public IJalsaLiaAccessDriver Instance
        {
            get
            {
                lock (_lock)
                {
                    // The _disposed check keeps a disposed proxy from loading the driver again; it
                    // then returns null.
                    if (_instance == null && !_disposed)
                    {
                        try
                        {
                            _instance = CreateInstance();
                        }
                        catch (Exception)
                        {
                            // CreateInstance may throw after the domain exists, for example when
                            // the assembly or type cannot be loaded, so the domain is unloaded
                            // here and the next access starts over.
                            UnloadDomain();
                            _instance = null;
                        }
                    }
                    return _instance;
                }
            }
        }

        /// <summary>サービスを取得</summary>
        /// <param name="serviceName">サービス名</param>
        /// <returns>サービス。ドライバーがロードできない場合はnull</returns>
        public IJalsaLiaService GetService(string serviceName)
        {
            var driver = this.Instance;
            if (driver == null)
            {
                return null;
            }
            return driver.GetService(serviceName);
        }

        /// <summary>
        /// アプリケーションドメインを作成し、ドライバーを生成する。
        /// </summary>
        private IJalsaLiaAccessDriver CreateInstance()
        {
            var setup = new AppDomainSetup();
            setup.ApplicationBase = _driverInfo.ApplicationFolderPath;
            var configurationFile = _driverInfo.GetConfigurationFile();
            if (!string.IsNullOrEmpty(configurationFile))
            {
                // A configuration file name is taken relative to the application folder, so
                // "app.config" becomes that file inside ApplicationFolderPath.
                setup.ConfigurationFile = Path.Combine(_driverInfo.ApplicationFolderPath, configurationFile);
            }
            _domain = AppDomain.CreateDomain(_driverInfo.DriverDomainName, null, setup);

            // The type is built with the driver info and the shared provider as its two
            // constructor arguments, so it needs a public instance constructor taking them.
            var obj = _domain.CreateInstanceFromAndUnwrap(
                _driverInfo.DriverAssemblyPath,
                _driverInfo.DriverType,
                false,
                BindingFlags.Public | BindingFlags.Instance,
                null,
                new object[] { _driverInfo, ExternalDriverProviderManager.Provider },
                null,
                null);
            return obj as IJalsaLiaAccessDriver;
        }

        /// <summary>アプリケーションドメインをアンロードする</summary>
        private void UnloadDomain()
        {
            if (_domain != null)
            {
                try
                {
                    // Unload errors are ignored and the reference is dropped anyway.
                    AppDomain.Unload(_domain);
                }
                catch { }
                _domain = null;
            }
        }

        #region IDisposable

        /// <summary>ドライバーを解放し、アプリケーションドメインをアンロードする</summary>
        public void Dispose()
        {
            lock (_lock)
            {
                if (!_disposed)
                {
                    if (_instance != null)
                    {
                        try
                        {
                            // Errors from the driver's own Dispose are ignored so the domain is
                            // still unloaded.
                            _instance.Dispose();
                        }
                        catch { }
                        _instance = null;
                    }
                    UnloadDomain();
                    _disposed = true;
                }
            }
        }

        #endregion
    }
}
