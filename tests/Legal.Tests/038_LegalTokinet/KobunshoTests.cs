/*
 * Tests the chain behind the case's official-document screens, stopping short of the WPF dialogs.
 * MakeCase zips two data sets, stores the zip in a newly created case trace and returns the
 * request read from a session file. ReadAsSentaku reopens that trace and builds one KobunshoVM for
 * each data set it finds, optionally filtered by type, in the same way as the selection command.
 * The tests then check the listing, the result file written by a private method, and the
 * verification sheet filled from the trace's signature results. The trace must be created and
 * saved before it is opened with OPEN_EXISTING, so MakeCase always runs first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using JalsaLia.Util.Zip;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Tests.JalsaLiaUtil;
using Legal.Tokinet.Anken;
using Legal.Tokinet.Anken.Kobunsho;
using Legal.Tokinet.Anken.Kobunsho.Kenshou;
using Xunit;

namespace Legal.Tests.LegalTokinet
{
    /// <summary>
    /// The official documents (公文書) of a case as LTokinetAnken's Kobunsho screens read them: the case's
    /// Kobunsho.zip expanded beside its trace, one data set a folder. The dialogs are WPF, so the chain is run
    /// up to them: the data sets, their view models and the KobunshoSentaku result file.
    /// </summary>
    public class KobunshoTests
    {
        /// <summary>
        /// A case folder whose trace holds a downloaded Kobunsho.zip of two data sets; returns the session's request.
        /// </summary>
        static AnkenRequest MakeCase(TempDir t)
        {
            // Each numbered folder becomes one data set: a kobunsho.xml that gives the Name and
            // Type, plus its PDFs. b.pdf is written before a.pdf, and the result file is still
            // expected to list a.pdf first.
            string src = t.Combine("src");
            Directory.CreateDirectory(Path.Combine(src, "001"));
            Directory.CreateDirectory(Path.Combine(src, "002"));
            File.WriteAllText(Path.Combine(src, "001", "kobunsho.xml"), "<公文書><Name>閉鎖登記簿謄本</Name><Type>HeisaTorokubo</Type></公文書>");
            File.WriteAllText(Path.Combine(src, "001", "b.pdf"), "%PDF-1.4");
            File.WriteAllText(Path.Combine(src, "001", "a.pdf"), "%PDF-1.4");
            File.WriteAllText(Path.Combine(src, "002", "kobunsho.xml"), "<公文書><Name>登記完了証</Name><Type>TorokuKanryo</Type></公文書>");
            File.WriteAllText(Path.Combine(src, "002", "c.pdf"), "%PDF-1.4");
            string zip = t.Combine("download.zip");
            // The whole source tree is zipped, and its numbered folders become the data sets.
            ZipUtil.CreateZipFile932(zip, src);

            string anken = t.Combine("anken");
            Directory.CreateDirectory(anken);
            // CREATE_ALWAYS creates a new trace file at the path the case folder gives for it.
            var trace = ShinseiAnkenTrace.CreateFile(SdsAnkenFolder.Open(anken).ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.CREATE_ALWAYS);
            // With the Save that follows, this leaves the data sets expanded under the case
            // folder's Kobunsho folder, which is where the later path check looks.
            trace.SetDownloadedKobunshoZip(File.ReadAllBytes(zip));
            trace.Save();

            // The session has a single Request. Its AnkenMei and Dairinin values appear again in
            // the verification sheet text checked further down.
            string session = t.Combine("session.xml");
            new XElement("Session", new XElement("Requests", new XElement("Request",
                new XElement("AnkenFolder", anken), new XElement("AnkenMei", "所有権移転"), new XElement("Dairinin", "山田太郎")))).Save(session);
            var ses = new AnkenSession();
            ses.Load(session);
            return ses.Requests[0];
        }

        /// <summary>
        /// AnkenAppKobunshoSentakuCtx.Run up to its dialog: the documents of the request, kept when their type
        /// matches /KobunshoType (case ignored) or when none is given.
        /// </summary>
        static List<KobunshoVM> ReadAsSentaku(AnkenRequest anken, string kobunshoType)
        {
            var result = new List<KobunshoVM>();
            // The trace was created in MakeCase, and OPEN_EXISTING expects that file to be there
            // already.
            var trace = ShinseiAnkenTrace.CreateFile(SdsAnkenFolder.Open(anken.AnkenFolder).ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
            foreach (KobunshoDataSetInfo info in KobunshoArchive.GetKobunshoDataSetCollection(trace.KobunshoExpandDirFullPath))
            {
                var vm = new KobunshoVM(anken, KobunshoDataSetDirectory.Open(Path.Combine(trace.KobunshoExpandDirFullPath, info.DirectoryName)), trace);
                // IsSentakuView is set before TypeString is read, as in the selection view.
                vm.IsSentakuView = true;
                // A null or empty type keeps every data set. Otherwise the match ignores case, so
                // "heisatorokubo" keeps the data set typed HeisaTorokubo.
                if (string.IsNullOrEmpty(kobunshoType) || vm.TypeString.Equals(kobunshoType, StringComparison.OrdinalIgnoreCase))
                {
                    result.Add(vm);
                }
            }
            return result;
        }

        [Fact]
        public void KobunshoSentaku_ListsTheDataSets_FiltersByType_AndWritesTheChosenOnesNameTypeAndPdfs()
        {
            using (var t = new TempDir())
            {
                AnkenRequest anken = MakeCase(t);

                List<KobunshoVM> all = ReadAsSentaku(anken, null);
                // The data sets are listed in folder order, 001 and then 002.
                Assert.Equal(new[] { "閉鎖登記簿謄本", "登記完了証" }, all.Select(x => x.Name).ToArray());
                Assert.Equal(new[] { "HeisaTorokubo", "TorokuKanryo" }, all.Select(x => x.TypeString).ToArray());

                KobunshoVM chosen = ReadAsSentaku(anken, "heisatorokubo").Single();
                string resultFile = t.Combine("result.xml");
                // MakeResultFile is a non-public instance method and is reached through
                // reflection. If it is renamed or its parameters change, GetMethod returns null or
                // Invoke throws, and the test fails.
                typeof(AnkenAppKobunshoSentakuCtx).GetMethod("MakeResultFile", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new AnkenAppKobunshoSentakuCtx(), new object[] { resultFile, chosen });

                // The result file's Kobunsho element holds the chosen document's Name, Type and a
                // Files list of path entries.
                XElement kobunsho = XElement.Load(resultFile).Element("Kobunsho");
                Assert.Equal("閉鎖登記簿謄本", kobunsho.Element("Name").Value);
                Assert.Equal("HeisaTorokubo", kobunsho.Element("Type").Value);
                string dataSet = Path.Combine(anken.AnkenFolder, "Kobunsho", "001");
                // GetFullPath normalises the stored paths before they are compared; only the 001
                // data set's two PDFs are listed, in name order.
                Assert.Equal(new[] { Path.Combine(dataSet, "a.pdf"), Path.Combine(dataSet, "b.pdf") },
                    kobunsho.Element("Files").Elements("File").Select(f => Path.GetFullPath(f.Element("path").Value)).ToArray());
            }
        }

        [Fact]
        public void KanryoshoPrint_ACaseWithoutExpandedDocuments_HasNoDataSets()
        {
            using (var t = new TempDir())
            {
                // The folder does not exist, and the result is an empty collection rather than an
                // exception.
                Assert.Empty(KobunshoArchive.GetKobunshoDataSetCollection(t.Combine("Kobunsho")));
            }
        }

        [Fact]
        public void KenshouSheet_FillsTheRequest_AndEachDataSetsOwnSignatureResult()
        {
            using (var t = new TempDir())
            {
                AnkenRequest anken = MakeCase(t);
                var trace = ShinseiAnkenTrace.CreateFile(SdsAnkenFolder.Open(anken.AnkenFolder).ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                var signs = new KobunshoSignatureVerifyResultCollection();
                // One signature result names its file with a backslash and the other with a
                // forward slash. The sheets below show the first data set as valid and the second
                // as invalid, so each data set gets its own result.
                signs.Add(new KobunshoSignatureVerifyResult { FileName = @"001\kobunsho.xml", VerifyAllSignature = true });
                signs.Add(new KobunshoSignatureVerifyResult { FileName = "002/kobunsho.xml", VerifyAllSignature = false });
                var certs = new TokinetCertVerifyResultCollection();
                // The certificate result's SubjectAltName is expected to appear in the first
                // sheet.
                certs.Add(new TokinetCertVerifyResult { VerifyResult = 0, SubjectAltName = "signer@example.test" });
                trace.Kobunsho.VerifyResult = new KobunshoVerifyResult { SignatureVerifyResults = signs, CertVerifyResults = certs };

                string expand = trace.KobunshoExpandDirFullPath;
                var first = new KobunshoVM(anken, KobunshoDataSetDirectory.Open(Path.Combine(expand, "001")), trace);
                var second = new KobunshoVM(anken, KobunshoDataSetDirectory.Open(Path.Combine(expand, "002")), trace);
                var template = new KenshouTemplate();

                // With a verify result placed on the trace, the first data set reports NeedsVerify
                // false.
                Assert.False(first.NeedsVerify);
                string sheet = template.GetText(first.GetKenshouDataSet(template));
                Assert.Contains("所有権移転の閉鎖登記簿謄本に付与された", sheet);
                Assert.Contains("検証結果　有効", sheet);
                Assert.Contains("司法書士　山田太郎", sheet);
                Assert.Contains("signer@example.test", sheet);
                // No 【 left in the text means every bracketed placeholder in the template was
                // filled.
                Assert.DoesNotContain("【", sheet);
                Assert.Contains("検証結果　無効", template.GetText(second.GetKenshouDataSet(template)));
            }
        }

        [Fact]
        public void KenshouSheet_ACheckerTextNamingItself_IsFilledOnce()
        {
            // The checker text contains its own placeholder 【検証者】, so filling it in could keep
            // producing new placeholders.
            var template = new KenshouTemplate() { Kensyosya = "検証者　【検証者】" };
            var data = new Dictionary<string, string>() { { "検証者", template.Kensyosya } };
            // GetText runs on a task with a ten-second limit, so endless replacement fails the
            // test instead of hanging it.
            var run = System.Threading.Tasks.Task.Run(() => template.GetText(data));
            Assert.True(run.Wait(10000));
            // The value is inserted once, and the placeholder it carries stays as plain text.
            Assert.Contains("検証者　検証者　【検証者】", run.Result);
        }
    }
}
