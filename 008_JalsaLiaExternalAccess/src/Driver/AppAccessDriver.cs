/*
 * Loads a service manager by reflection, using the assembly path and type name from a definition
 * built out of the driver info, and hands out services by name through it. The constructor forces
 * this load, and later accesses reuse the cached manager. Being a MarshalByRefObject with no
 * lease, the driver can be used across a remoting boundary. Explicit disposal releases the
 * manager.
 */
using System;
using System.Reflection;
using JalsaLia.ExternalAccess.Service;

namespace JalsaLia.ExternalAccess.Driver
{
    /// <summary>
    /// JalsaLiaドライバ
    /// </summary>
    public class AppAccessDriver : MarshalByRefObject, IJalsaLiaAccessDriver, IDisposable
    {
        #region --- field ---

        /// <summary>
        /// Null until the ServiceManager getter loads it, and null again after Dispose(true).
        /// </summary>
        IJalsaLiaServiceManager _serviceManager;
        IJalsaLiaAccessDriverInfo _driverInfo;

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AppAccessDriver(IJalsaLiaAccessDriverInfo driverInfo, IJalsaLiaExternalDriverProvider provider)
        {
            // Must be set before the ServiceManager access below, because the getter builds its
            // definition from DriverInfo.
            _driverInfo = driverInfo;

            // Loggerの初期化
            ExternalDriverProviderManager.InitProvider(provider);

            // Any load failure propagates out of the constructor, so no half-built driver is
            // handed to the caller.
            try
            {
                // サービスマネージャをロード
                // ※ ここでロードしないとリモート接続時に初回アクセス時に固まる現象が発生
                //    外部リソースのロードにスレッドがブロックしているのかもしれない
                //    （ファイルサーバのファイルをロードするような行為はすべて固まる様子）
                var manager = this.ServiceManager;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// The finalizer passes false, so only the disposed flag is set and the manager is not
        /// touched from the finalizer thread.
        /// </summary>
        ~AppAccessDriver()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returning null gives the remoted object an infinite lease, so it is not released while
        /// clients still hold proxies.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region --- Property ---

        /// <summary>
        /// サービスマネージャ
        /// </summary>
        IJalsaLiaServiceManager ServiceManager
        {
            get
            {
                // The manager is loaded once and then reused. If the created object does not
                // implement IJalsaLiaServiceManager, the as-cast leaves the field null and the
                // next access loads again.
                if (_serviceManager == null)
                {
                    try
                    {
                        ServiceManagerDefinition def; // 定義体
                        // Definition errors and assembly or type errors are wrapped with different
                        // messages so the failing stage can be told apart.
                        try
                        {
                            // ドライバー情報からドライバーリソースマネージャ登録
                            def = new ServiceManagerDefinition(this.DriverInfo);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("ServiceManagerDefinitionがロードできません", ex);
                        }

                        try
                        {
                            // アセンブリ読み込み
                            var dllAsm = Assembly.LoadFrom(def.AssemblyPath);

                            // アセンブリからクラスのタイプ情報を取得
                            var type = dllAsm.GetType(def.ManagerType);

                            // インスタンス生成
                            var obj = Activator.CreateInstance(type);

                            // キャスト変換
                            _serviceManager = obj as IJalsaLiaServiceManager;
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("ServiceManagerがロードできません", ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }

                return _serviceManager;
            }
        }

        /// <summary>
        /// ドライバー情報
        /// </summary>
        public IJalsaLiaAccessDriverInfo DriverInfo
        {
            get { return _driverInfo; }
        }

        #endregion

        #region ---　Method ---

        /// <summary>
        /// サービスを取得
        /// </summary>
        /// <param name="serviceName">コード名</param>
        /// <returns>リソースドライバ</returns>
        public IJalsaLiaService GetService(string serviceName)
        {
            try
            {
                // Every call goes through the lazy getter, so a call after Dispose loads the
                // manager again.
                return this.ServiceManager.GetService(serviceName);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region --- IDisposable ---

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        protected bool disposed;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // Only an explicit Dispose releases the manager.
                if (disposing)
                {
                    ((IDisposable)_serviceManager).Dispose();
                    _serviceManager = null;
                }

                this.disposed = true;
            }
        }

        #endregion
    }
}
