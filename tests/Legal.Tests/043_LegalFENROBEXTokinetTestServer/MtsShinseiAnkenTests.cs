using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.TestServer;
using Legal.FENROBEX.Tokinet.TestServer.Resources.Site;
using Xunit;

namespace Legal.Tests.FENROBEXTokinetTestServer
{
    public class MtsShinseiAnkenTests
    {
        static MtsShinseiAnken NewAnken()
        {
            var a = new MtsShinseiAnken() { ShinseiBango = "20261214000012345", TetsuzukiID = "HM0500000100001" };
            a.ShinseiCtx.UserName = "user1";
            return a;
        }

        [Fact]
        public void ArrivalAcceptanceAndInquiryFollowTheWorkflow()
        {
            var a = NewAnken();
            int changes = 0;
            a.StatusChanged += (s, e) => changes++;

            a.DoTotatsuShori();
            Assert.True(a.IsTotatsu);
            Assert.Equal(WsShoriJokyoStatus.I22Totatsu, a.ShoriJokyo);

            a.DoJuryoShori();
            var res = a.GetSyoriJokyoResponse();
            Assert.Equal(WsShoriJokyoStatus.I30UketsukeKanryo, res.shoriJokyo);
            Assert.Equal(a.ShinseiBango, res.shinseiBango);
            Assert.True(res.uketsukeNengappiSpecified);
            Assert.Equal("12345", a.GetJuryoJohoResponse().uketsukeBangos.Single().homban);
            Assert.Equal(2, changes);

            // The procedure can only be completed once its processing has ended.
            Assert.False(a.CompleteTetsuzuki().status);
            a.DoTetsuzukiSyuryo();
            Assert.True(a.CompleteTetsuzuki().status);
        }

        [Fact]
        public void ServerControlFaultRejectsArrivalWithItsErrorStatus()
        {
            var a = NewAnken();
            a.ServerControl = new MtsServerControl() { TotatsuFault = new MtTotatsuFault() { OccurrenceStatus = 20, ErrorStatus = 3 } };

            a.DoTotatsuShori();

            Assert.False(a.IsTotatsu);
            Assert.Equal(3, a.GetTotasuJohoResponse().uketsukeKekka);
            Assert.Equal(WsShoriJokyoStatus.I53ChushiKyakka, a.ShoriJokyo);
        }

        [Fact]
        public void PaymentIsFoundOnlyByItsNumberAndConfirmationNumber()
        {
            var a = NewAnken();
            Assert.Equal("0", a.NofuJokyo);
            a.PublishAddNofuJoho(5000);

            var n = a.NofuJohoItems.Single();
            Assert.Equal("1", a.NofuJokyo);
            Assert.Same(n, a.GetNofuJoho(n.NofuBango, n.KakuninBango));
            Assert.Null(a.GetNofuJoho(n.NofuBango, "x"));
            Assert.Equal(5000m, a.GetNofuJohoResponse().Single().nofuGaku);
        }

        [Fact]
        public void CaseSurvivesTheManagersXmlStore()
        {
            var a = NewAnken();
            a.RenkenID = "r1";
            a.DoTotatsuShori();
            a.DoJuryoShori();
            a.PublishAddNofuJoho(1200);
            a.PublishOshirase(2, "補正してください", null);
            Assert.Equal(WsShoriJokyoStatus.I40Hoseimachi, a.ShoriJokyo);

            var b = new MtsShinseiAnken();
            b.SetXElementValues(new XElement("ShinseiAnken", a.GetXElementValues()));

            Assert.Equal(a.ShinseiBango, b.ShinseiBango);
            Assert.Equal("r1", b.RenkenID);
            Assert.Equal("user1", b.ShinseiCtx.UserName);
            Assert.Equal(WsShoriJokyoStatus.I40Hoseimachi, b.ShoriJokyo);
            Assert.True(b.IsTotatsu);
            Assert.Equal("12345", b.GetJuryoJohoResponse().uketsukeBangos.Single().homban);
            Assert.Equal(a.NofuJohoItems.Single().NofuBango, b.NofuJohoItems.Single().NofuBango);
            Assert.Equal("補正してください", b.GetOshiraseResponse(1).oshiraseNaiyo);
        }

        [Fact]
        public void SiteManagerReadsTheOfficesOfTheKindsFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), "p043-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "information_b"));
            File.WriteAllText(Path.Combine(root, "information_b", "site_information.csv"),
                "1,01,20260101,,,\r\n1,0101,東京都,東京法務局,20000101,99999999\r\n2,0102,東京都,板橋出張所,20000101,99999999\r\n",
                Encoding.GetEncoding(932));
            try
            {
                var set = new TokishoSiteManager(root).GetSiteSetByKubun(TokishoSiteSetKubun.Shogyo);
                Assert.Equal("板橋出張所", set.GetTokishoName("0102"));
                Assert.Equal(2, set.Count());
                Assert.Equal(string.Empty, set.GetTokishoName("9999"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
