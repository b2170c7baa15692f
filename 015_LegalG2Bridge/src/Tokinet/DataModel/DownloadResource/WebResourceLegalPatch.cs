/*
 * Finds the patch that applies to this installation and downloads it. The constructor fetches the
 * patch feed into a temp file. It keeps the first entry whose upper-cased AppID equals
 * LglTopicsService's AppID and whose KitID equals its DSVersion. PatchEntry, Published and
 * IsCangeVersoin expose that entry, and DownloadResource fetches the entry's Url into a given
 * file. If the feed download or parsing fails, the entry stays null and the constructor does not
 * throw. Dispose deletes the feed's temp file.
 */
using System;
using System.IO;
using System.Net;
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;
using Legal.G2Bridge.G2ENV;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    internal class WebResourceLegalPatch : IWebResource, IDisposable
    {
        private ResourceInfo _info;
        private WebPatchEntry _entry;
        /// <summary>
        /// Path of the downloaded feed file, kept on disk until Dispose.
        /// </summary>
        private string _tempFile;

        public WebResourceLegalPatch(ResourceInfo info)
        {
            _info = info;
            Init();
        }

        private void Init()
        {
            // The path is assigned before the try block so that both the catch block and Dispose
            // can delete the file.
            _tempFile = GetTempFile();
            try
            {
                WebRequest request = _info.CreateWebRequest();
                using (WebResponse response = request.GetResponse())
                {

                    using (Stream stream = response.GetResponseStream())
                    {
                        using (Stream tempFileStream = IOUtils.GetOutputStream(_tempFile))
                        {
                            IOUtils.CopyStream(stream, tempFileStream);
                        }
                    }
                }

                WebPatchFeed patchFeed = new WebPatchFeed(_tempFile);
                foreach (WebPatchEntry entry in patchFeed.Entries)
                {
                    // Only AppID is upper-cased before comparison, while KitID has to match
                    // exactly; the loop stops at the first match.
                    if (entry.AppID.ToUpper() == LglTopicsService.Instance.AppID && entry.KitID == LglTopicsService.Instance.DSVersion)
                    {
                        _entry = entry;
                        break;
                    }
                }

            }
            catch
            {
                // On any failure the partial feed file is removed and _entry stays null, which
                // makes PatchEntry and Published return null and IsCangeVersoin return null.
                if (File.Exists(_tempFile))
                {
                    File.Delete(_tempFile);
                }
            }
        }

        public WebPatchEntry PatchEntry
        {
            get
            {
                return _entry;
            }
        }


        /// <summary>
        /// フォルダの中のPatch.xmlのKitIDがバージョンと異なる値であるかどうかを確認する
        /// </summary>
        public bool? IsCangeVersoin
        {
            // Returns null when no matching entry exists. It returns true when the shared link is
            // empty, when the shared Patch.xml is missing, or when that file's KitID differs from
            // DSVersion, and false only when they are equal.
            get
            {
                if (_entry == null)
                {
                    return null;
                }
                if (string.IsNullOrEmpty(_info.ShareFeed.Link))
                {
                    return true;
                }
                // For a share root R and link L, the file checked is R\L\Patch.xml.
                string sharedPath = Path.Combine(Path.Combine(_info.ShareRootFolder, _info.ShareFeed.Link), "Patch.xml");
                if (!File.Exists(sharedPath))
                {
                    return true;
                }
                WebPatchEntry sharedEntry = new WebPatchEntry();
                sharedEntry.Load(sharedPath);
                if (sharedEntry.KitID != LglTopicsService.Instance.DSVersion)
                {
                    return true;
                }

                return false;
            }
        }

        private string GetTempFile()
        {
            // Ensures a "Legal" folder exists in the temp directory and returns a GUID-named path
            // inside it; the file itself is created later by the download.
            string tempPath = Path.GetTempPath();
            string probe = Path.Combine(tempPath, "Legal");
            if (!Directory.Exists(probe))
            {
                Directory.CreateDirectory(probe);
            }
            string fileName = Guid.NewGuid().ToString();
            return Path.Combine(probe, fileName);
        }

        public DateTime? Published
        {
            get
            {
                if (_entry != null)
                {
                    return _entry.Published;
                }
                return null;
            }
        }

        public void DownloadResource(string file)
        {
            // Uses the selected entry's Url through the static ResourceInfo.CreateWebRequest; if
            // no entry was found, _entry is null and this line throws.
            WebRequest request = ResourceInfo.CreateWebRequest(new Uri(_entry.Url));
            using (WebResponse response = request.GetResponse())
            {

                using (Stream stream = response.GetResponseStream())
                {
                    using (Stream tempFileStream = IOUtils.GetOutputStream(file))
                    {
                        IOUtils.CopyStream(stream, tempFileStream);
                    }
                }
            }
        }

        public void Dispose()
        {
            // Deletes the feed file if it exists; a later call finds no file and does nothing.
            if (File.Exists(_tempFile))
            {
                File.Delete(_tempFile);
            }
        }
    }
}
