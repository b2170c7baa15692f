/*
 * Abstracts where a kit and its KitManifest.xml live. File URIs become a DiskKitLocation and all
 * other schemes a NetKitLocation. Each location reads its manifest on first access and caches it.
 * The network variant downloads the manifest into the app's NetCache folder through
 * AppCtx.Instance, so AppCtx.SetInstance must have run first.
 */
using System;

using Legal.Guardian.AppUpdate.Net;
using Legal.Guardian.AppEnv;

namespace Legal.Guardian.AppUpdate
{
    public abstract class KitLocation
    {
        public abstract KitManifestValue KitManifest
        {
            get;
        }

        public abstract Uri BaseUri
        {
            get;
        }

        public abstract Uri KitManifestUri
        {
            get;
        }

        /// <summary>
        /// URIから参照箇所のメタデータを生成します。
        /// </summary>
        /// <param name="uriString"></param>
        /// <returns></returns>
        public static KitLocation CreateKitLocation(string uriString)
        {
            // An invalid or relative URI string makes the Uri constructor throw.
            var u = new Uri(uriString);
            if (u.Scheme == Uri.UriSchemeFile)
            {
               return new DiskKitLocation(u);
            }
            return new NetKitLocation(u);
        }
    }

    public class DiskKitLocation : KitLocation
    {
        string rootPath;

        public DiskKitLocation(Uri uri)
        {
            // LocalPath turns a file URI into a plain disk path.
            rootPath = uri.LocalPath;
        }

        public DiskKitLocation(string rootPath)
        {
            this.rootPath = rootPath;
        }

        private string GetManifestFullPath()
        {
            return System.IO.Path.Combine(rootPath, "KitManifest.xml");
        }

        KitManifestValue _manifest;

        public override KitManifestValue KitManifest
        {
            get {
                if (_manifest == null)
                {
                    _manifest = KitManifestValue.LoadFromFile(GetManifestFullPath());
                }
                return _manifest;
            }
        }

        public override Uri BaseUri
        {
            // rootPath must be absolute, because the Uri constructor throws on a relative string.
            get { return new Uri(rootPath); }
        }

        public override Uri KitManifestUri
        {
            get { return new Uri(GetManifestFullPath()); }
        }
    }

    public class NetKitLocation : KitLocation
    {
        System.Uri _baseUri;

        public NetKitLocation(Uri baseUri)
        {
            _baseUri = baseUri;
        }

        private KitManifestValue _manifest;

        public override KitManifestValue KitManifest
        {
            get {
                if (_manifest == null)
                {
                    // Downloads to one fixed file name in the cache folder and parses it. The
                    // result is cached per instance, so the download happens at most once per
                    // instance.
                    var tempManifest = System.IO.Path.Combine(AppCtx.Instance.CurrentAppEnv.GetNetFeedCacheDir(), "KitManifest.xml");

                    using (var client = UriConnection.CreateUriConnection(this.KitManifestUri))
                    {
                        var upd = new UriFileResourceUpdater();
                        upd.DoUpdate(client, tempManifest, false);
                        _manifest = KitManifestValue.LoadFromFile(tempManifest);
                    }
                }
                return _manifest;
            }
        }

        public override Uri BaseUri
        {
            get { return this._baseUri; }
        }

        public override Uri KitManifestUri
        {
            get
            {
                // Standard relative resolution applies: a base ending in /kits/v2/ gives
                // /kits/v2/KitManifest.xml, while /kits/v2 gives /kits/KitManifest.xml.
                return new Uri(this._baseUri, @"KitManifest.xml");
            }
        }

    }
}
