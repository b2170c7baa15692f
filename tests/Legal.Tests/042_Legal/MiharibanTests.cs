using System;
using System.IO;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel.Mihariban;
using Legal.Tests.LegalG2Bridge;
using Legal.Tokinet.Model.Mihariban;
using Xunit;

namespace Legal.Tests.Legal042
{
    /// <summary>
    /// The watchman's settings (MiharibanOption, in its settings file under the user folders) and
    /// the news feed rule it tells new notices by (FenrobexNewsFeed / LegalNewsFeed).
    /// </summary>
    [Collection("UserFolders")]
    public class MiharibanTests
    {
        public MiharibanTests()
        {
            G2Folders.Use();
            if (File.Exists(G2ConnectionPath.MiharibanLocalSetttingFilePath))
            {
                File.Delete(G2ConnectionPath.MiharibanLocalSetttingFilePath);
            }
        }

        [Fact]
        public void Option_SavedAndLoaded_KeepsTheSettingsAndTheWatchedStatuses()
        {
            var option = new MiharibanOption();
            option.WebCheck = false;
            option.ClientOnly = false;
            option.CommunicateTime = "00:30";
            option.Interval = "02:00";
            option.WhatsNew = false;
            foreach (var item in option.SyoriJokyos)
            {
                if (item.Code == 21) item.Value = false;
                if (item.Code == 20) item.Value = true;
            }
            option.Save();

            var loaded = new MiharibanOption();
            loaded.Load();
            Assert.False(loaded.WebCheck);
            Assert.False(loaded.ClientOnly);
            Assert.Equal("00:30", loaded.CommunicateTime);
            Assert.Equal("02:00", loaded.Interval);
            Assert.False(loaded.WhatsNew);
            Assert.True(loaded.CheckSyoriJokyo(20));
            Assert.False(loaded.CheckSyoriJokyo(21));
            Assert.True(loaded.CheckSyoriJokyo(30));
        }

        [Fact]
        public void Option_WithoutFile_WatchesTheDefaultStatusesOnly()
        {
            var option = new MiharibanOption();
            option.Load();
            Assert.True(option.WebCheck);
            Assert.True(option.CheckSyoriJokyo(21));
            Assert.False(option.CheckSyoriJokyo(20));
            // A code the option does not list is never reported.
            Assert.False(option.CheckSyoriJokyo(99));
        }

        [Fact]
        public void Option_BrokenFile_ReportsNoStatus()
        {
            string path = G2ConnectionPath.MiharibanLocalSetttingFilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<MiharibanOption><WebCheck>false</WebCheck></MiharibanOption>");

            var option = new MiharibanOption();
            option.Load();
            Assert.False(option.CheckSyoriJokyo(21));
            Assert.Empty(option.SyoriJokyos);
        }

        [Fact]
        public void NewsFeed_LatestDate_CountsOnlyItemsInsideTheirPublicationWindow()
        {
            string today = DateTime.Today.ToString("yyyyMMdd");
            string future = DateTime.Today.AddDays(3).ToString("yyyyMMdd");
            string past = DateTime.Today.AddDays(-3).ToString("yyyyMMdd");
            string rss =
                "<rss version=\"2.0\"><channel><title>t</title><link>http://127.0.0.1/</link><description>d</description>" +
                Item("notyet", "Wed, 10 Dec 2025 10:00:00 GMT", future, "99999999") +
                Item("ended", "Tue, 09 Dec 2025 10:00:00 GMT", "00000000", past) +
                Item("shown", "Mon, 01 Dec 2025 10:00:00 GMT", "00000000", today) +
                Item("older", "Sat, 01 Nov 2025 10:00:00 GMT", "", "") +
                "</channel></rss>";
            string file = Path.Combine(Path.GetTempPath(), "feed_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, rss);
            try
            {
                var feed = new LegalNewsFeed();
                feed.Load(file);
                Assert.Equal(new DateTime(2025, 12, 1, 10, 0, 0), feed.SaishuKoshinNichiji);
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static string Item(string title, string pubDate, string start, string end)
        {
            return "<item><title>" + title + "</title><pubDate>" + pubDate + "</pubDate>" +
                "<start_date>" + start + "</start_date><end_date>" + end + "</end_date></item>";
        }
    }
}
