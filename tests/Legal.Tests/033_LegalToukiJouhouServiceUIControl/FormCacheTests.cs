/*
 * Tests the logout form cache, a saved browser form with URL, cookie and repeated input values.
 * The form is loaded from XML, saved back, and replayed as a POST to a local HttpListener.
 * LogoutCache reads a fixed file under the temp folder, posts its form on Logout and deletes the
 * file; the navigator engine's Terminate triggers the same logout. The server side waits for one
 * request on a background task, so each test starts serving before triggering the logout and waits
 * at most ten seconds.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms;
using Xunit;

namespace Legal.Tests.TJSNavigator
{
    /// <summary>
    /// The logout form saved by the navigator, replayed later outside the browser.
    /// </summary>
    public class FormCacheTests
    {
        /// <summary>
        /// Contents holds the form inputs in document order, with k repeated to test multi-valued
        /// fields.
        /// </summary>
        private static string CacheXml(string url)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<BrowserHtmlForm>"
                + "<Url>" + url + "</Url><Cookie>sid=S1; lang=ja</Cookie>"
                + "<Contents><teikyoToken>T1</teikyoToken><k>a</k><k>b</k></Contents></BrowserHtmlForm>";
        }

        private static string LogoutCachePath()
        {
            // This is the fixed path LogoutCache reads, and the tests write it directly before a
            // logout.
            return Path.Combine(Path.GetTempPath(), @"Legal\TJS\FormCache\Logout.xml");
        }

        [Fact]
        public void SavedFormLoadsBackWithRepeatedInputs()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, CacheXml("https://example.test/form"));
            try
            {
                BrowserHtmlFormCache cache = BrowserHtmlFormCache.Load(file);
                Assert.Equal("https://example.test/form", cache.Url);
                Assert.Equal("sid=S1; lang=ja", cache.Cookie);
                // Get joins repeated values with commas, while GetValues below keeps them
                // separate.
                Assert.Equal("a,b", cache.Contents.Get("k"));

                // A save and reload must keep the order and the repeats of every input.
                cache.Save(file);
                BrowserHtmlFormCache again = BrowserHtmlFormCache.Load(file);
                Assert.Equal(cache.Url, again.Url);
                Assert.Equal(cache.Cookie, again.Cookie);
                Assert.Equal(new[] { "a", "b" }, again.Contents.GetValues("k"));
                Assert.Equal("T1", again.Contents.Get("teikyoToken"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Serves one request on 127.0.0.1 and hands back its method, content type, body and cookie.
        /// </summary>
        private static Task<string[]> ServeOnce(HttpListener listener)
        {
            // GetContext blocks until a request arrives, so it runs on a pool thread while the
            // test triggers the logout.
            return Task.Run(() =>
            {
                HttpListenerContext ctx = listener.GetContext();
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                string[] got = { ctx.Request.HttpMethod, ctx.Request.ContentType, body, ctx.Request.Headers["Cookie"] };
                ctx.Response.StatusCode = 200;
                // Closing the response completes the exchange, so the posting side gets its 200
                // and finishes.
                ctx.Response.Close();
                return got;
            });
        }

        private static HttpListener StartListener(out string url)
        {
            // Binding to port 0 lets the OS pick a free port, which is released and then given to
            // the HttpListener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/logout-confirm";
            HttpListener listener = new HttpListener();
            // HttpListener prefixes must end with a slash, and this root prefix also covers the
            // /logout-confirm path in the cached URL.
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            return listener;
        }

        [Fact]
        public async Task LogoutReplaysTheCachedFormAndDropsTheCache()
        {
            string url;
            using (HttpListener listener = StartListener(out url))
            {
                Task<string[]> served = ServeOnce(listener);
                File.WriteAllText(LogoutCachePath(), CacheXml(url));
                Assert.True(LogoutCache.ExistCache());
                LogoutCache cache = LogoutCache.Load();
                Assert.Equal("T1", cache.TeikyoToken);
                cache.Logout();

                // WhenAny against a ten-second delay turns a logout that never posts into a failed
                // assertion instead of an await that never returns.
                Assert.Same(served, await Task.WhenAny(served, Task.Delay(10000)));
                string[] req = await served;
                Assert.Equal("POST", req[0]);
                Assert.Equal("application/x-www-form-urlencoded", req[1]);
                // The body keeps input order and repeats k once per value, and the cached cookie
                // string arrives as the Cookie header.
                Assert.Equal("teikyoToken=T1&k=a&k=b", req[2]);
                Assert.Contains("sid=S1", req[3]);
                Assert.Contains("lang=ja", req[3]);
                // Logout deletes the cache file, after which Load returns null.
                Assert.False(LogoutCache.ExistCache());
                Assert.Null(LogoutCache.Load());
            }
        }

        /// <summary>
        /// The real-estate navigator as its window hosts it: a request runs with its own download
        /// file, and closing the engine logs out of the site with the cached form.
        /// </summary>
        [Fact]
        public async Task NavigatorEngineRunsARequestAndLogsOutOnTerminate()
        {
            string url;
            using (HttpListener listener = StartListener(out url))
            using (TJSFudousanNavigatorControl control = new TJSFudousanNavigatorControl())
            {
                ITJSFudousanNavigatorEngine engine = control.Engine;
                engine.Init();
                // After Init alone the reason stays NoInit until a request is navigated.
                Assert.Equal(TJSNavigationFinishReason.NoInit, engine.NavigationFinishReason);

                string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                engine.DownloadContentsDirectory = dir;
                engine.NavigationStartUrl = "about:blank";
                TJSSeikyuuCtx ctx = new TJSSeikyuuCtx();
                ctx.SeikyuuID = "R1";
                ctx.FudousanJikou = new TJSFudousanSeikyuuJikou();
                ctx.FudousanJikou.SyozaiCtx.SyozaiText = "東京都千代田区一番町";
                engine.Navigate(ctx);
                Assert.Equal(TJSNavigationFinishReason.InNavigation, engine.NavigationFinishReason);
                // The download file is named after the request's SeikyuuID inside
                // DownloadContentsDirectory.
                Assert.Equal(Path.Combine(dir, "R1.pdf"), engine.DownloadedContentsFilePath);

                Task<string[]> served = ServeOnce(listener);
                // Written after Navigate, so the logout run by Terminate uses the cache present
                // when the engine closes.
                File.WriteAllText(LogoutCachePath(), CacheXml(url));
                engine.Terminate();
                Assert.Same(served, await Task.WhenAny(served, Task.Delay(10000)));
                Assert.Equal("teikyoToken=T1&k=a&k=b", (await served)[2]);
                Assert.False(LogoutCache.ExistCache());
            }
        }
    }
}
