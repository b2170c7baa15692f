/*
 * Registers the external-access services by name at construction and hands them out on lookup. The
 * "jiken" and "document" entries are created once, and the same instances are returned for every
 * request. A requested name is checked for blankness, compared against a special UI-initialization
 * name, canonicalized with StringUtility.Cannonicate and then matched without regard to case;
 * unknown names give null. Disposal only marks the manager as disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using JalsaLia.ExternalAccess.Service;
using JalsaLia.Util.Logging;
using JalsaLia.Util;

using JalsaLia.JALBEVIK.Jiken;
using JalsaLia.JALBEVIK.Document;

namespace JalsaLia.JALBEVIK.Driver
{
    /// <summary>
    /// サービスマネージャ。使用する外部アクセスサービスはこのクラスで定義する
    /// </summary>
    public class ServiceMgr : IJalsaLiaServiceManager, IDisposable
    {
        #region 静的変数

        private static ILog _log = Logger.GetLog(typeof(ServiceMgr));

        #endregion ////////////

        #region 変数

        private bool _disposed;

        #endregion ////////////
        #region プロパティ・コンストラクタ

        /// <summary>
        /// CurrentCultureIgnoreCase makes "Document" and "document" the same key. Add throws on a
        /// duplicate name, so each name can be registered only once.
        /// </summary>
        private Dictionary<string, IJalsaLiaService> _services = new Dictionary<string, IJalsaLiaService>(StringComparer.CurrentCultureIgnoreCase);

        public ServiceMgr()
        {
            //■デバッグ
            _log.Write(LogSeverity.Info, "裁判事務AD ServiceMgr 生成");
            #region _services.Add()

            //--事件--
            _services.Add("jiken", new JikenAccessService("jiken"));

            #endregion ////////////
            _services.Add("document", new DocumentAccessService());

        }

        #endregion ////////////

        #region メソッド
        #region デバック用メソッド
        /// <summary>
        /// Shows the initialization window minimized and closes it at once. Any exception is
        /// swallowed, so the lookup that triggered it still returns normally.
        /// </summary>
        private void InitView()
        {
            try
            {
                InitializeWindow initWindow = new InitializeWindow();
                initWindow.WindowState = WindowState.Minimized;
                initWindow.Show();
                initWindow.Close();
            }
            catch { }
        }
        #endregion ////////////
        /// <summary>
        /// サービスを取得します。事件情報。外部アクセスサービスはこのクラスで定義する
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public IJalsaLiaService GetService(string serviceName)
        {
            //■デバッグ
            _log.Write(LogSeverity.Info, serviceName );
            
            if (StringUtility.IsBlank(serviceName))
            {
                return null;
            }

            // 初期化デバッグ用
            if (serviceName.Equals("ServiceManager.InitializeUI", StringComparison.OrdinalIgnoreCase))
            {
                // This name is handled here and never reaches the dictionary, so it always yields
                // null.
                InitView();
                return null;
            }

            string cannonicalized = StringUtility.Cannonicate(serviceName);

            // Lookup uses the canonicalized name, so registered keys match only if they are
            // already in canonical form.
            if (_services.ContainsKey(cannonicalized))
            {
                return _services[cannonicalized];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// リソースの破棄
        /// </summary>
        public void Dispose()
        {
            //■デバッグ
            _log.Write(LogSeverity.Info, "裁判事務AD ServiceMgr:Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag, so repeated Dispose calls change nothing further. The registered
        /// services are left as they are.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }

        #endregion ////////////
    }
}
