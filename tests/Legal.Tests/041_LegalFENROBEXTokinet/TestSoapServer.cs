using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Legal.Tests.FENROBEXTokinet
{
    /// <summary>
    /// Tests of the online-application client that need both the user folders (the applicants' safe, the
    /// resources) and the test server's URL: a class joins one collection only, so these run apart from all others.
    /// </summary>
    [CollectionDefinition("Tokinet client", DisableParallelization = true)]
    public class TokinetClientCollection
    {
    }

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
}
