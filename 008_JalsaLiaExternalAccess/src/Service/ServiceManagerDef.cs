/*
 * Shares command names and service-class naming between the service driver and ExternalService.
 * GetServerServiceName adds the ExternalService prefix and a dot to a service name, and
 * GetClientServiceName strips that prefix off again.
 */
using System;
using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.ExternalAccess.Service
{
    /// <summary>
    /// ServiceドライバコマンドとExternalServiceで共有するコマンド定義
    /// </summary>
    public static class ServiceManagerDef
    {

        /// <summary>画面初期化コマンド</summary>
        public const string InitializeUI = "ServiceManager.InitializeUI";

        /// <summary>サービスクラスのClass名接頭語</summary>
        private const string NextExternalService_Prefix = "ExternalService";

        /// <summary>サーバーサービスクラス名を取得します。</summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public static string GetServerServiceName(string service)
        {
            return NextExternalService_Prefix + "." + service;
        }

        /// <summary>画面初期化要求に対応するクライサービスクラス名を取得します。</summary>
        /// <param name="service"></param>
        /// <returns></returns>
        public static string GetClientServiceName(string service)
        {
            // Strips the prefix only when the name is longer than it and starts with it, ignoring
            // case. The single character after the prefix, which is the dot GetServerServiceName
            // inserts, is skipped as well. For example, "externalservice.Anchor" gives "Anchor",
            // while "Anchor" is returned unchanged. A null name throws.
            if (service.Length > NextExternalService_Prefix.Length
                && NextExternalService_Prefix.Equals(service.Substring(0, NextExternalService_Prefix.Length), System.StringComparison.OrdinalIgnoreCase))
            {
                return service.Substring(NextExternalService_Prefix.Length + 1);
            }
            return service;
        }
    }
}
