/*
 * Base class for access services. A derived class supplies its name through GetServiceName, and
 * ServiceName exposes it. Deriving from MarshalByRefObject lets an instance be used through a
 * proxy from another application domain.
 */
using System;
using JalsaLia.ExternalAccess;
using JalsaLia.ExternalAccess.Util;

namespace JalsaLia.ExternalAccess.Service
{
    /// <summary>
    /// アクセスドライバーのサービス基底クラス
    /// </summary>
    public abstract class AbstractAccessService : MarshalByRefObject, IJalsaLiaService
    {
        #region IJalsaLiaService メンバ

        /// <summary>
        /// 子クラスにサービス名を実装させる
        /// </summary>
        /// <returns>サービス名</returns>
        protected abstract string GetServiceName();

        /// <summary>
        /// サービス名称を取得する
        /// </summary>
        public string ServiceName
        {
            get
            {
                // Each read calls GetServiceName again, so nothing is cached here.
                return GetServiceName();
            }
        }

        #endregion

    }
}
