/*
 * Describes one downloadable resource type: its title, its file kind, the file name kept in the
 * share, and a share root and a local root that each hold Feed.xml and a Lock file. Create is the
 * only way to build an instance and fills these values per type. The feed properties reread their
 * files on every access, and CurrentLocalResouceFolder follows the local feed's Link to the newest
 * version folder. CreateWebRequest looks up the type's URL, applies the proxy settings from
 * RequestConfig and attaches the per-type headers.
 */
using System;
using System.IO;
using System.Net;
using Legal.G2Bridge.G2ENV;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    /// <summary>
    /// リソース種別毎の取得元と格納先（共有・ローカル）の情報
    /// </summary>
    public class ResourceInfo
    {
        /// <summary>
        /// The feed and lock file names are the same for every resource. Types keep separate feeds
        /// and locks only because Create gives each type its own root folder.
        /// </summary>
        private const string FeedFileName = "Feed.xml";
        private const string LockFileName = "Lock";

        /// <summary>
        /// Headers builds this collection on first read and reuses it after that, so every request
        /// from this instance gets the same header set.
        /// </summary>
        private WebHeaderCollection _headers;

        private ResourceInfo()
        {
        }

        /// <summary>
        /// リソース種別
        /// </summary>
        public DownloadResourceType ResourceType { get; private set; }

        /// <summary>
        /// リソースの名称
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// ダウンロードするファイルの種別
        /// </summary>
        public DownloadResourceFileType FileType { get; private set; }

        /// <summary>
        /// 共有フォルダに保存するファイル名
        /// </summary>
        public string ShareFileName { get; private set; }

        /// <summary>
        /// 共有フォルダ（発行日時毎のフォルダとフィードを置く）
        /// </summary>
        public string ShareRootFolder { get; private set; }

        /// <summary>
        /// ローカルフォルダ（更新日時毎のフォルダとフィードを置く）
        /// </summary>
        public string LocalRootFolder { get; private set; }

        /// <summary>
        /// 要求時に送るヘッダ。Xニュースには保守IDを送り、返ってきたLglUIDヘッダと比べる（WebResourceLegalNews）
        /// </summary>
        public WebHeaderCollection Headers
        {
            get
            {
                if (_headers == null)
                {
                    _headers = new WebHeaderCollection();
                    // Only LegalNews gets a header; every other type gets an empty collection. A
                    // null HoshuID is sent as an empty value, so the header is still present.
                    if (ResourceType == DownloadResourceType.LegalNews)
                    {
                        _headers["LglUID"] = UserLic.HoshuID ?? string.Empty;
                    }
                }
                return _headers;
            }
        }

        public string ShareFeedPath
        {
            get { return Path.Combine(ShareRootFolder, FeedFileName); }
        }

        public string LocalFeedPath
        {
            get { return Path.Combine(LocalRootFolder, FeedFileName); }
        }

        public string ShareLockPath
        {
            get { return Path.Combine(ShareRootFolder, LockFileName); }
        }

        public string LocalLockPath
        {
            get { return Path.Combine(LocalRootFolder, LockFileName); }
        }

        /// <summary>
        /// 共有フィード（読む度にファイルから読み込む。無ければLoadedがfalse）
        /// </summary>
        public ResourceFeed ShareFeed
        {
            get { return LoadFeed(ShareFeedPath); }
        }

        /// <summary>
        /// ローカルフィード（読む度にファイルから読み込む。無ければLoadedがfalse）
        /// </summary>
        public ResourceFeed LocalFeed
        {
            get { return LoadFeed(LocalFeedPath); }
        }

        /// <summary>
        /// ローカルの最新版フォルダ。ローカルフィードが無ければnull
        /// </summary>
        public string CurrentLocalResouceFolder
        {
            get
            {
                var feed = LocalFeed;
                // A missing feed file (Loaded false) and a feed with an empty Link both give null.
                // Otherwise Link is joined to LocalRootFolder: a root of C:\Res with Link v3 gives
                // C:\Res\v3. A rooted Link replaces the root, because that is how Path.Combine
                // works.
                if (!feed.Loaded || string.IsNullOrEmpty(feed.Link))
                {
                    return null;
                }
                return Path.Combine(LocalRootFolder, feed.Link);
            }
        }

        private static ResourceFeed LoadFeed(string path)
        {
            var feed = new ResourceFeed();
            // When the file is absent, the unloaded ResourceFeed is returned and no exception is
            // thrown.
            if (File.Exists(path))
            {
                feed.LoadFrom(path);
            }
            return feed;
        }

        /// <summary>
        /// このリソースの取得元への要求を作る
        /// </summary>
        public WebRequest CreateWebRequest()
        {
            // The URL comes from FenrobexReresourceURLFinder for this ResourceType, and the static
            // overload then applies the proxy settings.
            var request = CreateWebRequest(FenrobexReresourceURLFinder.Instance.GetURL(ResourceType));
            // Copies the entries of the cached Headers into the request's own header collection.
            request.Headers.Add(Headers);
            return request;
        }

        /// <summary>
        /// プロキシ設定に従って要求を作る
        /// </summary>
        public static WebRequest CreateWebRequest(Uri uri)
        {
            var request = WebRequest.Create(uri);
            var config = new RequestConfig();
            // RequestConfig is loaded again on every call, so each request sees the current
            // settings.
            config.Load();
            // With UseIESetting, the proxy chosen by WebRequest.Create is left unchanged.
            // Otherwise a WebProxy is set only when UseProxy is on and Proxy is non-empty. In
            // every other case Proxy becomes null and the request connects directly.
            if (!config.UseIESetting)
            {
                request.Proxy = config.UseProxy && !string.IsNullOrEmpty(config.Proxy) ? new WebProxy(config.Proxy) : null;
            }
            return request;
        }

        /// <summary>
        /// リソース種別の情報を作る
        /// </summary>
        public static ResourceInfo Create(DownloadResourceType resourceType)
        {
            // FileType starts as File, and only Yoshiki changes it to Zip.
            var info = new ResourceInfo() { ResourceType = resourceType, FileType = DownloadResourceFileType.File };
            switch (resourceType)
            {
                case DownloadResourceType.Yoshiki:
                    info.Title = "様式";
                    info.FileType = DownloadResourceFileType.Zip;
                    info.ShareFileName = "Yoshiki.zip";
                    info.ShareRootFolder = G2ConnectionPath.DownloadResourceYoshikiSharePath;
                    info.LocalRootFolder = G2ConnectionPath.DownloadResourceYoshikiLocalPath;
                    break;
                case DownloadResourceType.SiteFudosan:
                    // The seven site-style types differ only in title and subfolder; SetSite fills
                    // the rest.
                    SetSite(info, "サイト住宅地図", "information_f");
                    break;
                case DownloadResourceType.SiteShogyo:
                    SetSite(info, "サイト商業地図", "information_b");
                    break;
                case DownloadResourceType.SiteChizu:
                    SetSite(info, "サイト地図", "information_m");
                    break;
                case DownloadResourceType.SiteZumen:
                    SetSite(info, "サイト図面", "information_d");
                    break;
                case DownloadResourceType.SiteShogyoOtsugo:
                    SetSite(info, "サイト商業地図_大阪", "information_o");
                    break;
                case DownloadResourceType.SiteKyoutaku:
                    SetSite(info, "サイト競売物件地図", "information_k");
                    break;
                case DownloadResourceType.ServiceCenter:
                    SetSite(info, "サービスセンター", "information_sc");
                    break;
                case DownloadResourceType.FenrobexNews:
                    info.Title = "リーガルニュース";
                    info.ShareFileName = "News.xml";
                    info.ShareRootFolder = G2ConnectionPath.DownloadResourceFenrobexNewsSharePath;
                    info.LocalRootFolder = G2ConnectionPath.DownloadResourceFenrobexNewsLocalPath;
                    break;
                case DownloadResourceType.KoshoList:
                    info.Title = "こう所リスト";
                    info.ShareFileName = "kosho.csv";
                    info.ShareRootFolder = G2ConnectionPath.DownloadResourceKoshoListSharePath;
                    info.LocalRootFolder = G2ConnectionPath.DownloadResourceKoshoListLocalPath;
                    break;
                case DownloadResourceType.LegalNews:
                    info.Title = "Xニュース情報";
                    info.ShareFileName = "News.xml";
                    info.ShareRootFolder = G2ConnectionPath.DownloadResourceLegalNewsSharePath;
                    info.LocalRootFolder = G2ConnectionPath.DownloadResourceLegalNewsLocalPath;
                    break;
                case DownloadResourceType.LegalPatch:
                    info.Title = "システムパッチ情報";
                    info.ShareFileName = "Patch.exe";
                    info.ShareRootFolder = G2ConnectionPath.DownloadResourceLegalPatchSharePath;
                    info.LocalRootFolder = G2ConnectionPath.DownloadResourceLegalPatchLocalPath;
                    break;
                // Any type without a case here throws, so a new DownloadResourceType value also
                // needs a case in this switch.
                default:
                    throw new Exception("指定の種別のリソースは未定義です");
            }
            return info;
        }

        /// <summary>
        /// Each site-style resource uses site_information.csv and its own subfolder under the site
        /// roots, which keeps their feeds and locks apart. For example, SiteFudosan's share feed is
        /// DownloadResourceSiteSharePath\information_f\Feed.xml.
        /// </summary>
        private static void SetSite(ResourceInfo info, string title, string subFolder)
        {
            info.Title = title;
            info.ShareFileName = "site_information.csv";
            info.ShareRootFolder = Path.Combine(G2ConnectionPath.DownloadResourceSiteSharePath, subFolder);
            info.LocalRootFolder = Path.Combine(G2ConnectionPath.DownloadResourceSiteLocalPath, subFolder);
        }
    }
}
