/*
 * Resolves download addresses for resource types from a syndication feed whose items carry ids and
 * links. The feed is checked over the network at most once every ten minutes. It is downloaded
 * into a temporary cache folder only when its Last-Modified stamp differs from the one saved
 * beside it, and is written to a dummy file that is then moved into place. When no cached feed
 * exists yet, a copy embedded in the assembly seeds the cache. Lookups scan the parsed feed for a
 * matching item id and return that item's first link, while the news and patch types use a setting
 * override or a fixed address instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.ServiceModel;
using System.ServiceModel.Syndication;
using JalsaLia.Util.Xml;
using JalsaLia.Util.IO;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    /// <summary>
    /// Shared through Instance; its feed, cache stamp and check time are per-instance state reused
    /// by every lookup.
    /// </summary>
    public class FenrobexReresourceURLFinder
    {
        /// <summary>
        /// Item ids are compared against the feed's item Id values ignoring case, so only the text
        /// matters, not the casing.
        /// </summary>
        const string ID_Yoshiki = "http://www.legal.co.jp/id/Fenrobex/Resource/Yoshiki";
        const string ID_ShiseishoBunrui = "http://www.legal.co.jp/id/Fenrobex/Resource/Yoshiki/Bunrui";
        const string ID_SiteFudosan = "http://www.legal.co.jp/id/Fenrobex/Resource/Site/information_f";
        const string ID_SiteShogyo = "http://www.legal.co.jp/id/Fenrobex/Resource/Site/information_b";
        const string ID_SiteChizu = "http://www.legal.co.jp/id/Fenrobex/Resource/Site/information_m";
        const string ID_SiteZumen = "http://www.legal.co.jp/id/Fenrobex/Resource/Site/information_d";
        const string ID_SiteShogyoOtsugo = "http://www.legal.co.jp/id/Fenrobex/Resource/Site/information_o";
        const string ID_SiteKyoutaku = "http://www.legal.co.jp/id/Fenrobex/Resource/Site/information_k";
        const string ID_FenrobexNews = "http://www.legal.co.jp/id/Fenrobex/Resource/News";
        const string ID_KoshoList = "http://www.legal.co.jp/id/Fenrobex/Resource/KOSHO";
        const string ID_ToukiGateway = "http://www.legal.co.jp/id/Fenrobex/Resource/ToukiGateway";
        const string ID_SiteFenrobexSc = "http://www.legal.co.jp/id/Fenrobex/Resource/Site/information_sc";
        /// <summary>
        /// These three addresses are not looked up in the feed; each is used only when the matching
        /// DemoSetting value is null.
        /// </summary>
        const string URI_LegalNews = "http://www.vendor.example/cgi-bin/whatsnew/whatsnewxml.cgi";
        const string URI_LegalPatch = "http://www.vendor.example/patch/G2App/WebPatchFeed.xml";
        const string URI_LegalFenrobexResource = "http://www.vendor.example/LTApps/application/WebFenrobexResourceFeed.xml";

        private static FenrobexReresourceURLFinder _instance = null;
        /// <summary>
        /// Created on first access and reused afterwards, so the ten-minute check interval and the
        /// parsed feed are shared by all callers.
        /// </summary>
        public static FenrobexReresourceURLFinder Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new FenrobexReresourceURLFinder();
                }
                return _instance;
            }
        }

        private FenrobexReresourceURLFinder()
        {
        }

        /// <summary>
        /// A non-null DemoSetting.LegalFenrobexURL takes precedence over the built-in feed address.
        /// </summary>
        private Uri GetLegalFenrobexResourceURI()
        {
            var url = DemoSetting.LegalFenrobexURL;
            if (url != null)
            {
                return url;
            }
            return new Uri(URI_LegalFenrobexResource);
        }

        /// <summary>
        /// Every cache path property goes through here, so the folder is created on demand before
        /// any file in it is read or written.
        /// </summary>
        private string CacheFolder
        {
            get
            {
                var folder = Path.Combine(Path.GetTempPath(), "Legal", "FenrobexResourceURL");
                if (Directory.Exists(folder) == false)
                {
                    Directory.CreateDirectory(folder);
                }
                return folder;
            }
        }

        private string CacheFeedPath
        {
            get
            {
                return Path.Combine(CacheFolder, @"WebFenrobexResourceFeed.xml");
            }
        }

        /// <summary>
        /// Downloads are written here first and only moved over CacheFeedPath once the copy has
        /// finished, so the main cache file is replaced whole.
        /// </summary>
        private string CacheFeedDummyPath
        {
            get
            {
                return Path.Combine(CacheFolder, @"dummy.xml");
            }
        }

        private string CacheDatePath
        {
            get
            {
                return Path.Combine(CacheFolder, @"Information.xml");
            }
        }

        /// <summary>
        /// Passed to IOUtils.OpenTransactStream in write mode around the download and replacement
        /// of the cached feed.
        /// </summary>
        private string CacheFeedLockPath
        {
            get
            {
                return Path.Combine(CacheFolder, @"lock");
            }
        }

        /// <summary>
        /// Reads the published element under the root of Information.xml and returns
        /// DateTime.MinValue when the file or root is missing. The setter overwrites the file with
        /// a single published element.
        /// </summary>
        private DateTime CurrentFeedDateTime
        {
            get
            {
                var path = CacheDatePath;
                if (File.Exists(path))
                {
                    using (var sr = new StreamReader(IOUtils.GetInputStream(path)))
                    {
                        var xdoc = XDocument.Load(sr);
                        if (xdoc.Root != null)
                        {
                            return xdoc.Root.GetDateTimeValue("published", DateTime.MinValue);
                        }
                    }
                }
                return DateTime.MinValue;
            }
            set
            {
                using (TextWriter sw = new StreamWriter(IOUtils.GetOutputStream(CacheDatePath)))
                {
                    var x = new XElement("Information",
                                            new XElement("published", value));
                    x.Save(sw);
                }
            }
        }

        /// <summary>
        /// Types without a feed id, such as LegalNews and LegalPatch, give string.Empty; GetURL
        /// handles those types itself and does not route them here.
        /// </summary>
        private string GetFenrobexResourceID(DownloadResourceType resourceType)
        {
            switch (resourceType)
            {
                case DownloadResourceType.FenrobexNews:
                    return ID_FenrobexNews;
                case DownloadResourceType.Yoshiki:
                    return ID_Yoshiki;
                case DownloadResourceType.SiteFudosan:
                    return ID_SiteFudosan;
                case DownloadResourceType.SiteShogyo:
                    return ID_SiteShogyo;
                case DownloadResourceType.SiteChizu:
                    return ID_SiteChizu;
                case DownloadResourceType.SiteZumen:
                    return ID_SiteZumen;
                case DownloadResourceType.SiteShogyoOtsugo:
                    return ID_SiteShogyoOtsugo;
                case DownloadResourceType.SiteKyoutaku:
                    return ID_SiteKyoutaku;
                case DownloadResourceType.KoshoList:
                    return ID_KoshoList;
                case DownloadResourceType.ServiceCenter:
                    return ID_SiteFenrobexSc;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Parsed copy of the cached feed; set back to null after a new download so the next read
        /// parses the new file.
        /// </summary>
        private SyndicationFeed _feed;

        /// <summary>
        /// Time of the last completed check; DateTime.MinValue makes the first access go to the
        /// network.
        /// </summary>
        private DateTime _checkDateTime = DateTime.MinValue;

        private SyndicationFeed Feed
        {
            get
            {
                // Example: after a check at 9:00, an access at 9:05 skips the network and one at
                // 9:11 checks again.
                if (DateTime.Now > _checkDateTime.AddMinutes(10))
                {
                    try
                    {
                        // Any exception in this block is swallowed and _checkDateTime is left
                        // unchanged, so the next access tries again while the existing cache or
                        // embedded copy is used.
                        WebRequest req = ResourceInfo.CreateWebRequest(GetLegalFenrobexResourceURI());
                        using (WebResponse resp = req.GetResponse())
                        {
                            using (IOUtils.OpenTransactStream(CacheFeedLockPath, IOUtils.TransactStreamMode.Write))
                            {
                                HttpWebResponse httpResp = resp as HttpWebResponse;
                                // An equal stamp means the server copy is unchanged, so only the
                                // check time is refreshed and no body is read.
                                if (httpResp.LastModified.CompareTo(CurrentFeedDateTime) != 0)
                                {
                                    using (Stream respStream = resp.GetResponseStream())
                                    {
                                        using (Stream os = IOUtils.GetOutputStream(CacheFeedDummyPath))
                                        {
                                            IOUtils.CopyStream(respStream, os);
                                        }
                                    }
                                    // Deleted first because File.Move will not overwrite an
                                    // existing destination.
                                    if (File.Exists(CacheFeedPath))
                                    {
                                        File.Delete(CacheFeedPath);
                                    }
                                    File.Move(CacheFeedDummyPath, CacheFeedPath);
                                    // The stamp is saved only after the new file is in place, so a
                                    // failed copy leaves the old stamp and forces a retry.
                                    CurrentFeedDateTime = httpResp.LastModified;
                                    _feed = null;
                                }
                                _checkDateTime = DateTime.Now;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                if (_feed == null)
                {
                    //キャッシュファイルがなかったら、バイナリファイル非同梱時の為に、埋め込みリソースからファイル作成
                    string cachePath = CacheFeedPath;
                    // Seeding from the embedded copy also sets the check time, so the network is
                    // not tried again for ten minutes; no stamp is saved, so the next check
                    // downloads.
                    if(!File.Exists(cachePath))
                    {
                        Assembly thisExe;
                        thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                        string FilePath = "Legal.G2Bridge.Tokinet.DataModel.DownloadResource.WebFenrobexResourceFeed.xml";
                        using (Stream file = thisExe.GetManifestResourceStream(FilePath))
                        using (Stream os = IOUtils.GetOutputStream(cachePath))
                        {
                            IOUtils.CopyStream(file, os);
                        }
                        _checkDateTime = DateTime.Now;
                    }
                    // Parsed from the file on disk, whether it was downloaded, seeded or already
                    // present.
                    using (var xr = XmlReader.Create(CacheFeedPath))
                    {
                        _feed = SyndicationFeed.Load(xr);
                    }
                }
                return _feed;
            }
        }

        /// <summary>
        /// Scans items in feed order and returns the first link of the first item whose id matches
        /// ignoring case, or null when no item matches.
        /// </summary>
        private Uri GetURLByID(string id)
        {
            foreach (SyndicationItem item in Feed.Items)
            {
                if (item.Id.Equals(id, StringComparison.OrdinalIgnoreCase))
                {
                    Uri uri = item.Links.First().Uri;
                    return uri;
                }
            }
            return null;
        }

        /// <summary>
        /// This id and the gateway id have no DownloadResourceType member, so they are reached
        /// through their own methods.
        /// </summary>
        public Uri GetShinseisyoBunruiURL()
        {
            return GetURLByID(ID_ShiseishoBunrui);
        }

        public Uri GetToukiGatewayURL()
        {
            return GetURLByID(ID_ToukiGateway);
        }

        /// <summary>
        /// Feed-backed types go through the cached feed and can return null when the feed lacks the
        /// item; LegalNews and LegalPatch never read the feed.
        /// </summary>
        public Uri GetURL(DownloadResourceType resourceType)
        {
            switch (resourceType)
            {
                case DownloadResourceType.Yoshiki:
                case DownloadResourceType.SiteFudosan:
                case DownloadResourceType.SiteShogyo:
                case DownloadResourceType.SiteChizu:
                case DownloadResourceType.SiteZumen:
                case DownloadResourceType.SiteShogyoOtsugo:
                case DownloadResourceType.SiteKyoutaku:
                case DownloadResourceType.FenrobexNews:
                case DownloadResourceType.KoshoList:
                case DownloadResourceType.ServiceCenter:
                    // これらのデータはリソースフィードからダウンロードする
                    string id = GetFenrobexResourceID(resourceType);
                    return GetURLByID(id);
                case DownloadResourceType.LegalNews:
                    // A non-null DemoSetting.NewResourceURL overrides the fixed news address;
                    // patch lookup below follows the same rule.
                    var newUrl = DemoSetting.NewResourceURL;
                    if (newUrl != null)
                    {
                        return newUrl;
                    }
                    return new Uri(URI_LegalNews);
                case DownloadResourceType.LegalPatch:
                    var patchUrl = DemoSetting.PatchResourceURL;
                    if (patchUrl != null)
                    {
                        return patchUrl;
                    }
                    return new Uri(URI_LegalPatch);
                // Any other type gives null rather than an exception.
                default:
                    return null;
            }
        }
    }
}
