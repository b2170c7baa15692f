/*
 * Builds a case trace holding two notices, numbered 1 and 2, and stores an attachment zip for
 * notice 1. It then opens the trace again through the case folder of a request read from a session
 * file. One OshiraseVM is made for each notice in the trace, and the test checks that only the
 * notice with an attachment lists its files and shows them in HtmlData.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.Util.Zip;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Tests.JalsaLiaUtil;
using Legal.Tokinet.Anken;
using Legal.Tokinet.Anken.Oshirase;
using Xunit;

namespace Legal.Tests.LegalTokinet
{
    /// <summary>
    /// /Action=OshiraseView: the notices of the session's case, read as AnkenAppOshiraseViewCtx.Run reads
    /// them, each shown and printed from OshiraseVM.HtmlData.
    /// </summary>
    public class OshiraseTests
    {
        [Fact]
        public void Notices_with_and_without_attachment_both_render()
        {
            using (var t = new TempDir())
            {
                string anken = t.Combine("anken");
                Directory.CreateDirectory(anken);
                // CREATE_ALWAYS starts a new trace file for the case folder.
                var trace = ShinseiAnkenTrace.CreateFile(SdsAnkenFolder.Open(anken).ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.CREATE_ALWAYS);
                // Only this notice is flagged as having an attachment; the second notice leaves
                // that flag unset.
                trace.Oshirases.Add(new ShinseiAnkenOshirase() { OshiraseTsuban = 1, OshiraseKubun = 1, OshiraseNaiyo = "添付をご確認ください", OshiraseNichiji = new DateTime(2026, 3, 2, 10, 0, 0), TempuFileUmu = true });
                trace.Oshirases.Add(new ShinseiAnkenOshirase() { OshiraseTsuban = 2, OshiraseKubun = 1, OshiraseNaiyo = "登記が完了しました", OshiraseNichiji = new DateTime(2026, 3, 5, 10, 0, 0) });
                trace.Save();
                string src = t.Combine("tempu");
                Directory.CreateDirectory(src);
                File.WriteAllText(Path.Combine(src, "hosei.pdf"), "pdf");
                ZipUtil.CreateZipFile932(t.Combine("tempu.zip"), src);
                // The attachment zip is stored under notice number 1, the OshiraseTsuban of the
                // first notice.
                trace.SaveOshiraseTempu(1, File.ReadAllBytes(t.Combine("tempu.zip")));

                string file = t.Combine("session.xml");
                new XElement("Session", new XElement("Requests", new XElement("Request",
                    new XElement("AnkenFolder", anken), new XElement("AnkenMei", "案件A")))).Save(file);
                var session = new AnkenSession();
                session.Load(file);
                AnkenRequest request = session.Requests[0];
                // The trace is opened again from the case folder named in the session, which is
                // the data the notice view reads.
                var opened = ShinseiAnkenTrace.CreateFile(SdsAnkenFolder.Open(request.AnkenFolder).ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                // One view model is made for each notice, in trace order, so index 0 is notice 1.
                var notices = opened.Oshirases.Select(o => new OshiraseVM(request, opened, o)).ToArray();

                Assert.True(notices[0].IsTempuFileUmu);
                Assert.Equal("hosei.pdf", Path.GetFileName(notices[0].TempuFiles.Single()));
                // The attachment label and the file name both appear in the HTML of the notice
                // that has the attachment.
                Assert.Contains("お知らせ添付ファイル：", notices[0].HtmlData);
                Assert.Contains("hosei.pdf", notices[0].HtmlData);

                Assert.False(notices[1].IsTempuFileUmu);
                Assert.Empty(notices[1].TempuFiles);
                string html = notices[1].HtmlData;
                // The heading is built from the AnkenMei in the session file.
                Assert.Contains("案件Aに関するお知らせ", html);
                Assert.Contains("登記が完了しました", html);
                Assert.DoesNotContain("お知らせ添付ファイル", html);
            }
        }
    }
}
