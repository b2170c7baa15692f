/*
 * Declares the two HTTP-side contracts for the sync API: a service-bound web client whose
 * operations each return the server's XML reply, and a lower-level accessor that posts or gets an
 * XML document against a sub-URI.
 */
using System.Xml;

using JalsaLia.Util;


using Spring.Rest.Client;

namespace JalsaLia.Sync.Http
{
    /// <summary>
    /// HTTPプロトコルから、LAWNEXT同期APIへアクセスするクライアント
    /// </summary>
    public interface INextSyncApiWebClient
    {
        string Service { get; }

        XmlDocument Submit(XmlDocument request);
        XmlDocument Updated();
        XmlDocument CleanUp();
        XmlDocument CleanUp(string lt_yyyymmdd);
        /// <summary>
        /// The reply comes back as the return value, and a separate integer status is passed back
        /// through the out parameter.
        /// </summary>
        XmlDocument RetrieveAccept(XmlDocument request, out int status);
        XmlDocument CleanUpAccept();
        XmlDocument AuthenticateOwner();
    }

    /// <summary>
    /// HTTPプロトコルから、LAWNEXT同期APIへXMLデータを受け渡し、
    /// 受け渡しに使用するシンプルなインターフェースを定義する
    /// </summary>
    public interface INextXmlAccessor
    {
        XmlDocument Post(string subUri, XmlDocument request);
        XmlDocument Get(string subUri, XmlDocument request);
    }
}
