/*
 * Maps a ResourceInfo's type to the IWebResource implementation that handles it. The six Site
 * types and ServiceCenter share WebResourceSite.
 */
namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    internal static class WebResourceFactory
    {
        public static IWebResource CreateWebResource(ResourceInfo info)
        {
            // A null info throws here when ResourceType is read.
            switch (info.ResourceType)
            {
                case DownloadResourceType.LegalNews:
                    return new WebResourceLegalNews(info);
                case DownloadResourceType.LegalPatch:
                    return new WebResourceLegalPatch(info);
                case DownloadResourceType.FenrobexNews:
                    return new WebResourceFenrobexNews(info);
                case DownloadResourceType.SiteFudosan:
                case DownloadResourceType.SiteShogyo:
                case DownloadResourceType.SiteChizu:
                case DownloadResourceType.SiteZumen:
                case DownloadResourceType.SiteShogyoOtsugo:
                case DownloadResourceType.SiteKyoutaku:
                    return new WebResourceSite(info);
                case DownloadResourceType.Yoshiki:
                    return new WebResourceYoshiki(info);
                case DownloadResourceType.KoshoList:
                    return new WebResourceFenrobexKoshoList(info);
                case DownloadResourceType.ServiceCenter:
                    return new WebResourceSite(info);
                default:
                    // Unknown types return null, so callers have to check the result before use.
                    return null;
            }
        }
    }
}
