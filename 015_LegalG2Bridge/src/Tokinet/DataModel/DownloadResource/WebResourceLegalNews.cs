/*
 * Fetches a legal news Atom feed eagerly in the constructor into a temp file. During that fetch it
 * updates the shared feed's ExistUserID flag from the LglUID response header. Published reads the
 * feed's updated element from the temp file, DownloadResource copies the file to the target, and
 * Dispose deletes it. If the request or copy fails, the temp file is deleted and the error is
 * swallowed, so the failure only surfaces later when Published cannot load the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    class WebResourceLegalNews : IWebResource, IDisposable
    {
        ResourceInfo _info = null;
        string _tempFile = null;

        public WebResourceLegalNews(ResourceInfo info)
        {
            _info = info;
            // The request is made here, so constructing an instance already costs a network round
            // trip.
            Init();
        }

        /// <summary>
        /// Mirrors the shared feed's flag after the header check, where null means unknown.
        /// </summary>
        public bool? ExistUserID { get; set; }

        private void Init()
        {
            _tempFile = GetTempFile();
            try
            {
                var request = _info.CreateWebRequest();

                using (var response = request.GetResponse())
                {
                    ResourceFeed feed = _info.ShareFeed;
                    bool updateFeed = false;

                    //LglUIDヘッダーが返ってきているか
                    if (response.Headers != null && response.Headers.AllKeys.Contains("LglUID")) 
                    {
                        //返却されてきたユーザーIDと送信したユーザーIDが同じか判定
                        if (response.Headers["LglUID"] == _info.Headers["LglUID"])
                        {

                            // When the header matches, an unknown or false flag becomes true; a
                            // flag that is already true stays and needs no save.
                            if (!feed.ExistUserID.HasValue)
                            {
                                feed.ExistUserID = true;
                                updateFeed = true;
                            }
                            else if (feed.ExistUserID.HasValue && !feed.ExistUserID.Value)
                            {
                                feed.ExistUserID = true;
                                updateFeed = true;
                            }
                        }
                        else
                        {
                            // When the header does not match, only a true flag drops to false; an
                            // unknown flag stays null.
                            if (feed.ExistUserID.HasValue && feed.ExistUserID.Value)
                            {
                                feed.ExistUserID = false;
                                updateFeed = true;
                            }
                        }
                    }
                    else
                    {
                        // When the header is absent, a true flag is reset to unknown, while false
                        // is kept.
                        if (feed.ExistUserID.HasValue)
                        {
                            if (feed.ExistUserID.Value)
                            {
                                feed.ExistUserID = null;
                                updateFeed = true;
                            }
                        }
                    }
                    ExistUserID = feed.ExistUserID;

                    // The shared feed is written back only when it was loaded and its flag
                    // changed. For example, a null flag with a matching LglUID turns true, stamps
                    // Updated and saves to ShareFeedPath.
                    if (feed.Loaded)
                    {
                        if (updateFeed)
                        {
                            feed.Updated = DateTime.Now;
                            feed.SaveTo(_info.ShareFeedPath);
                        }
                    }

                    // The body is copied after the header logic, still inside the same response.
                    using (var serverSteam = response.GetResponseStream())
                    using (var tempStream = IOUtils.GetOutputStream(_tempFile))
                    {
                        IOUtils.CopyStream(serverSteam, tempStream);
                    }
                }
            }
            catch
            {
                // Removes any partial temp file; the exception itself is not rethrown.
                if (File.Exists(_tempFile)) File.Delete(_tempFile);
            }
        }

        private string GetTempFile()
        {
            // Each instance gets a new GUID-named file in a Legal folder under the user temp path.
            // The folder is created if it does not exist.
            string picPath = Path.Combine(Path.GetTempPath(), "Legal");
            if (!Directory.Exists(picPath))
            {
                Directory.CreateDirectory(picPath);
            }
            return Path.Combine(picPath, Guid.NewGuid().ToString());
        }

        public DateTime? Published
        {
            get
            {
                DateTime? ret = null;
                try
                {
                    var doc = new XmlDocument();
                    // A null resolver keeps the loader from fetching external DTDs or entities.
                    doc.XmlResolver = null;
                    doc.Load(_tempFile);
                    var manager = new XmlNamespaceManager(doc.NameTable);
                    manager.AddNamespace("ns", "http://www.w3.org/2005/Atom");
                    // Selects updated directly under the root Atom feed element. A missing node
                    // makes InnerText throw, and the catch turns that into the abort message.
                    var node = doc.SelectSingleNode("//ns:feed/ns:updated", manager);
                    ret = DateTime.Parse(node.InnerText);
                }
                catch
                {
                    throw new Exception("構造が正しく無いため、ダウンロードを中止します");
                }
                return ret;
            }
        }


        public void DownloadResource(string file)
        {
            // Copies the already downloaded temp file; no second request is made.
            using (var inputStream = IOUtils.GetInputStream(_tempFile))
            using (var outputStream = IOUtils.GetOutputStream(file))
            {
                IOUtils.CopyStream(inputStream, outputStream);
            }
        }

        /// <summary>
        /// Deletes the temp file if it still exists, for instance when Init had succeeded.
        /// </summary>
        public void Dispose()
        {
            if (File.Exists(_tempFile)) File.Delete(_tempFile);
        }
    }
}
