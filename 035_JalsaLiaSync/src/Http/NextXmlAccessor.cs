/*
 * Sends XML to the sync base URL plus a caller-supplied path with POST or GET, using a
 * RestTemplate that signs each request with the owner name and password. Each method rejects a
 * null response or an HTTP status outside its accepted set. It rethrows any failure wrapped in an
 * exception whose message names the operation and the full URL.
 */
using System;
using System.Net;
using System.Xml;
using Spring.Http;
using Spring.Http.Client;
using Spring.Http.Client.Interceptor;
using Spring.Rest.Client;

namespace JalsaLia.Sync.Http
{
    public class NextXmlAccessor : INextXmlAccessor
    {
        private readonly RestTemplate _template;
        private readonly string _syncUri = string.Empty;
        private readonly string _ownerName = string.Empty;
        private readonly string _password = string.Empty;
        #region constructors
        public NextXmlAccessor(string syncUri, string ownerName, string password)
        {
            this._syncUri = syncUri;
            this._template = new RestTemplate();
            this._template.RequestInterceptors.Add(new BasicSigningRequestInterceptor(ownerName, password));
        }
        #endregion

        /// <summary>
        /// Post accepts 100, 200, 201 and 202. Any other status throws and is wrapped by the catch
        /// below.
        /// </summary>
        public XmlDocument Post(String subUri, XmlDocument request)
        {
            String where = "";
            HttpResponseMessage<XmlDocument> resEntity = null;
            try
            {
                var url = _syncUri + subUri;
                where = "メッセージの送信\n" + url;
                resEntity = _template.PostForMessage<XmlDocument>(url, request);
                if (resEntity == null)
                {
                    throw new Exception("NextXmlClient:POST/戻り値Null");
                }
                switch (resEntity.StatusCode)
                {
                    case System.Net.HttpStatusCode.Continue:
                    case System.Net.HttpStatusCode.OK:
                    case System.Net.HttpStatusCode.Created:
                    case System.Net.HttpStatusCode.Accepted:
                        break;
                    default:
                        throw new Exception("NextXmlAccessor/httpエラー：" + resEntity.StatusCode.ToString());
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as InnerException. The message carries only the
                // step and the URL.
                throw new Exception(where, ex);
            }
            if (resEntity == null)
            {
                return null;
            }
            else
            {
                return resEntity.Body;
            }
        }

        /// <summary>
        /// Accepts 100, 200 and 201. Unlike Post, a 202 reply is treated as an error.
        /// </summary>
        public XmlDocument Get(String subUri, XmlDocument request)
        {
            String where = "";
            HttpResponseMessage<XmlDocument> resEntity = null;
            try
            {
                var url = _syncUri + subUri;
                where = "メッセージの受信\n" + url;
                // Only the URL is used to build this GET request.
                resEntity = _template.GetForMessage<XmlDocument>(url);
                if (resEntity == null)
                {
                    throw new Exception("NextXmlClient:GET/戻り値Null");
                }
                switch (resEntity.StatusCode)
                {
                    case System.Net.HttpStatusCode.Continue:
                    case System.Net.HttpStatusCode.OK:
                    case System.Net.HttpStatusCode.Created:
                        break;
                    default:
                        throw new Exception("NextXmlAccessor/httpエラー:" + resEntity.StatusCode.ToString());
                }
            }
            catch (Exception ex)
            {
                throw new Exception(where, ex);
            }
            return resEntity.Body;
        }

    }
}
