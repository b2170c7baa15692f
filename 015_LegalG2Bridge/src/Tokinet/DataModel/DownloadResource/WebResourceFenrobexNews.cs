/*
 * Downloads a news resource to a file and rejects it unless it is an XML document with an rss
 * root. The HTTP response is opened lazily on first use and shared by Published and
 * DownloadResource until Dispose closes it.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Net;
using JalsaLia.Util.IO;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    class WebResourceFenrobexNews : IWebResource, IDisposable
    {
        private ResourceInfo _info = null;
        private WebResponse _response = null;

        public WebResourceFenrobexNews(ResourceInfo info)
        {
            _info = info;
        }

        /// <summary>
        /// The response is cached, so Published and DownloadResource read the same response from a
        /// single request.
        /// </summary>
        private WebResponse Response
        {
            get
            {
                if (_response == null)
                {
                    var request = _info.CreateWebRequest();
                    _response = request.GetResponse();
                }
                return _response;
            }
        }

        /// <summary>
        /// Accepts the file only when it parses as XML and its root element is named rss with no
        /// namespace. Parse errors, a missing root or any other root name give false.
        /// </summary>
        private bool CheckFenrobexNewsFile(string file)
        {
            try
            {
                using (var sr = new StreamReader(file))
                {
                    var doc = XDocument.Load(sr);
                    if (doc.Root == null)
                    {
                        return false;
                    }
                    if (doc.Root.Name == "rss")
                    {
                        return true;
                    }

                }
            }
            catch { }
            return false;
        }

        public DateTime? Published
        {
            get
            {
                HttpWebResponse hwr = this.Response as HttpWebResponse;
                return hwr.LastModified;
            }
        }

        public void DownloadResource(string file)
        {
            using (var inputStream = this.Response.GetResponseStream())
            using (var outputStream = IOUtils.GetOutputStream(file))
            {
                IOUtils.CopyStream(inputStream, outputStream);
            }
            // Validation runs after the streams are closed, so the parser sees the whole
            // downloaded file.
            if (!CheckFenrobexNewsFile(file))
            {
                throw new Exception("構造が正しく無いため、ダウンロードを中止します");
            }
        }

        /// <summary>
        /// Closes the response only if Published or DownloadResource ever opened one.
        /// </summary>
        public void Dispose()
        {
            if (_response != null)
            {
                _response.Close();
            }
        }
    }
}
