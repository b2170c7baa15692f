/*
 * Handles the form resource with two separate downloads. The constructor fetches the
 * ShiseishoBunrui classification XML into a temp file, which Published, LoadBunrui and SaveBunrui
 * then read. DownloadResource fetches the Yoshiki archive straight to the target file and rejects
 * it unless it is a zip. Both requests are built from DownloadResourceURL values through the
 * static ResourceInfo.CreateWebRequest.
 */
using System;
using System.IO;
using System.Xml;
using JalsaLia.Util;
using JalsaLia.Util.IO;
using JalsaLia.Util.Zip;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    class WebResourceYoshiki : IWebResource, IDisposable
    {
        private ResourceInfo _info = null;
        private string _tempFile = null;

        public WebResourceYoshiki(ResourceInfo info)
        {
            _info = info;
            Init();
        }

        public bool? ExistUserID { get; set; }

        private void Init()
        {
            // If the request or copy fails, the temp file is deleted and the error is swallowed.
            // Later LoadBunrui calls then fail to find the file, and Published reports its own
            // abort message.
            _tempFile = GetTempFile();
            try
            {
                var request = ResourceInfo.CreateWebRequest(DownloadResourceURL.ShiseishoBunrui);

                using (var response = request.GetResponse())
                using (var serverSteam = response.GetResponseStream())
                using (var tempStream = IOUtils.GetOutputStream(_tempFile))
                {
                    IOUtils.CopyStream(serverSteam, tempStream);
                }
            }
            catch
            {
                if (File.Exists(_tempFile)) File.Delete(_tempFile);
            }
        }

        /// <summary>
        /// Each instance gets a new GUID-named file in a Legal folder under the user temp path,
        /// creating the folder when needed.
        /// </summary>
        private string GetTempFile()
        {
            string picPath = Path.Combine(Path.GetTempPath(), "Legal");
            if (!Directory.Exists(picPath))
            {
                Directory.CreateDirectory(picPath);
            }
            return Path.Combine(picPath, Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Copies the cached classification file to the target without a new request.
        /// </summary>
        public void SaveBunrui(string file)
        {
            using (var inputStream = IOUtils.GetInputStream(_tempFile))
            using (var outputStream = IOUtils.GetOutputStream(file))
            {
                IOUtils.CopyStream(inputStream, outputStream);
            }
        }

        public XmlDocument LoadBunrui()
        {
            var doc = new XmlDocument();
            // A null resolver keeps the loader from fetching external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(_tempFile);
            return doc;
        }

        public DateTime? Published
        {
            get
            {
                DateTime? ret = null;
                try
                {
                    var doc = LoadBunrui();
                    // Reads the リリース日 attribute on the 申請書分類 root and parses it with the
                    // yyyy/MM/dd format. Any failure, including a missing attribute or a missing
                    // temp file, becomes the exception below.
                    var node = doc.SelectSingleNode("/申請書分類/@リリース日");
                    ret = DateTimeUtility.GetDateTimeFromFormatString(node.InnerText, "yyyy/MM/dd");
                }
                catch
                {
                    throw new Exception("更新日が取得できないため、ダウンロードを中止します");
                }
                return ret;
            }
        }


        public void DownloadResource(string file)
        {
            // This request is separate from the classification one and writes straight to the
            // target file.
            var request = ResourceInfo.CreateWebRequest(DownloadResourceURL.Yoshiki);

            using (var response = request.GetResponse())
            using (var serverSteam = response.GetResponseStream())
            using (var tempStream = IOUtils.GetOutputStream(file))
            {
                IOUtils.CopyStream(serverSteam, tempStream);
            }

            // Validation happens after the streams close, so the whole archive is on disk when it
            // is checked.
            if (!ZipUtil.IsZipFile(file, ZipUtil.GetCreateParam932()))
            {
                throw new Exception("構造が正しく無いため、ダウンロードを中止します");
            }
        }

        /// <summary>
        /// Deletes the classification temp file; the downloaded archive is left in place.
        /// </summary>
        public void Dispose()
        {
            if (File.Exists(_tempFile)) File.Delete(_tempFile);
        }
    }
}
