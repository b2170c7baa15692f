/*
 * Maps each downloadable resource to its Uri through static read-only properties, and each one
 * asks the FenrobexReresourceURLFinder singleton afresh on every read. Nothing is cached here, so
 * a change in the finder shows up on the next access. Most properties pass a DownloadResourceType
 * to GetURL, while ShiseishoBunrui and ToukiGateway call dedicated finder methods instead.
 */
using System;
using Legal.G2Bridge.G2ENV;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    /// <summary>
    /// Every member is static and no state is kept, so there is nothing to initialize before
    /// reading a property.
    /// </summary>
    public class DownloadResourceURL
    {
        public static Uri Yoshiki
        {
            get
            {
                // Returns whatever GetURL yields for the type, unchanged, with no check or
                // fallback applied here.
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.Yoshiki);
            }
        }

        public static Uri ShiseishoBunrui
        {
            get
            {
                // Unlike most properties here, this one passes no DownloadResourceType, and the
                // finder's own method decides the Uri.
                return FenrobexReresourceURLFinder.Instance.GetShinseisyoBunruiURL();
            }
        }

        public static Uri SiteFudosan
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.SiteFudosan);
            }
        }

        public static Uri SiteShogyo
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.SiteShogyo);
            }
        }

        public static Uri SiteChizu
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.SiteChizu);
            }
        }

        public static Uri SiteZumen
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.SiteZumen);
            }
        }

        public static Uri SiteShogyoOtsugo
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.SiteShogyoOtsugo);
            }
        }

        public static Uri SiteKyoutaku
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.SiteKyoutaku);
            }
        }

        public static Uri KoshoList
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.KoshoList);
            }
        }
        public static Uri FenrobexNews
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.FenrobexNews);
            }
        }

        public static Uri LegalNews
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.LegalNews);
            }
        }

        public static Uri LegalPatch
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.LegalPatch);
            }
        }

        public static Uri ToukiGateway
        {
            get
            {
                // The gateway address also comes from a dedicated finder method rather than from
                // GetURL with a resource type.
                return FenrobexReresourceURLFinder.Instance.GetToukiGatewayURL();
            }
        }

        public static Uri ServiceCenter
        {
            get
            {
                return FenrobexReresourceURLFinder.Instance.GetURL(DownloadResourceType.ServiceCenter);
            }
        }

    }
}
