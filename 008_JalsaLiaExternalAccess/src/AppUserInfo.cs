/*
 * Carries application and user identity between applications through remote object calls. Because
 * it derives from MarshalByRefObject, callers in another application domain work through a proxy
 * to this one instance.
 */
using System;
using JalsaLia.ExternalAccess.Driver;

using JalsaLia.ExternalAccess.Driver.Provider;

namespace JalsaLia.ExternalAccess
{
    /// <summary>JalsaLiaアプリケーション利用者情報を表すクラス
    /// </summary>
    /// <remarks>アプリケーション間のリモートオブジェクト呼出で情報受け渡しを行う方式を前提とする</remarks>
    public class AppUserInfo
        : MarshalByRefObject
        , IJalsaLiaAppUserInfo
    {
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoting lease no expiry, so the proxy is not dropped after
            // a lifetime timeout.
            return null;
        }

        /// <summary>アプリケーション情報</summary>
        public string AppId
        {
            get;
            set;
        }

        /// <summary>アプリケーション表示名</summary>
        public string AppTitle
        {
            get;
            set;
        }

        /// <summary>利用者情報</summary>
        public string UserId
        {
            get;
            set;
        }

        /// <summary>利用者表示名</summary>
        public string UserName
        {
            get;
            set;
        }
    }
}
