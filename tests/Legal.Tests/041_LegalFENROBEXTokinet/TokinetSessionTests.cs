using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSClient;
using Xunit;

namespace Legal.Tests.FENROBEXTokinet
{
    /// <summary>
    /// A SOAP server on this machine at the test server's URL from the settings (code 12).
    /// It records the last request and answers each with the given body inside a SOAP 1.1 envelope
    /// </summary>
    internal sealed class TestSoapServer : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        readonly Task _task;
        public string RequestBody;
        public string UserAgent;

        public TestSoapServer(string url, string responseBody, int status = 200)
            : this(url, request => responseBody, status)
        {
        }

        /// <summary>
        /// Answers each request with the body that respond makes from it.
        /// </summary>
        public TestSoapServer(string url, Func<string, string> respond, int status = 200)
        {
            _listener.Prefixes.Add(url.TrimEnd('/') + "/");
            _listener.Start();
            _task = Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext ctx;
                    try { ctx = _listener.GetContext(); } catch { return; }
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) RequestBody = r.ReadToEnd();
                    UserAgent = ctx.Request.UserAgent;
                    string responseBody = respond(RequestBody);
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentType = "text/xml; charset=utf-8";
                    byte[] b = Encoding.UTF8.GetBytes(
                        "<?xml version=\"1.0\" encoding=\"UTF-8\"?><S:Envelope xmlns:S=\"http://schemas.xmlsoap.org/soap/envelope/\"><S:Body>"
                        + responseBody + "</S:Body></S:Envelope>");
                    ctx.Response.ContentLength64 = b.Length;
                    ctx.Response.OutputStream.Write(b, 0, b.Length);
                    ctx.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            _listener.Close();
            try { _task.Wait(TimeSpan.FromSeconds(5)); } catch { }
        }
    }

    [Collection("Tokinet test server")]
    public class TokinetSessionTests
    {
        [Fact]
        public void Web_payment_gets_the_encrypted_payment_reference_from_the_server()
        {
            var ep = WsTokinetEndPoint.TestSite;
            const string resp =
                "<ns2:encryptNofuJohoResponse xmlns:ns2=\"http://ws.reception.tokinet.fenrobex.go.jp/\"><return>" +
                "<encryptedNofuJokyo>0101ABC</encryptedNofuJokyo><nofuJokyo>1</nofuJokyo><nofuNichiji>2026-01-02T03:04:05</nofuNichiji>" +
                "</return></ns2:encryptNofuJohoResponse>";
            using (var server = new TestSoapServer(ep.GetEndPointUrl(WsTokinetServiceType.ShinseiKyotsuService), resp))
            {
                TokinetEncryptedNofuJoho result;
                using (var session = TokinetSession.Create(ep, "user01", "secret"))
                {
                    result = session.EncryptNofuJoho("N-123", "K-456");
                }
                server.Dispose();

                Assert.Equal("0101ABC", result.EncryptedNofuJokyo);
                Assert.Equal(1, result.NofuJokyo);
                Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), result.NofuNichiji);
                Assert.Equal("N-123", result.NofuBango);
                var req = XDocument.Parse(server.RequestBody);
                XNamespace wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
                XNamespace rc = "http://ws.reception.tokinet.fenrobex.go.jp/";
                var call = req.Descendants(rc + "encryptNofuJoho").Single();
                Assert.Equal("N-123", (string)call.Element("nofuBango"));
                Assert.Equal("K-456", (string)call.Element("kakuninBango"));
                Assert.Equal("user01", (string)req.Descendants(wsse + "Username").Single());
                Assert.Equal("secret", (string)req.Descendants(wsse + "Password").Single());
                Assert.Equal("pasoypmuutB31Gwf6", server.UserAgent);
            }
        }

        [Fact]
        public void A_refused_login_comes_back_as_an_authentication_error()
        {
            var ep = WsTokinetEndPoint.TestSite;
            string url = ep.GetEndPointUrl(WsTokinetServiceType.ShinseiKyotsuService);
            const string fault =
                "<S:Fault xmlns:wsse=\"http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd\">" +
                "<faultcode>wsse:FailedAuthentication</faultcode><faultstring>authentication failed</faultstring></S:Fault>";
            using (new TestSoapServer(url, fault, 500))
            using (var session = TokinetSession.Create(ep, "user01", "wrong"))
            {
                var ex = Assert.Throws<TokinetWSAuthException>(() => session.RetrieveShinseishaJoho());
                Assert.Contains("user01", ex.Message);
            }
        }
    }
}
