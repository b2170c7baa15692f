/*
 * Keeps a case-insensitive table of access drivers keyed by app ID. The table holds the caller's
 * own driver, if it has an app ID, plus an ExternalDriverProxy for each driver info the config
 * reports under any other ID. The config's change and delete events rebuild or remove single
 * proxies, and GetDriver swaps in a fresh proxy when a newer driver is reported and drops entries
 * that have no instance. AsyncLoadAllDrivers walks every name on an STA thread and requests the
 * "ServiceManager.InitializeUI" service from each proxy. Table access is synchronized on the
 * instance, and Dispose stops that thread before disposing the drivers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Driver.Proxy;
using JalsaLia.Util;
using JalsaLia.Util.Logging;

namespace JalsaLia.ExternalAccess.Driver.Provider
{
    /// <summary>
    /// 主に外部から利用する際のアクセスドライバプロバイダー
    /// </summary>
    public class DefaultExternalDriverProvider: MarshalByRefObject, IJalsaLiaExternalDriverProvider, IDisposable
    {
        private static ILog Log = Logger.GetLog(typeof(DefaultExternalDriverProvider));

        /// <summary>
        /// 呼び出し側のアクセスドライバ
        /// </summary>
        private IJalsaLiaAccessDriver _appDriver = null;

        /// <summary>
        /// ExternalDriverProxyインスタンス保持
        /// </summary>
        private Dictionary<string, IJalsaLiaAccessDriver> _drivers = null;

        /// <summary>
        /// Providerの設定
        /// </summary>
        private ExternalDriverProviderConfig _config  = null;

        /// <summary>
        /// アプリユーザ情報
        /// </summary>
        private AppUserInfo _appUser = null;

        /// <summary>
        /// 解放済みフラグ
        /// </summary>
        protected bool disposed;

        /// <summary>
        /// 全ドライバロード済みフラグ
        /// </summary>
        private bool _doneLoadAllDrivers = false;

        /// <summary>
        /// 全ドライバのロードを開始したスレッド
        /// </summary>
        private Thread _threadLoadAllDrivers = null;

        /// <summary>
        /// Providerコンストラクタ
        /// </summary>
        /// <param name="appDriver">呼び出し側のアクセスドライバ</param>
        public DefaultExternalDriverProvider(IJalsaLiaAccessDriver appDriver)
        {
            _appDriver = appDriver;
            _config = new ExternalDriverProviderConfig();
            // Keys compare ignoring case under the current culture. SetProxy and GetDriver also
            // lower-case their keys, so "AppX" and "appx" reach the same entry, while the caller's
            // driver is stored under its ID exactly as given.
            _drivers = new Dictionary<string, IJalsaLiaAccessDriver>(StringComparer.CurrentCultureIgnoreCase);

            if (_appDriver != null)
            {
                // A caller driver without an app ID is forgotten: it is not put in the table, and
                // this provider never returns it or disposes it.
                if (_appDriver.DriverInfo != null && !string.IsNullOrEmpty(_appDriver.DriverInfo.AppId))
                {
                    // The table is still empty here, so Add cannot hit a duplicate key.
                    _drivers.Add(_appDriver.DriverInfo.AppId, _appDriver);
                }
                else
                {
                    //アプリ設定ファイルが未登録状態の場合を想定
                    _appDriver = null;
                }
            }

            //ドライバプロキシ作成
            foreach (IJalsaLiaAccessDriverInfo info in _config.GetDriverInfos())
            {
                // SetProxy skips the caller's app ID, so a config entry for the same app never
                // replaces the caller's driver.
                SetProxy(info);
            }

            //外部変更の場合
            _config.ChangedConfig += new DriverConfigEventHandler(OnChangeTargetConfig);
            //外部削除の場合
            _config.DeletedConfig += new DriverConfigEventHandler(OnDeleteTargetConfig);
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DefaultExternalDriverProvider()
        {
            // Finalization passes false, so it only sets the disposed flag and leaves the drivers
            // alone.
            this.Dispose(false);
        }

        /// <summary>
        /// リモートオブジェクトのライフリース無効
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoting object an unlimited lease, so it is not collected
            // while remote callers still hold it.
            return null;
        }

        /// <summary>
        /// 指定したアクセスドライバを取得する
        /// </summary>
        /// <param name="appId">アプリ識別ID</param>
        /// <returns>指定アクセスドライバ</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public IJalsaLiaAccessDriver GetDriver(string appId)
        {
            // A null appId throws here. For example, "AppX" becomes the key "appx".
            string _appId = appId.ToLower();
            // An unknown ID is only logged at Info level and reported to the caller as null.
            if (!_drivers.ContainsKey(_appId))
            {
                Log.Write(LogSeverity.Info, "ドライバがみつかりません:[" + _appId + "]");
                return null;
            }

            // The caller's own driver is returned as is, skipping the new-version check and the
            // proxy checks below.
            if (_appDriver != null && _appDriver.DriverInfo != null && appId.Equals(_appDriver.DriverInfo.AppId, StringComparison.OrdinalIgnoreCase))
            {
                //親ドライバが指定されたら、親ドライバを返します。
                return _appDriver;
            }

            //配置ディレクトリを再確認して、新バージョン見つかったら差し替える
            if (_drivers[_appId].DriverInfo.IsExistNewDriver)
            {
                // Reloads the stored info, then SetProxy disposes the old proxy and stores a new
                // one built from that same info object.
                Log.Write(LogSeverity.Info, "新しいドライバをロード:[" + _appId + "]");
                //Configを更新
                _drivers[_appId].DriverInfo.Reload();
                //プロキシ再生成
                this.SetProxy(_drivers[_appId].DriverInfo);
            }

            //Instanceがnull状態かを確認する
            ExternalDriverProxy driver = _drivers[_appId] as ExternalDriverProxy;
            // A bad entry is removed and disposed through DeleteProxy. Later calls for that ID
            // then get the not-found null until a config change adds the entry again.
            if (driver == null)
            {
                Log.Write(LogSeverity.Error, "ドライバが ExternalDriverProxyとして機能しません:[" + _appId + "]");
                DeleteProxy(_appId);
                return null;
            }
            else if (driver.Instance == null)
            {
                Log.Write(LogSeverity.Error, "ドライバのインスタンスがありません:[" + _appId + "]");
                DeleteProxy(_appId);
                return null;
            }

            // Read again from the table, so this may be the proxy that was just rebuilt above.
            return _drivers[_appId];
        }

        /// <summary>
        /// ドライバ識別文字列取得
        /// </summary>
        /// <returns>識別文字列配列</returns>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string[] GetDriverNames()
        {
            if (_drivers == null)
            {
                return null;
            }
            // Returns a copy of the keys, so callers such as DoWork can keep iterating while
            // GetDriver adds or removes entries.
            return new List<string>(_drivers.Keys).ToArray();
        }

        /// <summary>
        /// 現在の設定
        /// </summary>
        public ExternalDriverProviderConfig Config
        {
            get
            {
                return _config;
            }
        }     
 
        /// <summary>
        /// 外部で設定変更された場合
        /// </summary>
        /// <param name="appId">アプリID</param>
        private void OnChangeTargetConfig(string appId)
        {
            //再設定
            this.SetProxy(this.Config.GetDriverInfo(appId));
        }

        /// <summary>
        /// 外部で設定削除された場合
        /// </summary>
        /// <param name="appId">アプリID</param>
        private void OnDeleteTargetConfig(string appId)
        {
            //後始末
            this.DeleteProxy(appId);
        }

        /// <summary>
        /// ドライバ用プロキシクラスの生成
        /// </summary>
        /// <param name="info">ドライバ情報</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SetProxy(IJalsaLiaAccessDriverInfo info)
        {
            // A null info or null AppId throws here.
            string _appId = info.AppId.ToLower();
            if ((_appDriver != null) && (_appDriver.DriverInfo != null))
            {
                //親ドライバ情報を上書きするケース
                if (_appId.Equals(_appDriver.DriverInfo.AppId, StringComparison.OrdinalIgnoreCase))
                {
                    //アプリ側のドライバの設定を使用するので、スルー
                    return;
                }
            }

            // The old entry is disposed and removed first, so the Add below cannot throw on a
            // duplicate key.
            if (_drivers.ContainsKey(_appId))
            {
                this.DeleteProxy(_appId);
            }
            ExternalDriverProxy driver = new ExternalDriverProxy(info);
            _drivers.Add(_appId, driver);
        }

        /// <summary>
        /// ドライバ識別文字列テーブルからの削除
        /// </summary>
        /// <param name="appId">アプリ識別コード</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void DeleteProxy(string appId)
        {
            // Assumes the constructor kept _appDriver only when its DriverInfo carried an app ID.
            // This check keeps the caller's own driver in the table.
            if (_appDriver != null && appId.Equals(_appDriver.DriverInfo.AppId, StringComparison.OrdinalIgnoreCase))
            {
                //アプリ側のドライバの設定を使用するので、スルー
                return;
            }

            // appId is not lower-cased here, but the ignore-case comparer still finds the entry.
            // Each driver is disposed before it is removed.
            if (_drivers.ContainsKey(appId))
            {
                _drivers[appId].Dispose();
                _drivers.Remove(appId);
            }
        }

        /// <summary>
        /// アプリ個々生成情報
        /// <br />ドライバが自由に設定できます
        /// </summary>
        public AppUserInfo AppUser
        {
            get
            {
                // Created on first read and filled with the caller driver's ID and title when
                // there is one. Setting null makes the next read create a fresh object.
                if (_appUser == null)
                {
                    AppUserInfo appUser = new AppUserInfo();

                    if (_appDriver != null)
                    {
                        appUser.AppId = _appDriver.DriverInfo.AppId;
                        appUser.AppTitle = _appDriver.DriverInfo.AppTitle;
                    }
                    _appUser = appUser;
                }
                return _appUser;
            }
            set
            {
                _appUser = value;
            }
        }

        /// <summary>
        /// アプリ個々生成情報(ドライバからは変更できない)
        /// </summary>
        public IJalsaLiaAppUserInfo Creator
        {
            get
            {
                // The same object as AppUser, exposed only through the read-only interface.
                return this.AppUser;
            }
        }

        #region IDisposble メンバ

        /// <summary>
        /// 終了処理
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) has already released everything, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// 終了処理
        /// </summary>
        /// <param name="disposing">真の場合、マネージアセットとアンマネージド リソースを解放します。偽の場合、アンマネージア リソースのみを解放します。</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls do nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // The loader thread is stopped first so that it does not call into drivers
                    // that are being disposed.
                    AbortLoadAllDrivers();

                    if (_appDriver != null)
                    {
                        // The caller's driver is also stored in the table, so the loop below
                        // reaches it as well.
                        _appDriver.Dispose();
                        _appDriver = null;
                    }
                    if (_drivers != null)
                    {
                        foreach (IJalsaLiaAccessDriver driver in _drivers.Values)
                        {
                            driver.Dispose();
                        }
                        // The keys are copied because removing entries while enumerating Keys
                        // would throw.
                        List<string> keys = new List<string>(_drivers.Keys);
                        foreach (string key in keys)
                        {
                            _drivers.Remove(key);
                        }
                    }
                }
                // Set whether or not disposing is true.
                disposed = true;
            }
        }

        #endregion

        #region IProvider メンバ

        /// <summary>
        /// 全ドライバ情報再検査
        /// </summary>
        public void ResetAllDrivers()
        {
            //単に、Config情報を検査しなおすだけ。
            _config.SearchAppStartDriverInfo();
        }

        /// <summary>
        /// 全ドライバをロードするように非同期に指示する
        /// </summary>
        /// <remarks>
        /// アプリの初期化完了後に、本メソッドを呼んでください。
        /// 設定ファイルのチェックを行い、EntryPointにてServiceManager.InitializeUIのメソッド名で呼び出しが
        /// 行われたドライバはその時にExe/Dllの物理ロードが完了します。
        /// 設定ファイルのチェックなどを行うのにいちいち物理ロードを行うと無駄なロードが発生して重くなるので、
        /// この対策を行いました。
        /// </remarks>
        public void AsyncLoadAllDrivers()
        {
            // Once a full pass has finished, later calls do nothing. Otherwise a loader that is
            // still running is aborted and a new one is started.
            if (!_doneLoadAllDrivers)
            {
                AbortLoadAllDrivers();

                _threadLoadAllDrivers = new Thread(DoWork);
                // The apartment state must be set before Start. The thread runs DoWork.
                _threadLoadAllDrivers.SetApartmentState(ApartmentState.STA);
                _threadLoadAllDrivers.Start();
            }
        }

        /// <summary>
        /// 全ドライバロード中なら中止する
        /// </summary>
        private void AbortLoadAllDrivers()
        {
            if (_threadLoadAllDrivers != null)
            {
                try
                {
                    // Abort raises an abort in the loader thread. Any exception thrown by Abort is
                    // swallowed, and the field is cleared either way.
                    _threadLoadAllDrivers.Abort();
                }
                catch { /* Threadを殺される問題回避 */ }
                _threadLoadAllDrivers = null;
            }
        }

        /// <summary>
        /// 実装
        /// </summary>
        private void DoWork()
        {
            IJalsaLiaAccessDriver driver;
            ExternalDriverProxy proxyAccessDriver;

            // Iterates over a snapshot of the names, because each GetDriver call may rebuild or
            // remove entries.
            foreach (string appid in GetDriverNames())
            {
                driver = GetDriver(appid);
                if (driver != null)
                {
                    proxyAccessDriver = driver as ExternalDriverProxy;
                    if (proxyAccessDriver != null)
                    {
                        try
                        {
                            // The returned service is ignored; the call is made so that the driver
                            // gets physically loaded. Exceptions are swallowed so that one failing
                            // driver does not stop the rest.
                            proxyAccessDriver.GetService("ServiceManager.InitializeUI");
                        }
                        catch { /*Threadを殺される問題回避*/ }
                    }
                }
            }

            // Reached only when the loop finishes. An aborted pass leaves the flag false, so a
            // later AsyncLoadAllDrivers call starts over.
            _doneLoadAllDrivers = true;
            // Clears the thread's own reference so that a later abort does not target a finished
            // thread.
            _threadLoadAllDrivers = null;
        }

        #endregion
    }
}
