/*
 * Drives WebPayment.LaunchWebPaymentSite end to end against a TestSoapServer on the
 * ShinseiKyotsuService test-site URL, which replies with a fixed response, and an HttpListener
 * that plays the payment site. The test first stores an applicant in the safe. It then writes a
 * client config naming the payment server and clears TokinetClinetSettings' cached fields by
 * reflection, so that file is read. It checks the encrypted value returned, the password sent in
 * the SOAP security header, the poster page written to the temp folder, and the body posted to the
 * payment URL. The finally block deletes the config and clears the cache again, so later tests
 * find the file absent.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using JalsaLia.Tokinet;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.Tests.FENROBEXTokinet;
using Xunit;

namespace Legal.Tests.LegalG2Bridge
{
    /// <summary>
    /// The test needs the user's folders (the applicants' safe, "UserFolders"), the test server's
    /// URL (the SOAP call, "Tokinet test server") and the client settings file, which 041's
    /// tests read as absent. A class joins one collection only, so this one runs apart from all
    /// the others.
    /// </summary>
    [CollectionDefinition("WebPayment", DisableParallelization = true)]
    public class WebPaymentCollection
    {
    }

    [Collection("WebPayment")]
    public class WebPaymentTests
    {
        /// <summary>Reads TokinetClinetSettings' file again on the next call (it is read once a process).</summary>
        private static void ReloadClientSettings()
        {
            // Both fields are private statics; if either is renamed, GetField returns null and
            // this line throws.
            typeof(TokinetClinetSettings).GetField("_bEvalConfig", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            typeof(TokinetClinetSettings).GetField("_confDocInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void LaunchWebPaymentSite_WritesThePosterPageAndTheLauncherPostsTheBill()
        {
            G2Folders.Use();
            // The applicant's id is matched by the UserName on the trace below, and its password
            // must appear in the SOAP request.
            TokinetShinseiUserSafe.AddTokinetShinseiUserID(new TokinetShinseiUserID { id = "shinsei01", password = "pass-01" });

            // Takes a free port, then releases it for the payment listener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string payUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/pay/";
            probe.Stop();
            string configPath = Path.GetFullPath(@"C:\Legal\LTokinetClientConfig.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(configPath));
            // BaseUrl is the only setting given; the test expects the poster page's form action to
            // be exactly this URL.
            File.WriteAllText(configPath, "<LTokinetClientConfig><WebPaymentServer BaseUrl=\"" + payUrl + "\" /></LTokinetClientConfig>");
            // Without this reset, settings cached earlier in the process would hide the new file.
            ReloadClientSettings();

            // The response's encryptedNofuJokyo value is what the result, the poster page and the
            // posted body are all compared with.
            const string resp =
                "<ns2:encryptNofuJohoResponse xmlns:ns2=\"http://ws.reception.tokinet.fenrobex.go.jp/\"><return>" +
                "<encryptedNofuJokyo>0101ABC</encryptedNofuJokyo><nofuJokyo>1</nofuJokyo></return></ns2:encryptNofuJohoResponse>";
            string soapUrl = WsTokinetEndPoint.TestSite.GetEndPointUrl(WsTokinetServiceType.ShinseiKyotsuService);
            try
            {
                using (var soap = new TestSoapServer(soapUrl, resp))
                using (var listener = new HttpListener())
                {
                    listener.Prefixes.Add(payUrl);
                    listener.Start();
                    string posted = null;
                    var received = new ManualResetEventSlim();
                    // Accepts a single request, records its method and body, then signals the
                    // test.
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try
                        {
                            HttpListenerContext ctx = listener.GetContext();
                            // Method and body are joined with a space and compared whole below.
                            using (var r = new StreamReader(ctx.Request.InputStream)) posted = ctx.Request.HttpMethod + " " + r.ReadToEnd();
                            ctx.Response.Close();
                            received.Set();
                        }
                        catch (Exception)
                        {
                            // The listener was closed before the launcher posted.
                        }
                    });

                    var trace = ShinseiAnkenTrace.CreateFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml"), ShinseiAnkenTrace.CreationDisposition.CREATE_ALWAYS);
                    // UserName links the trace to the applicant stored above.
                    trace.SubmitInformation = new ShinseiAnkenSubmitInformation { EndPointID = "12", UserName = "shinsei01" };
                    var result = WebPayment.LaunchWebPaymentSite(trace, new ShinseiAnkenNofuJoho { NofuBango = "N-123", KakuninBango = "K-456", NofuJokyo = 1 });

                    Assert.Equal("0101ABC", result.EncryptedNofuJokyo);
                    // The session logs in with the password the safe holds for the applicant.
                    XNamespace wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
                    // Single fails unless the request holds exactly one WS-Security Password
                    // element.
                    Assert.Equal("pass-01", (string)XDocument.Parse(soap.RequestBody).Descendants(wsse + "Password").Single());
                    // The page is read from a fixed name in the temp folder.
                    string page = File.ReadAllText(Path.Combine(Path.GetTempPath(), "NofuPoster.html"));
                    Assert.Contains("action=\"" + payUrl + "\"", page);
                    Assert.Contains("value=\"0101ABC\"", page);
                    // Waits up to 30 seconds for the listener thread to record the post; the
                    // message names the failure.
                    Assert.True(received.Wait(30000), "the launcher posted nothing");
                    // Only the encrypted value is posted, under the field name bill.
                    Assert.Equal("POST bill=0101ABC", posted);
                }
            }
            finally
            {
                File.Delete(configPath);
                // Clears the cache again so that the next reader of the settings finds no file.
                ReloadClientSettings();
            }
        }
    }
}
