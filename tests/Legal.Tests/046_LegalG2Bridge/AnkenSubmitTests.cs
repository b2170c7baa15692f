/*
 * Runs AnkenSubmitEngine in the order its calls need: LoadSessionFile, PrepareSubmitters,
 * OpenTokinetWSSession, then Submit on each next submitter while HasNextSubmission is true. The
 * engine is disposed at the end of the using block. The form, the safe entry, the case folder and
 * the session file come from helpers of the package-rule tests. Two SOAP servers stand in for the
 * applicant-info and reception services. The application number is then read back from the session
 * and from index.rdf after both servers are closed.
 */
using System;
using System.IO;
using System.Xml.Linq;
using JalsaLia.Tokinet;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.G2Bridge.LTokinetSubmit;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.Tests.FENROBEXTokinet;
using Legal.Tests.LegalG2Bridge;
using Xunit;

namespace Legal.Tests.Legal046
{
    /// <summary>
    /// LTokinetSubmit's job below its window: the engine reads the session file, checks each application against
    /// its form's package rule and zips it, logs in with the applicant's password from the safe, sends it to the
    /// test server's URL on this machine and writes the application number back into the session and index.rdf.
    /// </summary>
    [Collection("Tokinet client")]
    public class AnkenSubmitTests
    {
        const string Ns = "xmlns:ns2=\"http://ws.reception.tokinet.fenrobex.go.jp/\"";

        [Fact]
        public void A_package_that_keeps_the_rules_is_sent_and_its_number_written_back()
        {
            // The form for this procedure is installed with the rules PackageRuleTests uses, so
            // the package check has rules to apply.
            YoshikiResource.Install("HM0501200110001", PackageRuleTests.Rules);
            TokinetShinseiUserSafe.AddTokinetShinseiUserID(new TokinetShinseiUserID { id = "user01", password = "pass-01" });
            // The case folder has one annex, a.pdf.
            string anken = PackageRuleTests.AnkenFolder("東京都千代田区　山田太郎", "a.pdf");
            string session = PackageRuleTests.Session("テスト", anken);

            var ep = WsTokinetEndPoint.TestSite;
            using (var misc = new TestSoapServer(ep.GetEndPointUrl(WsTokinetServiceType.ShinseiKyotsuService),
                "<ns2:retrieveShinseishaJohoResponse " + Ns + "><return>氏名=山田太郎</return></ns2:retrieveShinseishaJohoResponse>"))
            using (var app = new TestSoapServer(ep.GetEndPointUrl(WsTokinetServiceType.ShinseiAnkenUketsukeService),
                "<ns2:submitShinseiAnkenResponse " + Ns + "><return><status>0</status><shinseiBango>20261214000000001</shinseiBango>" +
                "<saishuKoshinNichiji>2026-12-14T10:00:00</saishuKoshinNichiji></return></ns2:submitShinseiAnkenResponse>"))
            {
                // The whole submission runs with the download feed setting pointed at port 9 on
                // this machine.
                TokinetDownloaderTests.WithFeedSetting("http://127.0.0.1:9/feed.xml", () =>
                {
                    using (var engine = new AnkenSubmitEngine())
                    {
                        engine.LoadSessionFile(session);
                        engine.PrepareSubmitters();
                        engine.OpenTokinetWSSession();
                        while (engine.Ankens.HasNextSubmission())
                        {
                            engine.Ankens.GetNextSubmitter().Submit();
                        }
                    }
                });
                // The stored password reached the applicant-info service, and the reception server
                // saw a submitShinseiAnken call.
                Assert.Contains("pass-01", misc.RequestBody);
                Assert.Contains("submitShinseiAnken", app.RequestBody);
            }

            XElement result = XElement.Load(session).Element("Results").Element("Result");
            Assert.Equal("A-1", result.Element("AnkenID").Value);
            // The session's result element is spelled sinseiBangou; its value must equal the
            // number in the reception server's canned answer.
            Assert.Equal("20261214000000001", result.Element("sinseiBangou").Value);
            Assert.Equal("20261214000000001", SdsAnkenFolder.Open(anken).ShinseiFolder.IndexRdf.KanriJoho.ShinseiBango);
        }
    }
}
