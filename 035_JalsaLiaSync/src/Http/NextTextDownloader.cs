/*
 * Downloads a file for one service by POSTing an XML request to "download/<service>" and writing
 * the response bytes to a local path. Requests are signed through the same interceptor used by the
 * other sync clients. Errors are wrapped in an exception whose message names the step that failed.
 */
using System;
using System.IO;
using System.Xml;
using Spring.Http;
using Spring.Http.Client.Interceptor;
using Spring.Rest.Client;

namespace JalsaLia.Sync.Http
{
    public class NextTextDownloader : INextDownloadClient
    {
        #region members
        private readonly RestTemplate _template;
        private readonly string _syncUri = string.Empty;
        private readonly string _ownerName = string.Empty;
        private readonly string _password = string.Empty;
        #endregion

        #region constructors
        public NextTextDownloader(string syncUri, WebClientUtility.ServiceName entityType, string ownerName, string password)
        {
            this._syncUri = syncUri;
            // ServiceName.Any is not special here and becomes part of the URL.
            this.Service = entityType.ToString();

            this._template = new RestTemplate();
            this._template.RequestInterceptors.Add(new BasicSigningRequestInterceptor(ownerName, password));
        }
        #endregion

        #region INextDownloadClient メンバ

        public string Service { get; private set; }

        /// <summary>
        /// Returns true on success. Every failure surfaces as an exception instead of a false
        /// result.
        /// </summary>
        public bool Download(XmlDocument request, string fileName)
        {
            String subUri = "download/" + this.Service;
            return saveFile(subUri, request, fileName);
        }
        #endregion
        #region private method
        private bool saveFile(string subUri, XmlDocument request, string fileName)
        {
            // Updated before each step, so the wrapping exception's message says whether the
            // download or the file save failed.
            string where = "";
            HttpResponseMessage<byte[]> resEntity = null;
            try
            {
                var url = _syncUri + subUri;
                where = "ファイルのダウンロード\n" + url;
                resEntity = _template.PostForMessage<byte[]>(url, request);
                // The HTTP status code is not checked here. Any response that arrives is written
                // out.
                if (resEntity == null)
                {
                    throw new Exception("NextTextDownloader/戻り値Null");
                }

                where = "ファイルの保存\n" + fileName;
                // FileMode.Create replaces an existing file at fileName.
                using (System.IO.FileStream tmpFile = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
                {
                    var responseBytes = resEntity.Body;
                    tmpFile.Write(responseBytes, 0, responseBytes.Length);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(where, ex);
            }
            return true;
        }
        #endregion
    }
}
