using System;
using System.IO;
using System.Xml.Linq;
using Legal.Tests.JalsaLiaUtil;
using Legal.Tokinet.Anken;
using Xunit;

namespace Legal.Tests.LegalTokinet
{
    /// <summary>
    /// The /SessionFile that LTokinetAnken reads before every case screen (Requests/Request).
    /// </summary>
    public class AnkenSessionTests
    {
        [Fact]
        public void Load_ReadsEachRequestOfTheSessionFile()
        {
            using (var t = new TempDir())
            {
                string file = t.Combine("session.xml");
                new XElement("Session",
                    new XElement("Requests",
                        new XElement("Request",
                            new XElement("UserID", "user1"),
                            new XElement("AnkenFolder", @"C:\Anken\1"),
                            new XElement("AnkenMei", "案件A"),
                            new XElement("ShinseiBi", "2026-04-01T00:00:00"),
                            new XElement("Nofugaku", "1500"),
                            new XElement("ToukiKubun", "5"),
                            new XElement("ShokaiUketsukeBangos",
                                new XElement("ShokaiUketsukeBango", "100"),
                                new XElement("ShokaiUketsukeBango", "101"))),
                        new XElement("Request",
                            new XElement("AnkenFolder", @"C:\Anken\2"))),
                    new XElement("Results")).Save(file);

                var session = new AnkenSession();
                session.Load(file);

                Assert.Equal(2, session.Requests.Count);
                AnkenRequest first = session.Requests[0];
                Assert.Equal("user1", first.UserID);
                Assert.Equal(@"C:\Anken\1", first.AnkenFolder);
                Assert.Equal("案件A", first.AnkenMei);
                Assert.Equal(new DateTime(2026, 4, 1), first.ShinseiBi);
                Assert.Equal(1500m, first.Nofugaku);
                Assert.Equal(new[] { "100", "101" }, first.ShokaiUketsukeBangos);
                // The endorsement names the surveyor title for kubun 5.
                Assert.Contains("土地家屋調査士", first.GetOkugaki("受領書"));

                AnkenRequest second = session.Requests[1];
                Assert.Equal(@"C:\Anken\2", second.AnkenFolder);
                Assert.Null(second.ShinseiBi);
                Assert.Equal(string.Empty, second.UserID);
            }
        }

        [Fact]
        public void Load_MissingFile_Throws()
        {
            var session = new AnkenSession();
            Assert.Throws<FileNotFoundException>(() => session.Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml")));
        }
    }
}
