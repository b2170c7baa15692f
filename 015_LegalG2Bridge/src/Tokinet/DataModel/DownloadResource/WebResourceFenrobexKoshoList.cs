/*
 * Downloads one web resource to a file and rejects it unless its text contains cd1data. The HTTP
 * response is opened lazily on the first use of Published or DownloadResource. The same response
 * then serves both until Dispose closes it.
 */
using System;
using System.IO;
using System.Net;
using JalsaLia.Util.IO;


namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    class WebResourceFenrobexKoshoList : IWebResource, IDisposable
    {
        private ResourceInfo _info = null;
        private WebResponse _response = null;

        public WebResourceFenrobexKoshoList(ResourceInfo info)
        {
            _info = info;
        }

        /// <summary>
        /// The response is created once and cached, so reading Published before DownloadResource
        /// does not issue a second request.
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
        /// Reads the whole file as UTF-8. Any read error counts as a failed check instead of
        /// propagating.
        /// </summary>
        private bool CheckKoshoListFile(string file)
        {
            try
            {
                using (var sr = new StreamReader(file, System.Text.Encoding.UTF8))
                {
                    var str = sr.ReadToEnd();
                    if (str.IndexOf("cd1data") >= 0)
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
                // This is the Last-Modified value of the HTTP response, and reading it opens the
                // request if nothing has opened it yet.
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

            // The check runs only after both streams are closed, so it reads the complete file.
            if (!CheckKoshoListFile(file))
            {
                throw new Exception("構造が正しく無いため、ダウンロードを中止します");
            }
        }

        /// <summary>
        /// Closes the response only if one was ever opened; an instance that was never used made no
        /// request.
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
