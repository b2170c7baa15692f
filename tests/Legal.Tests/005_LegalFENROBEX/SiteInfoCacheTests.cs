/*
 * Points XDG_DATA_HOME at a new temporary folder for each test and serves an Atom feed and a code
 * page 932 site list from a local HttpListener. GetSiteName lookups then run while
 * TokinetDownloaderTests.WithFeedSetting aims the feed setting at that server. Midway through, the
 * test rewrites every downloaded site_information.csv under the Legal folder, so the later lookups
 * show which names come from the cache and which from the file.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Legal.FENROBEX.Site;
using Legal.Tests.LegalG2Bridge;
using Xunit;

namespace Legal.Tests.LegalFENROBEX
{
    /// <summary>
    /// SiteInfoCacheManager looks a registry office's name up in the latest downloaded site list of
    /// its kind (here 地図, information_m, served from 127.0.0.1 through ResourceUpdateManager) and
    /// keeps each name it found.
    /// </summary>
    [Collection("UserFolders")]
    public class SiteInfoCacheTests : IDisposable
    {
        /// <summary>
        /// The first line is a header. In each later row the second field is the code and the
        /// fourth is the name GetSiteName returns for it, so 0201 gives 札幌法務局 and AB05 gives
        /// 旭川地方法務局.
        /// </summary>
        private const string ChizuCsv = "1,3,20240401,0,0,0\r\n1,0201,北海道,札幌法務局,20000101,99999999,,\r\n2,AB05,北海道,旭川地方法務局,20000101,99999999,,\r\n";

        private readonly string _root = Path.Combine(Path.GetTempPath(), "SiteInfoCacheTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Kept so that Dispose can put the variable back as it was; a null value there removes it
        /// again.
        /// </summary>
        private readonly string _oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public SiteInfoCacheTests()
        {
            // The variable belongs to the whole process, which is why this class sits in the
            // UserFolders collection, whose tests xUnit does not run in parallel with each other.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldData);
            // The constructor does not create the folder, so it exists only if something was
            // written under it; Delete would throw otherwise.
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Fact]
        public void NamesComeFromTheDownloadedListAndFoundOnesAreKept()
        {
            // HttpListener prefixes must end with a slash, hence the trailing one.
            string baseUrl = "http://127.0.0.1:" + TokinetDownloaderTests.FreePort() + "/site/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(baseUrl);
                listener.Start();
                // The listener is started before Serve, since GetContext on a listener that is not
                // listening throws and would end the serving thread at once.
                Serve(listener, baseUrl);

                TokinetDownloaderTests.WithFeedSetting(baseUrl + "feed.xml", () =>
                {
                    Assert.Equal("札幌法務局", SiteInfoCacheManager.GetSiteName(SiteInformationKubun.Chizu, "0201"));
                    // Codes compare without regard to case.
                    Assert.Equal("旭川地方法務局", SiteInfoCacheManager.GetSiteName(SiteInformationKubun.Chizu, "ab05"));
                    // An unknown code and an empty code both give an empty string, not null.
                    Assert.Equal(string.Empty, SiteInfoCacheManager.GetSiteName(SiteInformationKubun.Chizu, "9999"));
                    Assert.Equal(string.Empty, SiteInfoCacheManager.GetSiteName(SiteInformationKubun.Chizu, ""));

                    // The list changes under the cache: a name found before stays, a new code is read from the file.
                    foreach (string csv in Directory.GetFiles(Path.Combine(_root, "Legal"), "site_information.csv", SearchOption.AllDirectories))
                        File.WriteAllText(csv, "1,3,20240401,0,0,0\r\n1,0201,北海道,別名,20000101,99999999,,\r\n3,0301,北海道,函館地方法務局,20000101,99999999,,\r\n", Encoding.GetEncoding(932));
                    Assert.Equal("札幌法務局", SiteInfoCacheManager.GetSiteName(SiteInformationKubun.Chizu, "0201"));
                    Assert.Equal("函館地方法務局", SiteInfoCacheManager.GetSiteName(SiteInformationKubun.Chizu, "0301"));
                });
                // Stopping makes the pending GetContext throw, which the serving thread catches
                // and then returns.
                listener.Stop();
            }
        }

        /// <summary>Serves the resource feed (one entry, information_m) and its site list.</summary>
        private static void Serve(HttpListener listener, string baseUrl)
        {
            var t = new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    // A path ending in /feed.xml gets the feed, whose single entry points at
                    // m.csv; every other path, m.csv included, gets ChizuCsv.
                    string body = ctx.Request.Url.AbsolutePath.EndsWith("/feed.xml")
                        ? "<?xml version=\"1.0\" encoding=\"utf-8\"?><feed xmlns=\"http://www.w3.org/2005/Atom\">"
                            + "<title>t</title><id>urn:t</id><updated>2024-04-01T00:00:00Z</updated>"
                            + TokinetDownloaderTests.Entry("information_m", baseUrl + "m.csv") + "</feed>"
                        : ChizuCsv;
                    byte[] bytes = Encoding.GetEncoding(932).GetBytes(body);
                    // The length is set before the first write because the headers go out with it.
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
            t.IsBackground = true;
            t.Start();
        }
    }
}
