/*
 * Sends the sync API's XML requests for one service and checks the status codes carried in the
 * reply bodies. Every call goes through AccessCommon, which POSTs to the base URL plus a verb path
 * using a RestTemplate. That template signs each request with the owner name and password and
 * converts bodies to and from XmlDocument. Submit, CleanUp, CleanUpAccept and RetrieveAccept then
 * read a status element from the reply. Some statuses throw, some are only logged, and some
 * replies are written to temp files through WebClientUtility.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using JalsaLia.Util.Logging;
using Spring.Http;
using Spring.Http.Client.Interceptor;
using Spring.Http.Converters;
using Spring.Http.Converters.Xml;
using Spring.Rest.Client;

namespace JalsaLia.Sync.Http
{
    public class NextSyncApiWebClient : INextSyncApiWebClient
    {
        #region members
        private static ILog Log = Logger.GetLog(typeof(NextSyncApiWebClient));

        private readonly RestTemplate template;
        private readonly string UrlSyncAPI = string.Empty;
        private readonly string OwnerName;
        private readonly string Password;
        #endregion

        public NextSyncApiWebClient(string urlSyncAPI, WebClientUtility.ServiceName entityType, string ownerName, string password)
        {
            this.UrlSyncAPI = urlSyncAPI;
            // ServiceName.Any gives an empty service, so the URLs end at the verb.
            this.Service = ((entityType != WebClientUtility.ServiceName.Any) ? entityType.ToString() : string.Empty);
            this.OwnerName = ownerName;
            this.Password = password;

            template = new RestTemplate();
            // The interceptor is added once here and applies to every request this template sends.
            template.RequestInterceptors.Add(new BasicSigningRequestInterceptor(ownerName, password));
            IHttpMessageConverter messageConverter = new XmlDocumentHttpMessageConverter();
            // Adds application/xml to the converter's media types so XML bodies are read and
            // written through it.
            messageConverter.SupportedMediaTypes.Add(new MediaType("application", "xml"));
            template.MessageConverters.Add(messageConverter);
        }

        #region INextSyncWebClient メンバ
        public string Service { get; private set; }

        public XmlDocument Submit(XmlDocument request)
        {
            string mDasyncStr = "submit/" + this.Service;
            XmlDocument resXml = AccessCommon(mDasyncStr, request);
            #region 処理中、受付失敗の場合の例外処理
            // Expects /sync/accept/status in the reply. If the node is missing, InnerText is read
            // on null and a NullReferenceException is thrown.
            var status = resXml.SelectSingleNode("/sync/accept/status").InnerText;
            switch (status)
            {
                // Status 100 returns normally. The reply is saved as
                // "<service>-Submit(<accept-id>).xml", and any failure while saving is ignored.
                case "100":
                    try
                    {
                        StringBuilder message = new StringBuilder();
                        message.Append(Service);
                        message.Append("-Submit(");
                        message.Append(resXml.SelectSingleNode("/sync/accept/accept-id").InnerText);
                        message.Append(").xml");
                        WebClientUtility.SaveTransferDataToTempFile(resXml, message.ToString());
                    }
                    catch { }
                    break;
                // Status 110 is logged and thrown, which aborts the caller's batch loop. Any other
                // status is returned unchanged.
                case "110":
                    {
                        var error = new Exception("110:受付失敗:" + mDasyncStr + Environment.NewLine + resXml.SelectSingleNode("/sync/accept/message").InnerText);
                        Log.Write(error);
                        throw error;
                    }
                default:
                    break;
            }
            #endregion
            return resXml;
        }

        /// <summary>
        /// Every download is saved to a temp file whose name includes a timestamp down to
        /// hundredths of a second. A save failure does not affect the returned document.
        /// </summary>
        public XmlDocument Updated()
        {
            string mDasyncStr = "updated/" + this.Service;
            XmlDocument mDaRs = AccessCommon(mDasyncStr, null);
            try
            {
                StringBuilder message = new StringBuilder();
                message.Append(Service);
                message.Append("-Updated(");
                message.Append(DateTime.Now.ToString("yyyyMMddHHmmss.ff"));
                message.Append(").xml");
                WebClientUtility.SaveTransferDataToTempFile(mDaRs, message.ToString());
            }
            catch
            {

            }
            return mDaRs;
        }

        public XmlDocument CleanUp()
        {
            return CleanUp(null);
        }

        public XmlDocument CleanUp(string lt_yyyymmdd)
        {
            // A non-empty lt_yyyymmdd is appended as the ltend query parameter. Null or empty
            // sends the bare cleanup path.
            string mDasyncStr = "cleanup/" + this.Service + (string.IsNullOrEmpty(lt_yyyymmdd) ? string.Empty : ("?ltend=" + lt_yyyymmdd));
            XmlDocument mDaRs = AccessCommon(mDasyncStr, null);
            #region 成功、失敗の場合の分岐
            var status = mDaRs.SelectSingleNode("/sync/cleanup/status").InnerText;
            switch (status)
            {
                case "200":
                    break;
                case "300":
                    {
                        var error = new Exception("300:失敗:" + mDasyncStr + Environment.NewLine + mDaRs.SelectSingleNode("/sync/cleanup/message").InnerText);
                        Log.Write(error);
                        throw error;
                    }
                default:
                    break;
            }
            #endregion
            return mDaRs;
        }

        /// <summary>
        /// status reports the outcome across all accept items. It ends as 100 if any item is
        /// processing, otherwise the last item with status 110 or 300, and otherwise 0. Example:
        /// items 110, 300 give 300; items 110, 100, 300 stop at the second item and give 100.
        /// Errors are logged, not thrown.
        /// </summary>
        public XmlDocument RetrieveAccept(XmlDocument request, out int status)
        {
            status = -1;

            string mDasyncStr = "retrieve/accept";
            XmlDocument mDaRs = AccessCommon(mDasyncStr, request);
            #region 成功、失敗の場合の分岐
            var items = mDaRs.SelectNodes("/sync/acceptlist/accept");
            foreach (XmlNode item in items)
            {
                Exception error = null;
                var st = item.SelectSingleNode("status").InnerText;
                switch (st)
                {
                    // A later item with an unrecognized status leaves status as set by an earlier
                    // item.
                    case "100":
                        {
                            status = 100;
                            error = new Exception("100:処理中:" + mDasyncStr + Environment.NewLine + item.SelectSingleNode("message").InnerText);
                            break;
                        }
                    case "110":
                        {
                            status = 110;
                            error = new Exception("110:受付失敗:" + mDasyncStr + Environment.NewLine + item.SelectSingleNode("message").InnerText);
                            break;
                        }
                    case "300":
                        {
                            status = 300;
                            error = new Exception("300:処理中止:" + mDasyncStr + Environment.NewLine + item.SelectSingleNode("message").InnerText);
                            break;
                        }
                    default:
                        break;
                }
                if (error != null)
                {
                    Log.Write(error);
                    if (status == 100)
                    {
                        break; // 処理中のものが見つかった場合はもう検索はしない
                    }
                }
            }
            // Still -1 here means no item had status 100, 110 or 300, including an empty accept
            // list.
            if (status == -1)
            {
                status = 0; // SYNC_SUCCESS
            }
            #endregion
            return mDaRs;
        }

        public XmlDocument CleanUpAccept()
        {
            // The service is passed as a query parameter, unlike Submit and Updated, where it is
            // part of the path.
            string mDasyncStr = "cleanup/accept?service=" + this.Service;
            XmlDocument mDaRs = AccessCommon(mDasyncStr, null);
            #region 成功、失敗の場合の分岐
            var status = mDaRs.SelectSingleNode("/sync/cleanup/status").InnerText;
            switch (status)
            {
                case "200":
                    break;
                case "300":
                    {
                        var error = new Exception("300:失敗:" + mDasyncStr + Environment.NewLine + mDaRs.SelectSingleNode("/sync/cleanup/message").InnerText);
                        Log.Write(error);
                        throw error;
                    }
                default:
                    break;
            }
            #endregion
            return mDaRs;
        }

        /// <summary>
        /// Returns the raw reply without checking any status element.
        /// </summary>
        public XmlDocument AuthenticateOwner()
        {
            string mDasyncStr = "retrieve/owner";
            XmlDocument mDaRs = AccessCommon(mDasyncStr, null);
            return mDaRs;
        }


        #endregion

        #region private common
        private XmlDocument AccessCommon(string subUrl, XmlDocument request)
        {
            HttpResponseMessage<XmlDocument> responseEntity = null;
            try
            {
                // request may be null, in which case a POST is sent without an XML body.
                responseEntity = template.PostForMessage<XmlDocument>(UrlSyncAPI + subUrl, request);
                if (responseEntity == null)
                {
                    throw new Exception("NextSyncApiWebClient/戻り値Null");
                }
                // Only 200 is accepted here. Any other code, including other 2xx codes, throws
                // after the outer catch has logged it.
                if (responseEntity.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    throw new Exception("NextSyncApiWebClient/httpエラー：" + ((int)responseEntity.StatusCode).ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                throw ex;
            }
            return responseEntity.Body;
        }
        #endregion
    }
}
