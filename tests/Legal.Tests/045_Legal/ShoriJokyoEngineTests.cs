/*
 * Drives ShinseiAnkenJokyoShokaiEngine against two local SOAP test servers. The test deletes the
 * footprint and history files, stores a user in the safe, and builds a sent case folder whose
 * trace carries the application number and that user. It then writes a session listing the folder.
 * The first run must log in with the stored password, ask about the case and record status 10 in
 * the session's Results, the case trace and the history file. A second run within the one-hour
 * interval set by Run must write no Results at all.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Tokinet;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.LTokinetShoriJokyo;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.Tests.FENROBEXTokinet;
using Legal.Tests.LegalG2Bridge;
using Xunit;

namespace Legal.Tests.Legal045
{
    /// <summary>
    /// LTokinetShoriJokyo's job below its window (/TestSession=session.xml /Interval=...): each sent case of the
    /// session is asked about under its applicant, a changed status goes into the session's Results, the case's
    /// trace and the history file, and a second run inside the interval asks nothing.
    /// </summary>
    [Collection("Tokinet client")]
    public class ShoriJokyoEngineTests
    {
        const string Ns = "xmlns:ns2=\"http://ws.reception.tokinet.fenrobex.go.jp/\"";
        const string Bango = "20260101000000001";

        /// <summary>
        /// Handler for the inquiry server: a retrieveShoriJokyo request gets status 10 with today's
        /// 09:00 as its update time and the test's number; any other request gets a SOAP fault.
        /// </summary>
        static string Inquiry(string request)
        {
            if (request.Contains("retrieveShoriJokyo"))
                return "<ns2:retrieveShoriJokyoResponse " + Ns + "><return>" +
                       "<nofuJokyo>0</nofuJokyo><saishuKoshinNichiji>" + DateTime.Today.ToString("yyyy-MM-dd") + "T09:00:00</saishuKoshinNichiji><shinseiBango>" + Bango + "</shinseiBango>" +
                       "<shoriJokyo>10</shoriJokyo><tsusu>0</tsusu></return></ns2:retrieveShoriJokyoResponse>";
            return "<S:Fault><faultcode>S:Server</faultcode><faultstring>no data</faultstring></S:Fault>";
        }

        /// <summary>
        /// A new engine is built for every call, so whatever the first run leaves for the second
        /// must be stored in files, not in the engine object.
        /// </summary>
        static ShinseiAnkenJokyoShokaiEngine Run(string session)
        {
            var engine = new ShinseiAnkenJokyoShokaiEngine() { TestSession = session };
            engine.SetInterval(TimeSpan.FromHours(1));
            engine.Run();
            return engine;
        }

        [Fact]
        public void A_changed_status_is_written_back_and_a_run_inside_the_interval_asks_nothing()
        {
            G2Folders.Use();
            foreach (string f in new[] { ShoriJokyoFootprint.FilePath, G2ConnectionPath.ShoriJokyoGuardFilePath })
                if (File.Exists(f)) File.Delete(f);
            TokinetShinseiUserSafe.AddTokinetShinseiUserID(new TokinetShinseiUserID { id = "user01", password = "pass-01" });

            string anken = Path.Combine(Path.GetTempPath(), "p045-jokyo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(anken);
            // Moves a folder built by ShinseiFolderMaker into the case folder under the name
            // Shinsei, so the engine finds a real application folder.
            Directory.Move(ShinseiFolderMaker.Make("HM0501200110001", "山田太郎"), Path.Combine(anken, "Shinsei"));
            var trace = ShinseiAnkenTrace.CreateFile(SdsAnkenFolder.Open(anken).ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.CREATE_ALWAYS);
            // The UserName matches the safe entry added above, and ShinseiBango is the number the
            // inquiry handler answers for.
            trace.SubmitInformation = new ShinseiAnkenSubmitInformation() { EndPointID = "12", UserName = "user01", ShinseiBango = Bango, ActionDate = DateTime.Now };
            trace.Save();
            string session = Path.Combine(anken, "ShoriJokyotSession.xml");
            new XElement("Session", new XElement("Requests", new XElement("Request",
                new XElement("AnkenFolder", anken), new XElement("AnkenID", "A-1"), new XElement("AnkenMei", "案件1")))).Save(session);

            var ep = WsTokinetEndPoint.TestSite;
            // Each server answers on one service URL of the TestSite endpoint; misc answers the
            // applicant-info request and keeps the request body so the password can be checked.
            using (var misc = new TestSoapServer(ep.GetEndPointUrl(WsTokinetServiceType.ShinseiKyotsuService),
                "<ns2:retrieveShinseishaJohoResponse " + Ns + "><return>氏名=山田太郎</return></ns2:retrieveShinseishaJohoResponse>"))
            using (var inquiry = new TestSoapServer(ep.GetEndPointUrl(WsTokinetServiceType.ShinseiAnkenJokyoShokaiService), Inquiry))
            {
                Run(session);
                Assert.Contains("pass-01", misc.RequestBody);

                XElement result = XElement.Load(session).Element("Results").Element("Result");
                Assert.Equal("A-1", result.Element("AnkenID").Value);
                Assert.Equal("10", result.Element("shoriJokyo").Value);
                Assert.Equal(10, SdsAnkenFolder.Open(anken).LoadAnkenTrace().GetLastJokyo().ShoriJokyo);
                // Single requires the history file to hold exactly one record, and its AnkenMei
                // must come from the session Request's 案件1.
                AnkenShoriJokyoGuard rireki = ShoriJokyoGuard.CreateOrLoadIfExist().ShoriJokyos.Cast<AnkenShoriJokyoGuard>().Single();
                Assert.Equal(Bango, rireki.ShinseiBangou);
                Assert.Equal(10, rireki.NewStatus.shoriJokyo);
                Assert.Equal("案件1", rireki.AnkenMei);

                // Inside the interval the next run leaves the session as it is.
                XElement bare = XElement.Load(session);
                bare.Element("Results").Remove();
                bare.Save(session);
                Run(session);
                Assert.Null(XElement.Load(session).Element("Results"));
            }
        }
    }
}
