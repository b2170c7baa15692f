/*
 * Runs LMSIELauncher's MainForm on a local HTML page and checks what it does with it. When the
 * page has a form named postForm, the form submits it to its action, here an HttpListener on a
 * free port, then closes itself and leaves one browser window open. A page without that form
 * leaves an error in txtMsg and keeps the form open. RunForm hosts each form's message loop on a
 * background STA thread and reports whether the loop ended within the time given.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using LMSIELauncher;
using Xunit;

namespace Legal.Tests.LMSIELauncherTests
{
    /// <summary>
    /// The Browser collection keeps these tests from running in parallel with one another, which
    /// the window count below needs.
    /// </summary>
    [Collection("Browser")]
    public class MainFormTests
    {
        private static string WritePage(string body)
        {
            // The utf-8 meta tag decides how the non-ASCII value is encoded when posted, as the
            // expected body shows.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(path, "<html><head><meta charset=\"utf-8\"></head><body>" + body + "</body></html>");
            return path;
        }

        /// <summary>Runs the form's message loop on its own thread; true when the form closed itself in time.</summary>
        private static bool RunForm(MainForm form, int timeoutMs)
        {
            Thread t = new Thread(() => Application.Run(form));
            // The Windows Forms message loop, with its browser, runs on an STA thread.
            t.SetApartmentState(ApartmentState.STA);
            // A form that never closes must not keep the test run alive.
            t.IsBackground = true;
            t.Start();
            // Join returns false on timeout and leaves the thread running in the background.
            return t.Join(timeoutMs);
        }

        [Fact]
        public void PostFormIsSubmittedToItsActionAndTheFormCloses()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/pay/");
                listener.Start();
                string method = null, body = null;
                ManualResetEventSlim received = new ManualResetEventSlim();
                // Accepts one request, records its method and body, then signals the test.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        method = ctx.Request.HttpMethod;
                        using (StreamReader r = new StreamReader(ctx.Request.InputStream))
                            body = r.ReadToEnd();
                        ctx.Response.Close();
                        received.Set();
                    }
                    catch (Exception)
                    {
                        // The listener was closed before any request came.
                    }
                });
                // The value holds +, / and =, so the test can show each is percent-encoded in the
                // posted body.
                string page = WritePage("<form name=\"postForm\" method=\"post\" action=\"http://127.0.0.1:" + port + "/pay/\">"
                    + "<input type=\"hidden\" name=\"BILL\" value=\"a+b/c=\"><input type=\"hidden\" name=\"kind\" value=\"納付\"></form>");

                MainForm form = new MainForm { StartHTMLFile = page };
                // The browser windows are counted before the form runs, so the count afterward
                // shows just the one the form leaves open.
                int browsers = new Legal.MS.TLB.IE.ShellWindowsClass().Count;
                bool closed = RunForm(form, 30000);

                // The post may arrive after the form's loop has ended, so up to 5 more seconds are
                // allowed.
                Assert.True(received.Wait(5000));
                Assert.Equal("POST", method);
                // Percent-escapes come out as lowercase hex, and 納付 is sent as its UTF-8 bytes.
                Assert.Equal("BILL=a%2bb%2fc%3d&kind=%e7%b4%8d%e4%bb%98", body);
                Assert.True(closed);
                // The browser stays open on the payment site that the form was posted to.
                Assert.Equal(browsers + 1, new Legal.MS.TLB.IE.ShellWindowsClass().Count);
            }
        }

        [Fact]
        public void PageWithoutPostFormShowsTheErrorAndTheFormStays()
        {
            // The form exists but isn't named postForm, so no submission is expected.
            string page = WritePage("<form name=\"other\" action=\"http://127.0.0.1:1/\"></form>");
            MainForm form = new MainForm { StartHTMLFile = page };
            string message = null;
            bool open = false;
            // Queued after the form's own work for Shown, so it sees what that left.
            form.Shown += (s, e) => form.BeginInvoke(new Action(() =>
            {
                // Read on the form's UI thread, where the controls belong.
                message = form.Controls["txtMsg"].Text;
                open = form.Visible && !form.IsDisposed;
                // The test closes the form itself, so RunForm's join can return true.
                form.Close();
            }));

            Assert.True(RunForm(form, 30000));
            Assert.StartsWith("エラーが発生しました。", message);
            Assert.True(open);
        }
    }
}
