/*
 * Resolves named service URLs from two feeds: a default feed installed with the application, and a
 * network feed fetched from the URL in the current kit manifest. The constructor loads the local
 * default first, then refreshes an on-disk cache of the network feed and loads that cache.
 * Failures in either step are logged and never leave the constructor. GetEntryStringValue prefers
 * a non-empty network entry, then the local one, then an empty string.
 */
using System;
using Legal.Guardian.Model.SDM;
using Legal.Guardian.AppUpdate.Net;
using Legal.Guardian.Model.Externalization;
using System.IO;
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;

namespace Legal.Guardian.AppUpdate {
    public sealed class WebAppFeed {
        private AppUpdateTargetEnv targetEnv;
        private WebAppFeedValue _localFeed;
        private WebAppFeedValue _netFeed;
        private static ILog Log = Logger.GetLog(typeof(WebAppFeed));

        public WebAppFeed(AppUpdateTargetEnv targetEnv) {
            if (targetEnv == null) throw new ArgumentNullException("targetEnv");
            this.targetEnv = targetEnv;
            this.InitLocalDefault();
            this.InitWebCache();
        }

        public AppUpdateTargetEnv TargetEnv {
            get { return this.targetEnv; }
        }

        public String GetKitBaseUri() {
            return this.GetEntryStringValue("KitBaseUri");
        }

        public String GetWhatsNewFeedUri() {
            return this.GetEntryStringValue("WhatsNewFeed");
        }


        /// <summary>
        /// Example: if the network feed has a KitBaseUri entry with an empty Url, the local feed's
        /// KitBaseUri is used; if neither feed has one, the result is String.Empty, never null.
        /// </summary>
        private String GetEntryStringValue(String id) {
            if (!String.IsNullOrEmpty(id)) {

                // Netフィードを試行する
                if (this._netFeed != null) {
                    IWebAppFeedEntry ent = this._netFeed.Entries.GetEntry(id);
                    if (ent != null) {
                        String net = SDMValueUtil.ConvertToString(ent.Url);
                        if (!String.IsNullOrEmpty(net)) {
                            return net;
                        }
                    }
                }

                // 設定フィードを試行する
                if (this._localFeed != null) {
                    IWebAppFeedEntry ent = this._localFeed.Entries.GetEntry(id);
                    if (ent != null) {
                        String def = SDMValueUtil.ConvertToString(ent.Url);
                        if (!String.IsNullOrEmpty(def)) {
                            return def;
                        }
                    }
                }
            }
            return String.Empty;
        }

        private void InitLocalDefault() {
            try {
                this._localFeed = new WebAppFeedValue();
                // DefaultFeedの場所は導入パスを基準に決める。システム内で常に決定している参照パスのため。
                String path = TargetEnv.GetDefaultWebAppFeedPath();
                // A missing default feed is not an error; _localFeed stays a newly created
                // WebAppFeedValue with nothing loaded into it.
                if (File.Exists(path)) {
                    using (Stream fStream = IOUtils.GetInputStream(path)) {
                        ExternalizationUtil.InternalizeXmlFrom(fStream, this._localFeed);
                    }
                }
            } catch (Exception ex) {
                Log.Write(ex, "LocalDefault WebAppFeedのロードに失敗");
            }
        }

        private void InitWebCache() {
            // The cache path is fixed, so when the download fails, the previously cached feed is
            // still loaded below.
            String webCache = Path.Combine(TargetEnv.GetNetFeedCacheDir(), "WebAppFeed.xml");
            try {
                String feedUri = String.Empty;
                if (TargetEnv.CurrentKitLocation.KitManifest.WebAppFeedUrl != null) {
                    feedUri = TargetEnv.CurrentKitLocation.KitManifest.WebAppFeedUrl.StringValue;
                }
                if (String.IsNullOrEmpty(feedUri)) {
                    // Thrown only to reach the catch below, which logs it; the cache file is still
                    // read afterwards.
                    throw new ArgumentException("WebEntryFeedのUrlが定義されていません");
                }
                using (UriConnection uriCon = UriConnection.CreateUriConnection(feedUri)) {
                    UriFileResourceUpdater txfUpdater = new UriFileResourceUpdater();
                    // The update is not forced, so the cache file's own time goes out as
                    // If-Modified-Since, and an unchanged feed leaves the cache as it is.
                    txfUpdater.DoUpdate(uriCon, webCache, false);
                }
            } catch (Exception ex) {
                Log.Write(ex);
            }
            try {
                // _netFeed is assigned before loading, so after a failed load it is still non-null
                // and GetEntryStringValue still consults it.
                this._netFeed = new WebAppFeedValue();
                using (Stream fStream = IOUtils.GetInputStream(webCache)) {
                    ExternalizationUtil.InternalizeXmlFrom(fStream, this._netFeed);
                }
            } catch (Exception ex) {
                Log.Write(ex);
            }
        }
    }
}
