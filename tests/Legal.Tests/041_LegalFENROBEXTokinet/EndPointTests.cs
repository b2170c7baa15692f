/*
 * Checks how submission endpoints are resolved. A record's EndPointID string selects a shared
 * WsTokinetEndPoint instance, whose base URL comes from TokinetClinetSettings. Each service type
 * adds its own relative ws/ path to that base. Lookups by numeric code or by type name return the
 * same instances, or null when nothing matches.
 */
using Legal.FENROBEX.Tokinet.DataModel;
using Xunit;

namespace Legal.Tests.FENROBEXTokinet
{
    /// <summary>
    /// No LTokinetClientConfig.xml is on this machine, so each server resolves to its default base URL.
    /// </summary>
    public class EndPointTests
    {
        [Fact]
        public void A_submission_record_resolves_its_server_and_service_urls_from_the_settings()
        {
            var info = new ShinseiAnkenSubmitInformation();
            // The code is stored as a string; 12 resolves to the test site.
            info.EndPointID = "12";
            WsTokinetEndPoint ep = info.EndPoint;

            Assert.Same(WsTokinetEndPoint.TestSite, ep);
            Assert.Equal(TokinetClinetSettings.GetShinseiServerBaseUri(12), ep.BaseUrl);
            Assert.Equal(ep.BaseUrl + "ws/inquiry", ep.GetEndPointUrl(WsTokinetServiceType.ShinseiAnkenJokyoShokaiService));
            Assert.Equal(ep.BaseUrl + "ws/application", ep.GetEndPointUrl(WsTokinetServiceType.ShinseiAnkenUketsukeService));
            Assert.Equal(ep.BaseUrl + "ws/misc", ep.GetEndPointUrl(WsTokinetServiceType.ShinseiKyotsuService));
            Assert.Equal(ep.BaseUrl + "ws/mc", ep.GetEndPointUrl(WsTokinetServiceType.CharsetManagerService));
            // The test site's default URL is plain HTTP, while the production FENROBEX site uses
            // HTTPS.
            Assert.False(ep.IsHttps());
            Assert.True(WsTokinetEndPoint.FenrobexHonbanSite.IsHttps());
        }

        [Fact]
        public void Servers_are_found_by_code_or_by_type_name_and_unknown_ones_are_not()
        {
            Assert.Same(WsTokinetEndPoint.FenrobexDaikoSite, WsTokinetEndPoint.Find(1));
            // Spaces around the type name are ignored when matching.
            Assert.Same(WsTokinetEndPoint.TestSite, WsTokinetEndPoint.FindByServerType(" テスト "));
            Assert.Null(WsTokinetEndPoint.Find(5));
            Assert.Null(WsTokinetEndPoint.FindByServerType("本番"));
            // Unlike Find, the settings lookup throws for an unknown code instead of returning
            // null.
            Assert.Throws<System.Exception>(() => TokinetClinetSettings.GetShinseiServerBaseUri(5));
            Assert.StartsWith("https://", TokinetClinetSettings.GetWebPaymentUrl());
        }
    }
}
