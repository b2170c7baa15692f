using System;
using System.IO;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.FENROBEX.Tokinet.WSClient.Extension;
using Xunit;

namespace Legal.Tests.FENROBEXTokinet
{
    /// <summary>
    /// The processing-status inquiry as 045's engine runs it: each sent case folder is asked about under its
    /// user, and a changed status is added to the case's trace.
    /// </summary>
    [Collection("Tokinet test server")]
    public class ShoriJokyoTests : ITokinetShinseiUserPasswordResolver
    {
        public string GetShinseiUserPassword(string userName) { return "secret-of-" + userName; }

        const string ShinseishaJoho =
            "<ns2:retrieveShinseishaJohoResponse xmlns:ns2=\"http://ws.reception.tokinet.fenrobex.go.jp/\">" +
            "<return>氏名=山田太郎</return></ns2:retrieveShinseishaJohoResponse>";

        static string Inquiry(string request)
        {
            if (request.Contains("retrieveShoriJokyo"))
                return "<ns2:retrieveShoriJokyoResponse xmlns:ns2=\"http://ws.reception.tokinet.fenrobex.go.jp/\"><return>" +
                       "<nofuJokyo>0</nofuJokyo><saishuKoshinNichiji>2026-02-03T04:05:06</saishuKoshinNichiji><shinseiBango>20260101000000001</shinseiBango>" +
                       "<shoriJokyo>10</shoriJokyo><tsusu>0</tsusu></return></ns2:retrieveShoriJokyoResponse>";
            return "<S:Fault><faultcode>S:Server</faultcode><faultstring>no data</faultstring></S:Fault>";
        }

        [Fact]
        public void A_changed_processing_status_is_added_to_the_case_trace()
        {
            FakeResources.Install();
            string anken = Path.Combine(Path.GetTempPath(), "p041-jokyo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(anken);
            Directory.Move(ShinseiFolderMaker.Make("HM0501200110001", "山田太郎"), Path.Combine(anken, "Shinsei"));
            var trace = ShinseiAnkenTrace.CreateFile(SdsAnkenFolder.Open(anken).ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.CREATE_ALWAYS);
            trace.SubmitInformation = new ShinseiAnkenSubmitInformation() { EndPointID = "12", UserName = "user01", ShinseiBango = "20260101000000001", ActionDate = DateTime.Now };
            trace.Save();

            var request = new ShoriJokyoShokaiRequest() { AnkenFolder = anken };
            request.InitFromAnkenFolder();
            bool changed = false;
            request.StatusChanged += (s, e) => changed = true;
            var retriever = new ShoriJokyoRetriever(this);
            retriever.AddRequest(request);

            var ep = WsTokinetEndPoint.TestSite;
            using (var misc = new TestSoapServer(ep.GetEndPointUrl(WsTokinetServiceType.ShinseiKyotsuService), ShinseishaJoho))
            using (var inquiry = new TestSoapServer(ep.GetEndPointUrl(WsTokinetServiceType.ShinseiAnkenJokyoShokaiService), Inquiry))
            {
                retriever.Run();
                Assert.Contains("secret-of-user01", misc.RequestBody);
            }

            Assert.True(changed);
            var last = SdsAnkenFolder.Open(anken).LoadAnkenTrace().GetLastJokyo();
            Assert.Equal(10, last.ShoriJokyo);
            Assert.Equal(new DateTime(2026, 2, 3, 4, 5, 6), last.SaishuKoshinNichiji);
        }
    }
}
