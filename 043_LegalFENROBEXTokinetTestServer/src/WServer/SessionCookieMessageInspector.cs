/*
 * Keeps a per-client session id in an HTTP cookie named ssid. On each HTTP request,
 * AfterReceiveRequest looks for that cookie. When it is absent, the inspector creates an id from a
 * new GUID, writes it into the request's Cookie header so later code handling this request can see
 * it, and sets it in the reply's Set-Cookie header so the client sends it back. Service code reads
 * the id through GetCurrentSessionIdValue, which parses the Cookie header of the HTTP request
 * property in the current operation context.
 */
using System;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Net;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    // 最初のクライアントアクセス時にセッションIDを発行し、クッキーを作成して返します。
    // ２度目以降のクライアントはクッキーを渡されるため、クッキーの情報を取り出してUserAgent+Cookieで「一意」となる
    // 識別文字列を作成することでセッション毎の処理の識別を行います。
    // トケキンWServerの場合、本当だったらSOAP-Headerの認証情報部分を確認し、
    // POSTされたユーザIDをもとにセッションを作るのが正しいかもしれない。
    // こっちでSOAPHeaderを解釈・・・と言うのは出来ない訳ではないが。

    /// <summary>
    /// サーバクライアント間でのセッションを管理するためのクッキーを処理するメッセージインスペクター
    /// </summary>
    public class SessionCookieMessageInspector : IDispatchMessageInspector
    {
        // アプリケーション内で固定とするクッキー
        private static Uri _keyUri = new Uri("http://temp.tmp");
        // サーバーとクライアント間の通信で使用するクッキー名
        private static string COOKIE_NAME = "ssid";


        /// <summary>
        /// 現在のオペレーションコンテキストの要求からセッションIDを取得します。
        /// </summary>
        /// <returns>クッキーのセッションID。取得できない場合はnull</returns>
        public static string GetCurrentSessionIdValue()
        {
            object property;
            // Needs OperationContext.Current, so it has to be called while a service request is
            // being handled.
            if (OperationContext.Current.IncomingMessageProperties.TryGetValue(HttpRequestMessageProperty.Name, out property))
            {
                // The as-cast yields null for a property of any other type, and
                // GetSessionCookieValue treats null as having no cookie.
                return GetSessionCookieValue(property as HttpRequestMessageProperty);
            }

            // Without an HTTP request property there is no session id.
            return null;
        }

        /// <summary>
        /// Returns the ssid value from the Cookie header, or null when the property, the header or
        /// the ssid cookie is missing.
        /// </summary>
        private static string GetSessionCookieValue(HttpRequestMessageProperty httpRequestMessage)
        {
            string ssidValue = null;
            if (httpRequestMessage != null)
            {
                String cookie = httpRequestMessage.Headers[HttpRequestHeader.Cookie];
                if (!string.IsNullOrEmpty(cookie))
                {
                    // CookieContainer parses a raw header only against a URI. The same fixed URI
                    // is used for setting and getting, so the parsed cookies always match it; for
                    // example, a header of "ssid=abc" yields "abc".
                    CookieContainer cookieContainer = new CookieContainer();
                    cookieContainer.SetCookies(_keyUri, cookie);
                    CookieCollection cookies = cookieContainer.GetCookies(_keyUri);
                    // Looked up by name; the result is null when no ssid cookie was sent.
                    Cookie ssidCookie = cookies[COOKIE_NAME];
                    if (ssidCookie != null)
                    {
                        ssidValue = ssidCookie.Value;
                    }
                }
            }
            return ssidValue;
        }

        #region IDispatchMessageInspector メンバ

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            object property;
            // Only requests that carry the HTTP request property are considered; all others pass
            // through unchanged.
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out property))
            {
                HttpRequestMessageProperty httpRequestMessage
                    = property as HttpRequestMessageProperty;
                String ssid = GetSessionCookieValue(httpRequestMessage);

                // クッキーにアプリケーションが使用できるセッションIDが
                // 存在しない場合、指定されたクッキーにGUIDを持ったセッションIDを作成して設定する
                if (string.IsNullOrEmpty(ssid))
                {
                    // The "N" format gives 32 hex digits with no hyphens.
                    string guid = Guid.NewGuid().ToString("N");
                    var cookie = new Cookie(COOKIE_NAME, guid);
                    CookieContainer cookieContainer = new CookieContainer();
                    cookieContainer.Add(_keyUri, cookie);
                    // Produces a header of the form "ssid=" followed by the GUID, used both for
                    // the incoming Cookie header and for the reply's Set-Cookie header.
                    string cookieHeader = cookieContainer.GetCookieHeader(_keyUri);
                    // Rewriting the incoming header lets GetCurrentSessionIdValue return the new
                    // id during this first request, before the client has ever sent the cookie;
                    // any other cookies in that header are replaced.
                    httpRequestMessage.Headers[HttpRequestHeader.Cookie] = cookieHeader;

                    HttpResponseMessageProperty httpResponseMessage = null;
                    object outgoingObject;
                    // Reuses an HTTP response property that is already among the outgoing
                    // properties, keeping whatever headers it holds; otherwise a new one is
                    // created and registered under its standard name.
                    if(OperationContext.Current.OutgoingMessageProperties.TryGetValue(HttpResponseMessageProperty.Name, out outgoingObject))
                    {
                        httpResponseMessage = (HttpResponseMessageProperty)outgoingObject;
                    }
                    else
                    {
                        httpResponseMessage = new HttpResponseMessageProperty();
                        OperationContext.Current.OutgoingMessageProperties[HttpResponseMessageProperty.Name] = httpResponseMessage;
                    }
                    // The client keeps this cookie and returns it on later requests, which then
                    // find an ssid and skip this block, so the id stays the same.
                    httpResponseMessage.Headers[HttpResponseHeader.SetCookie] = cookieHeader;
                }
            }

            // 今回のInspectorでは、特にアプリケーション固有の情報は作成して渡さない
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        #endregion
    }
}
