/*
 * Writes application XML around a given body, loads it into ShinseiDataAnalyzer and checks the
 * values GetKeyValue returns for named keys.
 */
using System.IO;
using Legal.Tests.JalsaLiaUtil;
using Legal.Tokinet.Anken.Shinsei;
using Xunit;

namespace Legal.Tests.LegalTokinet
{
    /// <summary>
    /// The application data that the stamp and attachment sheets are filled from (through the
    /// embedded character-mapping stylesheets).
    /// </summary>
    public class ShinseiDataAnalyzerTests
    {
        private static ShinseiDataAnalyzer Load(TempDir t, string body)
        {
            string file = t.Combine("shinsei.xml");
            // The body goes inside 申請書情報 under the 申請書 root, the nesting the analyzer reads from.
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?><申請書><申請書情報>" + body + "</申請書情報></申請書>");
            var a = new ShinseiDataAnalyzer();
            a.Load(file);
            return a;
        }

        [Fact]
        public void GetKeyValue_ReadsTheOfficeAndTheFirstApplicantRole()
        {
            using (var t = new TempDir())
            {
                var a = Load(t, "<宛先登記所><宛先登記所名>東京法務局</宛先登記所名></宛先登記所>"
                    + "<義務者><名義人情報><住>大阪市</住><氏>乙野</氏></名義人情報></義務者>"
                    + "<権利者><名義人情報><住>東京都</住><氏>甲野</氏><代>代表甲野</代></名義人情報>"
                    + "<名義人情報><住>横浜市</住><氏>丙野</氏></名義人情報></権利者>");

                Assert.Equal("東京法務局", a.GetKeyValue("AtesakiTokishomei"));
                // 権利者 comes before 義務者 in the role order; more than one holder adds "ほか".
                Assert.StartsWith("甲野　代表甲野", a.GetKeyValue("ShinseininShimeiMeisho"));
                Assert.EndsWith("ほか", a.GetKeyValue("ShinseininShimeiMeisho"));
                Assert.StartsWith("東京都", a.GetKeyValue("ShinseininJusho"));
            }
        }

        [Fact]
        public void GetKeyValue_CommissioningPartyNameComesFirst_AndNothingLoadedGivesEmpty()
        {
            using (var t = new TempDir())
            {
                var a = Load(t, "<嘱託者><嘱託者氏名>某市長</嘱託者氏名></嘱託者><権利者><名義人情報><氏>甲野</氏></名義人情報></権利者>");
                // The key is given in lower case and still matches, and the 嘱託者 name is returned
                // instead of the 権利者 one.
                Assert.Equal("某市長", a.GetKeyValue("shinseininshimeimeisho"));
            }
            // With nothing loaded, a key returns an empty string rather than null.
            Assert.Equal(string.Empty, new ShinseiDataAnalyzer().GetKeyValue("atesakitokishomei"));
        }
    }
}
