/*
 * Builds a case-insensitive registry of two named access services at construction and returns them
 * by name from GetService. One special request name instead shows and closes an initial window,
 * then returns null. Dispose and the finalizer both only set the disposed flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using JalsaLia.ExternalAccess.Service;
using JalsaLia.QUABEVIK.Box;
using JalsaLia.QUABEVIK.ToukiJoho;
using JalsaLia.Util.Logging;

namespace JalsaLia.QUABEVIK.Driver
{
    public class ServiceMgr : IJalsaLiaServiceManager, IDisposable
    {
        private static ILog Log = Logger.GetLog(typeof(ServiceMgr));
        protected bool disposed = false;
        /// <summary>
        /// Keys use the current culture and ignore case, so "box" finds the BOX entry.
        /// </summary>
        private Dictionary<string, IJalsaLiaService> _services = new Dictionary<string, IJalsaLiaService>(StringComparer.CurrentCultureIgnoreCase);

        // 初期画面をViewに対して表示させる
        private void InitView()
        {
            try
            {
                var w = new InitializeWindow ();
                w.WindowState = WindowState.Minimized;
                w.Show();
        
                // The window is shown minimized and closed at once; any exception is swallowed, so
                // a failure here is silent.
                w.Close();//minimizeで最小化した状態でshow、その直後にclose
            }
            catch (Exception ex)
            {
            }
        }

        public ServiceMgr()
        {
            Log.Write(LogSeverity.Info, "権用ServiceMgrをStart");

            _services.Add("BOX", new QuabevikBoxAccessService("BOX"));
            _services.Add("TOUKIJOHO", new ToukiJohoAccessService("TOUKIJOHO"));
        }


        ~ServiceMgr()
        {
            Dispose(false);
        }


        /// <summary>
        /// Returns null for the InitializeUI request and for unknown names; a null name throws at
        /// Equals.
        /// </summary>
        public IJalsaLiaService GetService(string service)
        {

            //　INITIALIZEUI のとき
            if (service.Equals("ServiceManager.InitializeUI", StringComparison.OrdinalIgnoreCase))
            {
                Log.Write(LogSeverity.Info, "ServiceManager.InitializeUI");
                InitView();
            }
            //　通常時
            else
            {
                if (_services.ContainsKey(service))
                {
                     return _services[service];
                }
            }

            return null;
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running Dispose again.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {//disposeが二回行われてしまう可能性をnull参照前に食い止める。
                // Once set, later calls do nothing.
                this.disposed = true;
            }
        }


    }
}
