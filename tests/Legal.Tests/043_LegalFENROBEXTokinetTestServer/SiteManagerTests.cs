/*
 * Tests that the test server's site managers read a CSV list, written in code page 932 under a
 * kind's subfolder of a given root, and look names up by code. Each test makes its own folder in
 * the temp path and deletes it afterwards. An unknown code gives an empty string.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.TestServer.Resources.FenrobexSC;
using Legal.FENROBEX.Tokinet.TestServer.Resources.Site;
using Legal.Tests.JalsaLiaUtil;
using Xunit;

namespace Legal.Tests.FENROBEXTokinetTestServer
{
    /// <summary>
    /// The test server's site lists (its Resource\Site_inf folder), the registry offices it hands to the client.
    /// </summary>
    public class SiteManagerTests
    {
        [Fact]
        public void SiteManagerReadsTheOfficesOfTheKindsFolder()
        {
            // A fresh GUID folder per run keeps runs from reading each other's lists.
            string root = Path.Combine(Path.GetTempPath(), "p043-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "information_b"));
            // Three lines are written but Count is expected to be 2, so the leading row is not
            // taken as an office.
            File.WriteAllText(Path.Combine(root, "information_b", "site_information.csv"),
                "1,01,20260101,,,\r\n1,0101,東京都,東京法務局,20000101,99999999\r\n2,0102,東京都,板橋出張所,20000101,99999999\r\n",
                Encoding.GetEncoding(932));
            try
            {
                // The Shogyo kind is expected to read the list from the information_b subfolder.
                var set = new TokishoSiteManager(root).GetSiteSetByKubun(TokishoSiteSetKubun.Shogyo);
                Assert.Equal("板橋出張所", set.GetTokishoName("0102"));
                Assert.Equal(2, set.Count());
                // A code that is not in the list gives string.Empty, not null.
                Assert.Equal(string.Empty, set.GetTokishoName("9999"));
            }
            finally
            {
                // This runs in finally, so a failed assertion still removes the folder.
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ServiceCenterSetNamesTheCenterOfItsCode()
        {
            using (var t = new TempDir())
            {
                Directory.CreateDirectory(t.Combine("information_sc"));
                File.WriteAllText(t.Combine("information_sc", "service_center_information.csv"),
                    "2,01,20260101,,,,,\r\n1,S01,0101,東京都,東京サービスセンター,20000101,99999999\r\n",
                    Encoding.GetEncoding(932));
                // The Fudosan kind of the service-center manager reads information_sc.
                var set = new FenrobexSCSiteManager(t.Path).GetSiteSetByKubun(TokishoSiteSetKubun.Fudosan);
                Assert.Equal("東京サービスセンター", set.GetFenrobexSCName("S01"));
                Assert.Equal(string.Empty, set.GetFenrobexSCName("S99"));
            }
        }
    }
}
