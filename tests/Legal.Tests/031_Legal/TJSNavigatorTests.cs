/*
 * Exercises registry-session handling end to end, using real files in a temporary folder. The
 * importer tests write a session XML that lists PDF requests and run the importer app with the
 * switches the navigator passes. They then reread the same session file to inspect the results and
 * the data folder each result points to. The parameter tests round-trip window placement and
 * switches through a session's AppParams. The gateway tests feed hand-written session XML to
 * TokiGWSessionCtx and check how request fields are parsed and how Results is rewritten.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using HtmlAgilityPack;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Legal.TJSNavigator.Fudousan;
using Legal.TJSPDFImporter;
using Legal.TokiGWAppLib;
using Legal.FENROBEX.TokiGW2;
using Legal.ToukiJouhouService.DataModel;
using Xunit;

namespace Legal.Tests.Legal031
{
    public class TJSPDFImporterTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every fact gets its own GUID-named folder,
        /// created by the constructor and removed with all importer output by the recursive delete
        /// in Dispose.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "tjsimport-" + Guid.NewGuid().ToString("N"));

        public TJSPDFImporterTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // A one-line registry PDF with an embedded Identity-H font, as the service writes it.
        private string WritePdf(string name, string text)
        {
            // Puts DejaVuSans.ttf matches ahead of every other TrueType file under
            // /usr/share/fonts, so it is preferred when present; First throws if the machine has
            // no .ttf at all.
            string font = Directory.GetFiles("/usr/share/fonts", "DejaVuSans.ttf", SearchOption.AllDirectories)
                .Concat(Directory.GetFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories)).First();
            string path = Path.Combine(_dir, name);
            Document doc = new Document(PageSize.A4);
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                PdfWriter writer = PdfWriter.GetInstance(doc, fs);
                doc.Open();
                // Identity-H with embedding writes glyph IDs rather than a simple byte encoding,
                // which is the kind of text the importer has to extract.
                BaseFont bf = BaseFont.CreateFont(font, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
                PdfContentByte cb = writer.DirectContent;
                cb.BeginText();
                cb.SetFontAndSize(bf, 12);
                // Places the single text line one inch from the left edge and 700 points up the A4
                // page.
                cb.MoveText(72, 700);
                cb.ShowText(text);
                cb.EndText();
                doc.Close();
            }
            return path;
        }

        /// <summary>
        /// Only real-estate requests get a FudousanJikou, set to the Chizu kind; the tests expect
        /// the stored PDF under that kind's name.
        /// </summary>
        private static TJSSeikyuuCtx Request(string id, TJSServiceKubun kubun, string importPath)
        {
            TJSSeikyuuCtx ctx = new TJSSeikyuuCtx();
            ctx.SeikyuuID = id;
            ctx.ServiceKubun = kubun;
            ctx.ImportDataPath = importPath;
            if (kubun == TJSServiceKubun.Fudousan)
            {
                ctx.FudousanJikou = new TJSFudousanSeikyuuJikou();
                ctx.FudousanJikou.Syurui = TJSFudousanSeikyuuSyurui.Chizu;
            }
            return ctx;
        }

        private TJSSeikyuuSession RunImporter(TJSServiceKubun kubun, params TJSSeikyuuCtx[] requests)
        {
            // The session's own ServiceKubun selects the importer; requests of another kind can
            // still be added, to check that they are skipped.
            TJSSeikyuuSession session = new TJSSeikyuuSession();
            session.ServiceKubun = kubun;
            foreach (TJSSeikyuuCtx r in requests)
            {
                session.Requests.Add(r);
            }
            // Saved as Import.xml, so the importer, pointed at the same folder and file name,
            // reads these requests and writes its results back into that file.
            new TJSSeikyuuSessionFolder { RootDirectory = _dir, SessionFileName = "Import.xml" }.SaveSeikyuuSession(session);

            // As LTJSNaviApp starts the importer.
            TJSPDFImporterApp app = new TJSPDFImporterApp();
            // /Import selects the import run, and /Folder and /SessionFileName locate the session
            // just saved; Init must come before RunApp.
            app.Init(new[] { "/Import", "/Folder=" + _dir, "/SessionFileName=Import.xml" });
            app.RunApp();

            // A fresh folder object loads the file again, so the returned session shows what the
            // importer wrote, not the in-memory copy built above.
            return new TJSSeikyuuSessionFolder { RootDirectory = _dir, SessionFileName = "Import.xml" }.SeikyuuSession;
        }

        private static string AppletParam(string htmlPath, string name)
        {
            HtmlDocument doc = new HtmlDocument();
            // The generated page is read as EUC-JP, and parameter values come back as raw
            // attribute text with entity references left undecoded.
            doc.Load(htmlPath, Encoding.GetEncoding("euc-jp"));
            // Throws NullReferenceException when no param has that name, which fails the calling
            // test.
            return doc.DocumentNode.SelectSingleNode("//param[@name='" + name + "']").GetAttributeValue("value", null);
        }

        [Fact]
        public void ImportsTheRequestedPdfIntoTheSession()
        {
            string pdf = WritePdf("land.pdf", "AB");

            TJSSeikyuuSession saved = RunImporter(TJSServiceKubun.Fudousan, Request("R1", TJSServiceKubun.Fudousan, pdf));

            // After a successful import, both the session and its single result report WellDone.
            Assert.Equal(TJSSeikyuuCtxState.WellDone, saved.State);
            TJSSeikyuuCtx result = saved.Results.Single();
            Assert.Equal("R1", result.SeikyuuID);
            Assert.Equal(TJSSeikyuuCtxState.WellDone, result.State);
            string dataDir = result.KeyInfoBag.TJDataDir;
            // The result's data folder is created inside the session folder.
            Assert.StartsWith(_dir, dataDir);
            // The PDF is kept under its request kind, the page made from it beside it.
            Assert.True(File.Exists(Path.Combine(dataDir, TJSFudousanSeikyuuSyurui.Chizu.ToString() + TJSConstants.ToukiJouhouPDFFileName)));
            string page = Path.Combine(dataDir, TJSConstants.ToukiJouhouDataFileName);
            // Real-estate data is tagged p_kubun 1; the company test below expects 3.
            Assert.Equal("1", AppletParam(page, "p_kubun"));
            // This is a verbatim string, so backslash-r-backslash-n are literal characters: the
            // text AB sits inside escaped DATA tags, with that sequence after the opening tag.
            Assert.Equal(@"&lt;DATA&gt;\r\nAB&lt;/DATA&gt;", AppletParam(page, "p_data"));
            // The converted temporary page is removed.
            Assert.Empty(Directory.GetFiles(Path.Combine(Path.GetTempPath(), "Legal\\TJS\\Convert"), pdf.GetHashCode().ToString()));
        }

        [Fact]
        public void CompanySessionConvertsAsCompanyRecord()
        {
            // An upper-case .PDF extension is still accepted.
            string pdf = WritePdf("company.PDF", "C1");

            TJSSeikyuuSession saved = RunImporter(TJSServiceKubun.Syougyou, Request("S1", TJSServiceKubun.Syougyou, pdf));

            TJSSeikyuuCtx result = saved.Results.Single();
            Assert.Equal(TJSSeikyuuCtxState.WellDone, result.State);
            Assert.Equal("3", AppletParam(Path.Combine(result.KeyInfoBag.TJDataDir, TJSConstants.ToukiJouhouDataFileName), "p_kubun"));
        }

        [Fact]
        public void RequestsOfAnotherKindOrWithoutAnExistingPdfAreSkipped()
        {
            string pdf = WritePdf("land.pdf", "AB");
            string text = Path.Combine(_dir, "land.txt");
            File.WriteAllText(text, "AB");

            // Only ok survives: company belongs to another service, nopath has no path, text is
            // not a .pdf file, and missing names a file that does not exist. Skipped requests
            // produce no result entry at all.
            TJSSeikyuuSession saved = RunImporter(TJSServiceKubun.Fudousan,
                Request("company", TJSServiceKubun.Syougyou, pdf),
                Request("nopath", TJSServiceKubun.Fudousan, null),
                Request("text", TJSServiceKubun.Fudousan, text),
                Request("missing", TJSServiceKubun.Fudousan, Path.Combine(_dir, "missing.pdf")),
                Request("ok", TJSServiceKubun.Fudousan, pdf));

            Assert.Equal("ok", saved.Results.Single().SeikyuuID);
        }

        [Fact]
        public void UnreadablePdfIsStoredWithoutAPage()
        {
            string bad = Path.Combine(_dir, "bad.pdf");
            // Text under a .pdf name that cannot be parsed is still copied and still ends
            // WellDone, but no data page is written.
            File.WriteAllText(bad, "not a pdf");

            TJSSeikyuuSession saved = RunImporter(TJSServiceKubun.Fudousan, Request("R1", TJSServiceKubun.Fudousan, bad));

            TJSSeikyuuCtx result = saved.Results.Single();
            Assert.Equal(TJSSeikyuuCtxState.WellDone, result.State);
            Assert.True(File.Exists(Path.Combine(result.KeyInfoBag.TJDataDir, TJSFudousanSeikyuuSyurui.Chizu.ToString() + TJSConstants.ToukiJouhouPDFFileName)));
            Assert.False(File.Exists(Path.Combine(result.KeyInfoBag.TJDataDir, TJSConstants.ToukiJouhouDataFileName)));
        }

        [Fact]
        public void SessionOfAnotherServiceHasNoImporter()
        {
            TJSSeikyuuSession session = new TJSSeikyuuSession();
            session.ServiceKubun = TJSServiceKubun.WebFudousanShoumei_MitakuKiChizu;
            // No SessionFileName is set, so saving here and Init below both use the folder's
            // default file name.
            new TJSSeikyuuSessionFolder { RootDirectory = _dir }.SaveSeikyuuSession(session);

            // Init finds no importer for this service kind, and that surfaces as a
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new TJSPDFImporterApp().Init(new[] { "/Folder=" + _dir }));
        }
    }

    /// <summary>
    /// Round-trips the sub navigator's start parameters through TJSAppParams, both via the session
    /// file and directly.
    /// </summary>
    public class TJSFudousanAppParamTests
    {
        [Fact]
        public void ParamsReachTheSubNavigatorThroughTheSessionFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tjsparams-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // The controller window hands its place, handle and switches to the sub navigator.
                TJSFudousanAppParamCtx sent = new TJSFudousanAppParamCtx();
                sent.RunFenrobexNavi = true;
                sent.PosLeft = 100.5;
                sent.PosTop = 20;
                sent.PosRight = 900.5;
                sent.PosBottom = 620;
                sent.Handle = 0x12345678L;
                TJSSeikyuuSession session = new TJSSeikyuuSession();
                session.ServiceKubun = TJSServiceKubun.Fudousan;
                // MakeAppParams turns the fields into text values stored with the session,
                // including AutoNavigate left false.
                session.AppParams = sent.MakeAppParams();
                new TJSSeikyuuSessionFolder { RootDirectory = dir }.SaveSeikyuuSession(session);

                TJSSeikyuuSession read = new TJSSeikyuuSessionFolder { RootDirectory = dir }.SeikyuuSession;
                TJSFudousanAppParamCtx got = new TJSFudousanAppParamCtx();
                // Set to true first, so the assert below proves the saved false overwrote it.
                got.AutoNavigate = true;
                got.ImportFrom(read.AppParams);

                Assert.True(got.RunFenrobexNavi);
                Assert.False(got.AutoNavigate);
                Assert.Equal(100.5, got.PosLeft);
                // Differences check the rectangle: 900.5 − 100.5 = 800 wide and 620 − 20 = 600
                // high, with the fractional positions kept.
                Assert.Equal(800, got.PosRight - got.PosLeft);
                Assert.Equal(600, got.PosBottom - got.PosTop);
                // The 64-bit handle survives the text round trip unchanged.
                Assert.Equal(0x12345678L, got.Handle);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MissingOrUnreadableParamsKeepTheCurrentValues()
        {
            // Three cases: a boolean that cannot be parsed, an empty number and a valid number.
            TJSAppParams pms = new TJSAppParams();
            pms.SetValue("AutoNavigate", "yes");
            pms.SetValue("PosLeft", "");
            pms.SetValue("PosTop", "7");
            TJSFudousanAppParamCtx ctx = new TJSFudousanAppParamCtx();
            ctx.AutoNavigate = true;
            ctx.PosLeft = 3;

            ctx.ImportFrom(pms);

            // "yes" is not read as a boolean, so the earlier true stays and the empty PosLeft
            // leaves 3. Only PosTop 7 is applied, and StopStart, given no value, reads true.
            Assert.True(ctx.AutoNavigate);
            Assert.Equal(3, ctx.PosLeft);
            Assert.Equal(7, ctx.PosTop);
            Assert.True(ctx.StopStart);
        }
    }

    /// <summary>
    /// Reads a gateway session XML written by the caller and checks how SaveSessionInfo rewrites
    /// its Results section.
    /// </summary>
    public class TokiGWSessionTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "tokigw-" + Guid.NewGuid().ToString("N"));

        public TokiGWSessionTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A stub result that reports a synchronous run and two informer file names, passed to
        /// SaveSessionInfo.
        /// </summary>
        private class Result : ITokiGWSessionResult
        {
            public bool ResultIsSync { get { return true; } }
            public string[] GetInformerFiles() { return new[] { "a.xml", "b.xml" }; }
        }

        /// <summary>
        /// Writes TokiGWSession.xml, the default name, with the given Request body and an async
        /// Results section that saving must replace.
        /// </summary>
        private TokiGWSessionCtx Load(string request)
        {
            File.WriteAllText(Path.Combine(_dir, "TokiGWSession.xml"),
                "<Session><Request>" + request + "</Request><Results><SyncType>async</SyncType></Results></Session>");
            TokiGWSessionCtx ctx = new TokiGWSessionCtx { RootDirectory = _dir };
            ctx.LoadSessionInfo();
            return ctx;
        }

        [Fact]
        public void RequestIsReadAndResultsReplaceTheEarlierOnes()
        {
            // Values match regardless of case (auto, PROPERTY), "any" maps to Kogo, and the handle
            // text is read as hexadecimal, so 1f becomes 0x1f.
            TokiGWSessionCtx ctx = Load(
                "<ActionType>auto</ActionType><Kind>PROPERTY</Kind><Specific>any</Specific>" +
                "<AppCtx><Handle>1f</Handle></AppCtx>" +
                "<propertySearch><propertykind kind=\"土地\"/><whereabouts><district>千代田区一番町</district><number>1-1</number></whereabouts>" +
                "<hint><sitecode>0101</sitecode></hint></propertySearch>");

            Assert.Equal(TokiGWAppActionType.Auto, ctx.ActionType);
            Assert.Equal(TokiGWKind.PROPERTY, ctx.Kind);
            Assert.Equal(TokiGWSpecific.Kogo, ctx.Specific);
            Assert.Equal(new IntPtr(0x1f), ctx.AppCtxHandle);
            // The search fields come back through a clone, with the 土地 property kind mapped to
            // Tochi.
            TokiGWPropertySerarchCtx search = ctx.MakeClonePropertySearchCtx();
            Assert.Equal(TJSFudousanKind.Tochi, search.PropertyKind);
            Assert.Equal("千代田区一番町", search.District);
            Assert.Equal("1-1", search.Number);
            Assert.Equal("0101", search.Sitecode);

            // Saving replaces Results: SyncType becomes sync from ResultIsSync, and one
            // InformerFile element is written per name, in order.
            ctx.SaveSessionInfo(new Result());

            XElement results = XElement.Load(Path.Combine(_dir, "TokiGWSession.xml")).Elements("Results").Single();
            Assert.Equal("sync", results.Element("SyncType").Value);
            Assert.Equal(new[] { "a.xml", "b.xml" }, results.Elements("InformerFile").Select(e => e.Value));
        }

        [Fact]
        public void CommerceAlwaysRunsInTheBrowser()
        {
            // Commerce is forced to IE and Otsugo despite the Auto action, and the unparseable
            // handle zz gives a null handle rather than an error.
            TokiGWSessionCtx ctx = Load("<ActionType>Auto</ActionType><Kind>commerce</Kind><AppCtx><Handle>zz</Handle></AppCtx>");

            Assert.Equal(TokiGWAppActionType.IE, ctx.ActionType);
            Assert.Equal(TokiGWKind.COMMERCE, ctx.Kind);
            Assert.Equal(TokiGWSpecific.Otsugo, ctx.Specific);
            Assert.Null(ctx.AppCtxHandle);
        }

        [Fact]
        public void SessionWithoutRequestIsRefused()
        {
            File.WriteAllText(Path.Combine(_dir, "TokiGWSession.xml"), "<Session/>");
            // Assert.Throws matches the exact type: a session without Request throws plain
            // Exception, and a missing session file throws FileNotFoundException.
            Assert.Throws<Exception>(() => new TokiGWSessionCtx { RootDirectory = _dir }.LoadSessionInfo());
            Assert.Throws<FileNotFoundException>(() => new TokiGWSessionCtx { RootDirectory = _dir, SessionFileName = "none.xml" }.LoadSessionInfo());
        }
    }
}
