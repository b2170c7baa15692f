/*
 * Runs the LTokinetDownloader program against a local HTTP server that plays the resource feed and
 * two site lists, then checks where a good list is stored and how a broken one is reported. Each
 * test sets XDG_DATA_HOME to its own temporary root, and the stored folder is asserted to lie
 * under it; Dispose restores the variable and removes the root. A test binds an HttpListener to a
 * free port and serves it with Serve. It points the feed setting at that server through
 * WithFeedSetting, then calls RunDownloader, which hands a session file to the program and reads
 * the result back from it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Text;
using System.Threading;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using JalsaLia.Util.Zip;
using Xunit;

namespace Legal.Tests.LegalG2Bridge
{
    /// <summary>
    /// The resource folders lie under the user's folders (SymbolMap.xml), pointed here at a folder
    /// of the test's own (see G2ENVTests); the downloader started from the test inherits
    /// them.
    /// </summary>
    [Collection("UserFolders")]
    public class TokinetDownloaderTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives each test instance its own root, which Dispose deletes whole.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "TokinetDownloaderTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved before the constructor overwrites it, so Dispose can put the old value back (null
        /// removes the variable).
        /// </summary>
        private readonly string _oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public TokinetDownloaderTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldData);
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        /// <summary>
        /// This text is the good site list; the tests compare the stored site_information.csv with
        /// it character for character.
        /// </summary>
        internal const string SiteCsv = "1,3,20240401,0,0,0\r\n1,0101,東京都,東京法務局,20000101,99999999,,\r\n";

        /// <summary>
        /// Serves from 127.0.0.1 the resource feed, whose entries point at this server, a good site
        /// list (不動産, f.csv) and a broken one (商業, b.csv) until the listener stops; counts the
        /// requests for the site lists.
        /// </summary>
        internal static Thread Serve(HttpListener listener, string baseUrl, int[] siteRequests)
        {
            var t = new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext ctx;
                    // GetContext throws once the listener is stopped or disposed; the catch then
                    // ends the loop and the thread.
                    try { ctx = listener.GetContext(); } catch { return; }
                    string body;
                    // The feed holds two entries, information_f and information_b, whose links
                    // point back at this server's f.csv and b.csv.
                    if (ctx.Request.Url.AbsolutePath.EndsWith("/feed.xml"))
                    {
                        body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><feed xmlns=\"http://www.w3.org/2005/Atom\">"
                            + "<title>t</title><id>urn:t</id><updated>2024-04-01T00:00:00Z</updated>"
                            + Entry("information_f", baseUrl + "f.csv") + Entry("information_b", baseUrl + "b.csv") + "</feed>";
                    }
                    else
                    {
                        // Every request that isn't for the feed counts, whether for f.csv or
                        // b.csv; the increment is atomic because the test thread reads the count.
                        Interlocked.Increment(ref siteRequests[0]);
                        // Any other path gets an HTML page, which the downloader has to refuse as
                        // a broken list.
                        body = ctx.Request.Url.AbsolutePath.EndsWith("/f.csv") ? SiteCsv : "<html>maintenance</html>";
                    }
                    // Bodies are sent in code page 932, and the tests read the stored CSV back
                    // with the same encoding before comparing.
                    byte[] bytes = Encoding.GetEncoding(932).GetBytes(body);
                    // The length is set before the body is written, so the response goes out with
                    // a fixed Content-Length.
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
            t.IsBackground = true;
            t.Start();
            return t;
        }

        internal static string Entry(string name, string url)
        {
            // Builds one Atom entry: its id ends with the given name, and its link holds the URL
            // to fetch.
            return "<entry><id>http://www.legal.co.jp/id/Fenrobex/Resource/Site/" + name + "</id><title>" + name + "</title>"
                + "<updated>2024-04-01T00:00:00Z</updated><link href=\"" + url + "\"/></entry>";
        }

        internal static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port; the port is read, then released so
            // HttpListener can bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Points the resource feed setting at the local server for the length of the test.
        /// </summary>
        internal static void WithFeedSetting(string feedUrl, Action body)
        {
            string path = TokinetDemoSetting.GetTokinetDemoSettingPath();
            string dir = Path.GetDirectoryName(path);
            // Records whether this call had to make the folder, so that only a folder it made is
            // removed afterward.
            bool madeDir = !Directory.Exists(dir);
            // A null here means no settings file existed, so the finally block deletes the file
            // instead of restoring it.
            string saved = File.Exists(path) ? File.ReadAllText(path) : null;
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, "<LTokinetDemoSetting><LegalFenrobexURL>" + feedUrl + "</LegalFenrobexURL></LTokinetDemoSetting>");
            try { body(); }
            finally
            {
                if (saved == null) File.Delete(path); else File.WriteAllText(path, saved);
                if (madeDir) Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Starts LTokinetDownloader (beside this assembly) on a session of one request, as
        /// ResourceUpdateManager does, and reads back the session's result.
        /// </summary>
        private static UpdateResult RunDownloader(DownloadResourceType type)
        {
            // The request goes into this file and the session result is read back from the same
            // path after the program exits.
            string sessionFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var session = new UpdateRequestSession();
            // There is exactly one request, so Assert.Single below expects exactly one result.
            session.Requests.Add(new UpdateRequest() { ResourceType = type, UpdateTarget = DownloadResourceUpdateTarget.ShareLocal, UpdateMode = DownloadResourceUpdateMode.Compare });
            session.Save(sessionFile);
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LTokinetDownloader.exe");
            // The exe has to lie beside the test assembly; the argument names the action and
            // passes the session path in quotes.
            using (var p = Process.Start(exe, "/Action=更新 /SessionFile=\"" + sessionFile + "\""))
            {
                // Waits up to 60 seconds; a timeout or a nonzero exit code fails the test before
                // the result is read.
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
            }
            session.LoadResult(sessionFile);
            File.Delete(sessionFile);
            return Assert.Single(session.Results);
        }

        [Fact]
        public void DownloaderFetchesTheSiteListIntoTheLocalResourceFolder()
        {
            // The port is free only at the moment of probing; the listener binds it right after.
            int port = FreePort();
            string baseUrl = "http://127.0.0.1:" + port + "/res/";
            var info = ResourceInfo.Create(DownloadResourceType.SiteFudosan);
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(baseUrl);
                listener.Start();
                // This test doesn't check the request count, so a fresh array nobody reads is
                // passed.
                Serve(listener, baseUrl, new int[1]);

                WithFeedSetting(baseUrl + "feed.xml", () =>
                {
                    var result = RunDownloader(DownloadResourceType.SiteFudosan);

                    // An empty message means success; otherwise the message becomes the text of
                    // the failure.
                    Assert.True(string.IsNullOrEmpty(result.Message), result.Message);
                    string folder = info.CurrentLocalResouceFolder;
                    Assert.StartsWith(Path.Combine(_root, "Legal"), folder);
                    // After.Link holds only the folder's name, not its full path.
                    Assert.Equal(Path.GetFileName(folder), result.After.Link);
                    Assert.Equal(SiteCsv, File.ReadAllText(Path.Combine(folder, "site_information.csv"), Encoding.GetEncoding(932)));
                    Assert.True(info.ShareFeed.Loaded);
                });
                listener.Stop();
            }
        }

        [Fact]
        public void TheFormZipKeepsOnlyTheListedRealEstateFormsUnder様式()
        {
            string src = Path.Combine(_root, "src");
            // Two form folders with an index.rdf each; the extraction is expected to keep only the
            // first id.
            foreach (string id in new[] { "HM0500000100001", "HM0000000000000" })
            {
                Directory.CreateDirectory(Path.Combine(src, "不動産", id));
                File.WriteAllText(Path.Combine(src, "不動産", id, "index.rdf"), "<a/>");
            }
            string zip = Path.Combine(_root, "Yoshiki.zip");
            // The source tree, with its Japanese folder names, is zipped through
            // ZipUtil.CreateZipFile932.
            ZipUtil.CreateZipFile932(zip, src);

            string dst = Path.Combine(_root, "dst");
            ResourceUpdateEngine.ExtractYoushiki(zip, dst, true);

            // Assert.Single fails if the second form's folder was extracted too, or if none was.
            Assert.Equal(Path.Combine(dst, "様式", "不動産", "HM0500000100001"), Assert.Single(Directory.GetDirectories(Path.Combine(dst, "様式", "不動産"))));
        }

        [Fact]
        public void ABrokenSiteListIsRefusedAndReportedInTheSessionResult()
        {
            int port = FreePort();
            string baseUrl = "http://127.0.0.1:" + port + "/res/";
            var info = ResourceInfo.Create(DownloadResourceType.SiteShogyo);
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(baseUrl);
                listener.Start();
                Serve(listener, baseUrl, new int[1]);

                WithFeedSetting(baseUrl + "feed.xml", () =>
                {
                    var result = RunDownloader(DownloadResourceType.SiteShogyo);

                    Assert.Equal(DownloadResourceType.SiteShogyo, result.ResourceType);
                    // The exact wording is compared, so any change to the downloader's message
                    // breaks this test.
                    Assert.Equal("構造が正しく無いため、ダウンロードを中止します", result.Message);
                    // After the refusal, the shared feed isn't marked loaded and no local folder
                    // is recorded.
                    Assert.False(info.ShareFeed.Loaded);
                    Assert.Null(info.CurrentLocalResouceFolder);
                });
                listener.Stop();
            }
        }
    }
}
