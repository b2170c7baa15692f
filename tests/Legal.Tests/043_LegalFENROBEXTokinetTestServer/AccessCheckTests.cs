/*
 * Checks that the test server's user-agent inspector lets a request through only when it carries
 * the client's agent string. Requests are built with the client-side inspector, so the header is
 * set the same way the client sets it.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using Legal.FENROBEX.Tokinet.TestServer.WServer;
using Legal.FENROBEX.Tokinet.WSClient;
using Xunit;

namespace Legal.Tests.FENROBEXTokinetTestServer
{
    public class AccessCheckTests
    {
        const string ClientAgent = "pasoypmuutB31Gwf6";

        /// <summary>
        /// With a null agent the client inspector is skipped, so the message carries no user agent
        /// at all; the server must still refuse it.
        /// </summary>
        static Message Request(string userAgent)
        {
            Message m = Message.CreateMessage(MessageVersion.Soap11, "urn:test");
            if (userAgent != null)
                new HttpUserAgentMessageInspector(userAgent).BeforeSendRequest(ref m, null);
            return m;
        }

        [Fact]
        public void OnlyTheClientsUserAgentIsServed()
        {
            var server = new HttpUserAgentCheckMessageInspector(ClientAgent);

            Message ok = Request(ClientAgent);
            // The accepted request gives a null result and throws nothing; both other requests end
            // in a FaultException.
            Assert.Null(server.AfterReceiveRequest(ref ok, null, null));

            Message other = Request("Mozilla/5.0");
            Assert.Throws<FaultException>(() => server.AfterReceiveRequest(ref other, null, null));

            Message noHttp = Request(null);
            Assert.Throws<FaultException>(() => server.AfterReceiveRequest(ref noHttp, null, null));
        }
    }
}
