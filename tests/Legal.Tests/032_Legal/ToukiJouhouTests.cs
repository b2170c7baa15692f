/*
 * Builds registry pages on disk and runs them through parsing, record analysis, box import and
 * save/load, request-session persistence, prefecture splitting and share arithmetic. TjsPage is
 * the shared fixture: Write renders line arrays as an applet page in a fresh temp folder, and
 * Analyze chains ToukiJouhouData.ParseHtmlDocument into TkbAnalyzer. The box and post-processor
 * tests pass Write's folder, not the file path, so they depend on Write saving under
 * TJSConstants.ToukiJouhouDataFileName. Each test uses its own Guid folder, so tests share no
 * files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Legal.ToukiJouhouBox;
using Legal.ToukiJouhouBox.Syougyou;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.DataModel.Toukibo;
using Legal.ToukiJouhouService.UDC;
using Xunit;

namespace Legal.Tests.ToukiJouhou
{
    /// <summary>
    /// Registry pages laid out as the service sends them: an applet whose p_data holds the record
    /// text between &lt;DATA&gt; and &lt;/DATA&gt; with literal \r\n line breaks, run-length
    /// compressed (a digit repeats the character before it). Saved as UTF-8 with a byte order mark:
    /// the HtmlAgilityPack in use reads a page by its byte order mark, not by its meta charset.
    /// </summary>
    internal static class TjsPage
    {
        /// <summary>
        /// A land record: a title section with one parcel row, then an ownership section whose
        /// second row continues the first row's holder column.
        /// </summary>
        public static readonly string[] Tochi = {
            "┏━9┯━9┓",
            "┃表題部（土地の表示）│調製│余白│不動産番号│１２３４５６７８９０１２３┃",
            "┠─9┼─9┨",
            "┃地図番号│Ａ１１│筆界特定│余白┃",
            "┃所　在　│千代田区一番町│余白┃",
            "┠─9┼─9┨",
            "┃①地番│②地目│③地積　㎡│原因及びその日付〔登記の日付〕┃",
            "┠─┼─┼─┼─┨",
            "┃１番１│宅地│　　１００：００│平成１０年１月１日┃",
            "┗━9┷━9┛",
            "┏━9┓",
            "┃権利部（甲区）（所有権に関する事項）┃",
            "┃順位番号│登記の目的│受付年月日・受付番号│権利者その他の事項┃",
            "┠─┼─┼─┼─┨",
            "┃１│所有権保存│平成１０年１月１日│所有者　千代田区一番町１番１号┃",
            "┃　│　│第１２３号│　甲野太郎┃",
            "┗━9┛",
        };

        /// <summary>
        /// A building record laid out like Tochi but with a house-number block. It has no rights
        /// section.
        /// </summary>
        public static readonly string[] Tatemono = {
            "┏━9┯━9┓",
            "┃表題部（主である建物の表示）│調製│余白│不動産番号│１２３４５６７８９０１２４┃",
            "┠─9┼─9┨",
            "┃所在図番号│余白┃",
            "┃所　在　│千代田区一番町　１番地１│余白┃",
            "┠─9┼─9┨",
            "┃家屋番号│１番１│余白┃",
            "┠─9┼─9┨",
            "┃①種類│②構造│③床面積　㎡│原因及びその日付〔登記の日付〕┃",
            "┠─┼─┼─┼─┨",
            "┃居宅│木造瓦葺２階建│１階　５０：００│平成１０年１月１日新築┃",
            "┗━9┷━9┛",
        };

        /// <summary>
        /// A company record. The registry number line comes before the frame, and the digits 6, 9
        /// and 5 compress runs of full-width spaces.
        /// </summary>
        public static readonly string[] Kaisya = {
            "会社法人等番号　０１００－０１－１２３４５６",
            "┏━6┯━9━9━6┓",
            "┃商　号　　　│株式会社テスト商事　9　9　9　5┃",
            "┠─6┼─9─9─6┨",
            "┃本　店　　　│千代田区一番町１番１号　9　9　9　┃",
            "┗━6┷━9━9━6┛",
        };

        /// <summary>
        /// Returns the page path. udc is placed verbatim inside the escaped UDC block, so each
        /// entry must bring its own trailing literal \r\n.
        /// </summary>
        public static string Write(string dir, string kubun, string[] lines, string ymdhms, string udc = "")
        {
            Directory.CreateDirectory(dir);
            // "\\r\\n" puts a backslash, r, backslash, n into the attribute rather than a real
            // line break. The escaped DATA markers become real angle brackets only once the
            // attribute is decoded.
            string data = "&lt;DATA&gt;\\r\\n" + string.Join("\\r\\n", lines) + "\\r\\n&lt;/DATA&gt;";
            string html =
                "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\"></head><body>\n" +
                "<applet width=\"1\" height=\"1\">\n" +
                "<param name=\"p_seq\" value=\"42\">\n" +
                "<param name=\"p_kubun\" value=\"" + kubun + "\">\n" +
                "<param name=\"p_tibancd\" value=\"1301\">\n" +
                "<param name=\"p_kind\" value=\"1\">\n" +
                "<param name=\"p_jiki\" value=\"1\">\n" +
                "<param name=\"p_ymdhms\" value=\"" + ymdhms + "\">\n" +
                "<param name=\"p_data\" value=\"" + data + "\">\n" +
                "<param name=\"p_udc\" value=\"&lt;UDC&gt;\\r\\n" + udc + "&lt;/UDC&gt;\">\n" +
                "</applet></body></html>\n";
            // Always the standard data file name, which is what the box importers and the post
            // processor look for in a folder.
            string path = Path.Combine(dir, TJSConstants.ToukiJouhouDataFileName);
            // UTF8Encoding(true) writes the byte order mark that the class summary says the parser
            // relies on.
            File.WriteAllText(path, html, new UTF8Encoding(true));
            return path;
        }

        /// <summary>
        /// Only builds the path. Write creates it, and tests that use the folder without Write
        /// create it themselves.
        /// </summary>
        public static string NewDir()
        {
            return Path.Combine(Path.GetTempPath(), "LegalTests032", Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Both steps go through real files, so a failure here can come from parsing as well as
        /// from analysis.
        /// </summary>
        public static TkbToukibo Analyze(string kubun, string[] lines)
        {
            ToukiJouhouData data = new ToukiJouhouData();
            data.ParseHtmlDocument(Write(NewDir(), kubun, lines, "20240115103000"));
            return new TkbAnalyzer().Analyze(data);
        }
    }

    public class ToukiJouhouDataTests
    {
        [Fact]
        public void ParsesAppletParamsAndExpandsRunLengthText()
        {
            ToukiJouhouData data = new ToukiJouhouData();
            data.ParseHtmlDocument(TjsPage.Write(TjsPage.NewDir(), "1", TjsPage.Tochi, "20240115103000"));

            Assert.Equal(TJSServiceKubun.Fudousan, data.Kubun);
            Assert.Equal("20240115103000", data.CurrentYMDHMS);
            Assert.Equal("1301", data.Tibancd);
            Assert.Equal("42", data.SeqNo);
            // One parsed line per source line, so the line break after the opening DATA marker and
            // the one before the closing marker add no empty lines.
            Assert.Equal(TjsPage.Tochi.Length, data.Text.Lines.Count);
            // Expansion example: each "━9" in Tochi[0] comes out as a run of nine ━.
            Assert.Equal("┏━━━━━━━━━┯━━━━━━━━━┓", data.Text.Lines[0].ToPlainVarLenString());
            // Index 8 is the parcel row (0 is the top border, 7 the column rule).
            Assert.Equal("┃１番１│宅地│　　１００：００│平成１０年１月１日┃", data.Text.Lines[8].ToPlainVarLenString());
        }

        [Fact]
        public void APageIsReadInTheCharsetItsMetaDeclares()
        {
            string path = TjsPage.Write(TjsPage.NewDir(), "1", TjsPage.Tochi, "20240115103000");
            // Only the meta tag contains "UTF-8", so this rewrites the declared charset and
            // re-saves the page in EUC-JP without a byte order mark. The parser then has only the
            // meta charset to decode by.
            File.WriteAllText(path, File.ReadAllText(path).Replace("UTF-8", "EUC-JP"), Encoding.GetEncoding("euc-jp"));
            ToukiJouhouData data = new ToukiJouhouData();
            data.ParseHtmlDocument(path);

            Assert.Equal("┃１番１│宅地│　　１００：００│平成１０年１月１日┃", data.Text.Lines[8].ToPlainVarLenString());
        }

        [Fact]
        public void GaijiInTextGetsItsGlyphBitmap()
        {
            ToukiJouhouData data = new ToukiJouhouData();
            // A single pattern entry for code 0000A1B2, in the escaped form Write expects.
            string udc = "&lt;0000A1B2100808FF00FF00FF00FF00&gt;\\r\\n";
            // An empty timestamp is allowed here; only the text and its glyph are checked.
            data.ParseHtmlDocument(TjsPage.Write(TjsPage.NewDir(), "1", new[] { "┃甲&lt;0000A1B2&gt;乙┃" }, "", udc));

            TJSCharString line = data.Text.Lines.Single();
            // Five characters: ┃, 甲, the glyph, 乙, ┃. The whole escaped code tag collapses into
            // one character.
            Assert.Equal(5, line.Length);
            Assert.True(line[2].IsUdcBmpChar);
            Assert.Equal("0000A1B2", line[2].UdcCode);
            // The pattern comes from Udc24, keyed by the same code the text character carries.
            using (System.Drawing.Bitmap bmp = UdcPatternBitmapConverter.CreateBitmap(data.UdcPattern.Udc24.GetPattern("0000A1B2").Data))
            {
                Assert.Equal(8, bmp.Width);
                Assert.Equal(8, bmp.Height);
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), bmp.GetPixel(3, 0).ToArgb());
                Assert.Equal(System.Drawing.Color.White.ToArgb(), bmp.GetPixel(3, 1).ToArgb());
            }

            // The glyph file lookup builds the bitmap file from the page's pattern.
            UdcImageFileManager files = new UdcImageFileManager();
            files.UdcPatterns = data.UdcPattern.Udc24;
            Assert.True(File.Exists(files.GetFilePath("0000A1B2")));
        }

        [Fact]
        public void ErrorBlockInDataIsRaised()
        {
            ToukiJouhouData data = new ToukiJouhouData();
            // An ERROR block takes the place of the record lines.
            string path = TjsPage.Write(TjsPage.NewDir(), "1", new[] { "&lt;ERROR&gt;該当なし&lt;/ERROR&gt;" }, "");
            Exception ex = Assert.ThrowsAny<Exception>(() => data.ParseHtmlDocument(path));
            // The exception message is exactly the block's inner text.
            Assert.Equal("該当なし", ex.Message);
        }

        [Fact]
        public void UnknownLayoutIsRejected()
        {
            // The lambda covers both parsing and analysis, so this only requires that one of them
            // throws for a layout the analyzer does not know.
            Assert.ThrowsAny<Exception>(() => TjsPage.Analyze("1", new[] { "┃何か│別の書式┃" }));
        }
    }

    public class TkbAnalyzerTests
    {
        [Fact]
        public void BuildingRecord()
        {
            // Tochi and Tatemono are both written with kubun "1", so the analyzer picks land or
            // building from the page layout itself.
            TkbTatemonoToukibo tkb = Assert.IsType<TkbTatemonoToukibo>(TjsPage.Analyze("1", TjsPage.Tatemono));

            TkbTatemonoHyoudaibu h = tkb.TatemonoHyoudaibu;
            Assert.Equal("１番１", h.GetKaokuBangouPlainString());
            Assert.Equal("１２３４５６７８９０１２４", h.FudousanBangou.GetPlainVarString());
            TkbTatemonoToukiLine line = h.TatemonoToukiLines.Single();
            Assert.Equal("居宅", line.Syurui.GetPlainVarString());
            Assert.Equal("木造瓦葺２階建", line.Kouzou.GetPlainVarString());
        }

        [Fact]
        public void OldLandRecordKeepsEachLandLine()
        {
            // An older layout: 調製余白 is one cell, cause and registration date are separate columns,
            // and a second parcel row records the split.
            string[] oldTochi = {
                "┏━9┯━9┓",
                "┃表題部（土地の表示）│調製余白│地図番号│Ａ１１┃",
                "┠─9┼─9┨",
                "┃所　在　│千代田区一番町│余白┃",
                "┠─9┼─9┨",
                "┃①地番│②地目│③地積　㎡│原因及びその日付│登記の日付┃",
                "┠─┼─┼─┼─┼─┨",
                "┃１番１│宅地│　　１００：００│余白│平成１０年１月１日┃",
                "┠─┼─┼─┼─┼─┨",
                "┃余白│余白│　　　５０：００│１番２を分筆│平成１１年１月１日┃",
                "┗━9┷━9┛",
            };
            TkbTochiToukibo tkb = Assert.IsType<TkbTochiToukibo>(TjsPage.Analyze("1", oldTochi));

            // Both parcel rows survive, including the one whose number and category are 余白.
            Assert.Equal(2, tkb.TochiHyoudaibu.TochiToukiLines.Count);
            Assert.Equal("１番１", tkb.TochiHyoudaibu.TochiToukiLines[0].Chiban.GetPlainVarString());
            // The cause cell is joined and trimmed before it is compared.
            Assert.Equal("１番２を分筆", tkb.TochiHyoudaibu.TochiToukiLines[1].GenninHizuke.ToSingleLine(TJSCharText.ConcatOptions.Trim).ToPlainVarLenString());
        }
    }

    public class ToukiJouhouBoxTests
    {
        [Fact]
        public void ImportedCompanyRecordSurvivesSaveAndLoad()
        {
            string tjsDir = TjsPage.NewDir();
            // Kubun "3" marks a company record.
            TjsPage.Write(tjsDir, "3", TjsPage.Kaisya, "20240115103000");
            string boxDir = TjsPage.NewDir();
            Directory.CreateDirectory(boxDir);

            SyougyouBox box = new SyougyouBox();
            // Load comes before the import, and the import comes before Save, so the import is
            // attached to this folder.
            box.Load(boxDir);
            box.ImportTJSDataAction(tjsDir);
            box.Save();

            // The company name is written into MeiboWriteIn.xml without the padding spaces that
            // follow it on the page.
            Assert.Equal("株式会社テスト商事", XElement.Load(Path.Combine(boxDir, "MeiboWriteIn.xml")).Descendants("name").Single().Value);

            SyougyouBox loaded = new SyougyouBox();
            loaded.Load(boxDir);
            ToukiJouhouMaterial m = loaded.Materials.Single();
            Assert.Equal("TJS/Zenbujikou", m.ContentType);
            // The page's p_ymdhms "20240115103000" is read as year, month, day, hour, minute,
            // second: 2024-01-15 10:30:00.
            Assert.Equal(new DateTime(2024, 1, 15, 10, 30, 0), m.Created);
            ToukiJouhouAttachment main = m.GetMainAttachment();
            Assert.Equal(TJSConstants.ToukiJouhouDataFileName, main.LogicalFileName);
            Assert.True(File.Exists(main.GetFullPath()));
        }

        [Fact]
        public void ImportedLandRecordIsWrittenBackIntoThePropertyData()
        {
            string tjsDir = TjsPage.NewDir();
            TjsPage.Write(tjsDir, "1", TjsPage.Tochi, "20240115103000");
            string boxDir = TjsPage.NewDir();
            Directory.CreateDirectory(boxDir);
            // A minimal land property, with type 土地 and id 7, whose sections start empty.
            File.WriteAllText(Path.Combine(boxDir, "Bukken.xml"), "<bukken><key><type>土地</type><id>7</id></key><表題部/><甲区履歴/><乙区履歴/></bukken>");

            Legal.ToukiJouhouBox.Bukken.BukkenBox box = new Legal.ToukiJouhouBox.Bukken.BukkenBox();
            box.Load(boxDir);
            box.ImportTJSDataAction(tjsDir);
            box.Save();

            Assert.Equal("TJS/Zenbujikou", box.Materials.Single().ContentType);
            XElement key = XElement.Load(Path.Combine(boxDir, "BukkenWriteIn.xml")).Element("key");
            Assert.Equal("千代田区一番町", key.Element("syozai").Value);
            Assert.Equal("１番１", key.Element("bango").Value);
            Assert.Equal("１００・００", XElement.Load(Path.Combine(boxDir, "BukkenWriteIn.xml")).Element("表題情報").Element("地積").Value);
        }

        [Fact]
        public void AttachedEntriesSurvivePropertySaveAndLoad()
        {
            string dir = TjsPage.NewDir();
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "Bukken.xml");
            // One ownership entry with a single attached (付記) entry nested under its main entry.
            File.WriteAllText(file, "<bukken><key><type>土地</type><id>7</id></key><表題部/><甲区履歴><登記><番号>1</番号><本登記>"
                + "<登記内容><登記の目的>所有権移転</登記の目的></登記内容><付記リスト><登記><番号>1</番号><本登記>"
                + "<登記内容><登記の目的>登記名義人住所変更</登記の目的></登記内容></本登記></登記></付記リスト>"
                + "</本登記></登記></甲区履歴><乙区履歴/></bukken>");

            var data = new Legal.ToukiJouhouBox.Bukken.TkrBukkenData();
            data.LoadBukkenXml(file);
            // Saves over the same file, so the reload reads what this writer produced.
            data.SaveBukkenXmlForTest(file);
            var loaded = new Legal.ToukiJouhouBox.Bukken.TkrBukkenData();
            loaded.LoadBukkenXml(file);

            var fuki = loaded.Kouku[0].HonTouki.FukiList.Single();
            Assert.Equal("1", fuki.JunniBangou);
            Assert.Equal("登記名義人住所変更", fuki.HonTouki.ToukiNaiyou.Mokuteki);
        }

        [Fact]
        public void FolderWithoutRecordFallsBackToItsPdf()
        {
            string tjsDir = TjsPage.NewDir();
            Directory.CreateDirectory(tjsDir);
            // The folder holds only a PDF whose name is prefixed with Chizu, and no data page.
            File.WriteAllText(Path.Combine(tjsDir, "Chizu" + TJSConstants.ToukiJouhouPDFFileName), "%PDF-1.4");
            string boxDir = TjsPage.NewDir();
            Directory.CreateDirectory(boxDir);

            SyougyouBox box = new SyougyouBox();
            box.Load(boxDir);
            ToukiJouhouMaterial m = box.ImportTJSDataAction(tjsDir);

            // The prefix decides the material's name.
            Assert.Equal("地図", m.Name);
            // The returned material is the very object stored in the box.
            Assert.Same(m, box.Materials.Single());
        }

        [Fact]
        public void FolderWithNeitherRethrows()
        {
            string tjsDir = TjsPage.NewDir();
            Directory.CreateDirectory(tjsDir);
            string boxDir = TjsPage.NewDir();
            Directory.CreateDirectory(boxDir);

            SyougyouBox box = new SyougyouBox();
            box.Load(boxDir);
            // With neither file present, FileNotFoundException reaches the caller and no material
            // is added.
            Assert.Throws<FileNotFoundException>(() => box.ImportTJSDataAction(tjsDir));
            Assert.Empty(box.Materials);
        }

        [Fact]
        public void LoadOfMissingFolderFails()
        {
            // NewDir does not create the folder, so this loads a path that does not exist.
            Assert.Throws<ArgumentException>(() => new SyougyouBox().Load(TjsPage.NewDir()));
        }
    }

    public class TJSSeikyuuSessionTests
    {
        [Fact]
        public void SessionFolderRoundTrip()
        {
            string dir = TjsPage.NewDir();
            Directory.CreateDirectory(dir);
            TJSSeikyuuSession session = new TJSSeikyuuSession();
            // The session and its request get different states so the reload can tell them apart.
            session.State = TJSSeikyuuCtxState.Success;
            session.ServiceKubun = TJSServiceKubun.Fudousan;
            TJSSeikyuuCtx ctx = new TJSSeikyuuCtx();
            ctx.SeikyuuID = "A1";
            ctx.State = TJSSeikyuuCtxState.Fail;
            ctx.FudousanJikou = new TJSFudousanSeikyuuJikou();
            ctx.FudousanJikou.FudousanKind = TJSFudousanKind.Tatemono;
            ctx.FudousanJikou.Syurui = TJSFudousanSeikyuuSyurui.Chizu;
            ctx.FudousanJikou.ChibanOrKaoku = "１番１";
            ctx.FudousanJikou.SyozaiCtx.TibanCode = "13101001";
            ctx.FudousanJikou.Heisa = true;
            // The folder path is saved with the request and read back as it was.
            ctx.KeyInfoBag.TJDataDir = @"C:\tjs\data";
            session.Requests.Add(ctx);
            TJSSeikyuuSessionFolder folder = new TJSSeikyuuSessionFolder { RootDirectory = dir };
            folder.SaveSeikyuuSession(session);

            // The launcher of the importer reads the data folder straight from the saved XML.
            XElement saved = XElement.Load(Path.Combine(dir, "SeikyuuSession.xml"));
            Assert.Equal(@"C:\tjs\data", saved.Descendants("KeyInfoBag").Single().Element("TJDataDir").Value);
            // The enums are written under their own names, which 014's BukkenWriteIn compares.
            XElement request = saved.Descendants("SeikyuuID").Single().Parent;
            Assert.Equal(new[] { "Fail", "Tatemono", "Chizu" },
                new[] { request.Element("State").Value, request.Descendants("FudousanKind").Single().Value, request.Descendants("Syurui").Single().Value });

            // A fresh folder object over the same root loads the session from the saved XML.
            TJSSeikyuuSession loaded = new TJSSeikyuuSessionFolder { RootDirectory = dir }.SeikyuuSession;
            Assert.Equal(TJSSeikyuuCtxState.Success, loaded.State);
            TJSSeikyuuCtx c = loaded.Requests.Single();
            Assert.Equal("A1", c.SeikyuuID);
            Assert.Equal(TJSFudousanKind.Tatemono, c.FudousanJikou.FudousanKind);
            Assert.Equal(TJSFudousanSeikyuuSyurui.Chizu, c.FudousanJikou.Syurui);
            Assert.Equal("１番１", c.FudousanJikou.ChibanOrKaoku);
            Assert.Equal("13101001", c.FudousanJikou.SyozaiCtx.TibanCode);
            Assert.True(c.FudousanJikou.Heisa);
            Assert.Equal(@"C:\tjs\data", c.KeyInfoBag.TJDataDir);
        }

        [Fact]
        public void PostProcessorStoresResultAndRecordsItInTheKeyInfo()
        {
            string sessionDir = TjsPage.NewDir();
            Directory.CreateDirectory(sessionDir);
            string page = TjsPage.Write(TjsPage.NewDir(), "1", TjsPage.Tochi, "20240115103000");
            TJSKeyInfoBag bag = new TJSKeyInfoBag();

            TJSDataPostProcessor p = new TJSDataPostProcessor();
            // All three properties are set before SetResultContents, which reads the downloaded
            // page and fills the bag.
            p.SessionFolder = new TJSSeikyuuSessionFolder { RootDirectory = sessionDir };
            p.KeyInfoBag = bag;
            p.DownloadedContentsFilePath = page;
            p.SetResultContents();

            // TJDataDir is filled in by the processor and holds the page under the standard data
            // file name.
            Assert.True(File.Exists(Path.Combine(bag.TJDataDir, TJSConstants.ToukiJouhouDataFileName)));
            // Timestamp and parcel code are copied from the page's p_ymdhms and p_tibancd params.
            Assert.Equal("20240115103000", bag.CurrentYMDHMS);
            Assert.Equal("1301", bag.Tibancd);
        }
    }

    public class PrefectureCodeTests
    {
        /// <summary>
        /// A prefecture can start the text either as its name or as its two-digit code. Either way
        /// the rest of the text is returned without it.
        /// </summary>
        [Theory]
        [InlineData("東京都千代田区一番町", "13", "千代田区一番町")]
        [InlineData("13千代田区一番町", "13", "千代田区一番町")]
        [InlineData("北海道札幌市", "01", "札幌市")]
        public void SplitsPrefectureOff(string value, string code, string rest)
        {
            PrefectureCode.SplitSyozaiResult r = PrefectureCode.SplitSyozai(value);
            Assert.Equal(code, r.Prefecture.Code);
            Assert.Equal(rest, r.Syozai);
        }

        [Fact]
        public void WithoutPrefectureKeepsTheText()
        {
            // With no prefecture at the start, Prefecture is null and the text comes back
            // unchanged.
            PrefectureCode.SplitSyozaiResult r = PrefectureCode.SplitSyozai("千代田区一番町");
            Assert.Null(r.Prefecture);
            Assert.Equal("千代田区一番町", r.Syozai);
        }
    }

    public class FractionTests
    {
        [Fact]
        public void SharesAddUpAndReduce()
        {
            var calc = Legal.ToukiJouhouBox.Bukken.Fraction.LegalFractionCalculator.CreateInstance();
            calc.reset();
            // Full-width and half-width digits are both accepted: 1/2 + 1/4 = 2/4 + 1/4 = 3/4.
            calc.plusStr("２分の１");
            calc.plusStr("4分の1");
            Assert.False(calc.isError());
            Assert.Equal("４分の３", calc.getCurValueStr(true));
            // Dividing by zero is reported through isError rather than by an exception.
            calc.divideStr("0");
            Assert.True(calc.isError());
        }
    }
}
