/*
 * Downloads a site resource and accepts it only if its first line is a non-empty run of digits and
 * commas. The HTTP response is opened lazily and shared by Published and DownloadResource until
 * Dispose closes it.
 */
using System;
using System.IO;
using System.Net;
using JalsaLia.Util.IO;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    class WebResourceSite : IWebResource, IDisposable
    {
        private ResourceInfo _info = null;
        private WebResponse _response = null;

        public WebResourceSite(ResourceInfo info)
        {
            _info = info;
        }

        /// <summary>
        /// The response is cached, so the two public members share one request.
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
        /// Only the first line is inspected: 12,345,6 passes, while an empty first line, 12 345 or
        /// -1 fails. Lines after the first are ignored, and read errors count as failure.
        /// </summary>
        private bool CheckSiteFile(string file)
        {
            try
            {
                using (var sr = new StreamReader(file))
                {
                    var tmp = sr.ReadLine();

                    if (string.IsNullOrEmpty(tmp))
                    {
                        return false;
                    }
                    else
                    {
                        for (var i = 0; i < tmp.Length; i++)
                        {
                            if ("0123456789,".IndexOf(tmp.Substring(i, 1)) == -1)
                            {
                                return false;
                            }
                        }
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
                // This is the Last-Modified value of the HTTP response, and reading it opens the
                // request if DownloadResource has not done so yet.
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
            // The check reads the file only after both streams are closed, so the first line is
            // fully written.
            if (!CheckSiteFile(file))
            {
                throw new Exception("構造が正しく無いため、ダウンロードを中止します");
            }
        }

        /// <summary>
        /// Closes the response only if one was opened.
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
