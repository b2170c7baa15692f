/*
 * Runs the built LTJSImporter.exe under mono as a separate process on a generated TJS folder, then
 * checks what it writes into a box folder: TJBox.xml with the box type and materials, plus the
 * name or building write-in files. Each test gets a fresh folder holding tjs, box and the
 * redirected temp folder where the program logs, and the log's content is part of what is checked.
 * Passing cases wait for exit code 0, while the missing-folder case polls the log and kills the
 * process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace Legal.Tests.LTJSImporterTests
{
    /// <summary>
    /// LTJSImporter.exe run as the launcher runs it, on a TJS folder holding a registry page
    /// (ToukiJouhouData.html) laid out as the service sends it: an applet whose p_data holds the
    /// record text between &lt;DATA&gt; and &lt;/DATA&gt; with literal \r\n line breaks,
    /// run-length compressed (a digit repeats the character before it).
    /// </summary>
    public class LTJSImporterTests : IDisposable
    {
        /// <summary>
        /// A building register page, sent with p_kubun 1; its title part holds the location, house
        /// number and structure that the building test reads back.
        /// </summary>
        private static readonly string[] Tatemono = {
            "┏━9┯━9┓",
            "┃表題部（主である建物の表示）│調製│余白│不動産番号│１２３４５６７８９０１２４┃",
            "┠─9┼─9┨",
            "┃所在図番号│余白┃",
            "┠─9┼─9┨",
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
        /// A company page, sent with p_kubun 3; the half-width digits between full-width spaces are
        /// run-length counts of padding, which is why the meibo checks look for substrings.
        /// </summary>
        private static readonly string[] Kaisya = {
            "会社法人等番号　０１００－０１－１２３４５６",
            "┏━6┯━9━9━6┓",
            "┃商　号　　　│株式会社テスト商事　9　9　9　5┃",
            "┠─6┼─9─9─6┨",
            "┃本　店　　　│千代田区一番町１番１号　9　9　9　┃",
            "┗━6┷━9━9━6┛",
        };

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ltjsimporter-" + Guid.NewGuid().ToString("N"));

        public LTJSImporterTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string TjsDir(string kubun, string[] lines)
        {
            string dir = Path.Combine(_dir, "tjs");
            Directory.CreateDirectory(dir);
            // The backslashes are doubled so the file holds the two-character sequences \r and \n,
            // and the DATA tags are HTML-escaped because they sit inside an attribute.
            string data = "&lt;DATA&gt;\\r\\n" + string.Join("\\r\\n", lines) + "\\r\\n&lt;/DATA&gt;";
            string html =
                "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=UTF-8\"></head><body>\n" +
                "<applet width=\"1\" height=\"1\">\n" +
                "<param name=\"p_seq\" value=\"42\">\n" +
                "<param name=\"p_kubun\" value=\"" + kubun + "\">\n" +
                "<param name=\"p_tibancd\" value=\"1301\">\n" +
                "<param name=\"p_kind\" value=\"1\">\n" +
                "<param name=\"p_ymdhms\" value=\"20240115103000\">\n" +
                "<param name=\"p_data\" value=\"" + data + "\">\n" +
                "<param name=\"p_udc\" value=\"&lt;UDC&gt;\\r\\n&lt;/UDC&gt;\">\n" +
                "</applet></body></html>\n";
            // Written as UTF-8 with a byte order mark, matching the page's declared charset.
            File.WriteAllText(Path.Combine(dir, "ToukiJouhouData.html"), html, new UTF8Encoding(true));
            return dir;
        }

        private string BoxDir()
        {
            string dir = Path.Combine(_dir, "box");
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The test project references the program, so it is built beside the tests.
        private static string Exe
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LTJSImporter.exe"); }
        }

        private Process Start(string args)
        {
            // The exe path is quoted so that spaces in the test output folder don't split it.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Exe + "\" " + args);
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            // The program's log goes to %TEMP%/Legal/Log/LTJSImporter.log: here under the test's folder.
            psi.EnvironmentVariables["TMPDIR"] = _dir;
            return Process.Start(psi);
        }

        private void Run(string args)
        {
            using (Process p = Start(args))
            {
                // Two minutes at most; stderr becomes the failure message when the exit code isn't
                // 0.
                Assert.True(p.WaitForExit(120000), "LTJSImporter did not finish");
                Assert.True(p.ExitCode == 0, p.StandardError.ReadToEnd());
            }
        }

        private string LogText
        {
            get
            {
                string log = Path.Combine(_dir, "Legal", "Log", "LTJSImporter.log");
                // A missing log file reads as empty, so a clean run can be asserted as an empty
                // string.
                return File.Exists(log) ? File.ReadAllText(log) : string.Empty;
            }
        }

        [Fact]
        public void ImportsACompanyPageIntoASyougyouBox()
        {
            string tjs = TjsDir("3", Kaisya);
            string box = BoxDir();

            Run("/tjsdir=" + tjs + " /boxdir=" + box + " /boxtype=SyougyouBox");

            XElement tjBox = XElement.Load(Path.Combine(box, "TJBox.xml"));
            Assert.Equal("SyougyouBox", tjBox.Element("BoxType").Value);
            XElement material = tjBox.Element("Materials").Elements().Single();
            Assert.Contains("TJS/Zenbujikou", material.ToString());
            string meibo = File.ReadAllText(Path.Combine(box, "MeiboWriteIn.xml"));
            // Contains rather than Equal, so the padding around the trade name and address doesn't
            // matter.
            Assert.Contains("株式会社テスト商事", meibo);
            Assert.Contains("千代田区一番町１番１号", meibo);
        }

        [Fact]
        public void ImportsABuildingPageIntoTheBukkenOfABukkenBox()
        {
            string tjs = TjsDir("1", Tatemono);
            string box = BoxDir();
            // Seeds Bukken.xml with a building key and empty sections for the page to fill.
            File.WriteAllText(Path.Combine(box, "Bukken.xml"), "<bukken><key><type>建物</type><id>7</id></key><表題部/><甲区履歴/><乙区履歴/></bukken>");

            Run("/tjsdir=" + tjs + " /boxdir=" + box + " /boxtype=BukkenBox");

            // An empty log means the import logged nothing.
            Assert.Equal(string.Empty, LogText);
            XElement tjBox = XElement.Load(Path.Combine(box, "TJBox.xml"));
            Assert.Equal("BukkenBox", tjBox.Element("BoxType").Value);
            Assert.Single(tjBox.Element("Materials").Elements());
            XElement hyoudai = XElement.Load(Path.Combine(box, "BukkenWriteIn.xml")).Element("表題情報");
            Assert.Equal("千代田区一番町　１番地１", hyoudai.Element("所在").Value);
            Assert.Equal("１番１", hyoudai.Element("家屋番号").Value);
            // Values keep the full-width characters and inner spaces they have on the page.
            Assert.Equal("木造瓦葺２階建", hyoudai.Element("構造").Value);
        }

        [Fact]
        public void BadBoxTypeImportsAsABukkenBoxAndACompanyPageIsRefused()
        {
            string tjs = TjsDir("3", Kaisya);
            string box = BoxDir();

            Run("/tjsdir=" + tjs + " /boxdir=" + box + " /boxtype=Kaisya");

            // The unparsed type stays BukkenBox; the company page is no land or building record, so
            // the import is logged and undone, and the box is still saved.
            Assert.Contains("不動産登記簿データではありません", LogText);
            XElement tjBox = XElement.Load(Path.Combine(box, "TJBox.xml"));
            Assert.Equal("BukkenBox", tjBox.Element("BoxType").Value);
            Assert.Empty(tjBox.Element("Materials").Elements());
            Assert.False(File.Exists(Path.Combine(box, "MeiboWriteIn.xml")));
        }

        [Fact]
        public void MissingTjsFolderIsLoggedAndShownAndNoBoxIsWritten()
        {
            string box = BoxDir();

            // Start, not Run: this process may never exit by itself.
            using (Process p = Start("/tjsdir=" + Path.Combine(_dir, "none") + " /boxdir=" + box + " /boxtype=BukkenBox"))
            {
                // The error is logged, then shown in a message box that waits for the user.
                for (int i = 0; i < 600 && !LogText.Contains("DirectoryNotFoundException"); i++)
                {
                    Thread.Sleep(100);
                }
                if (!p.HasExited)
                {
                    // Kill ends the message box wait; WaitForExit then makes sure the process is
                    // gone before Dispose deletes the folder.
                    p.Kill();
                }
                p.WaitForExit();
            }

            Assert.Contains("DirectoryNotFoundException", LogText);
            // Here the failure comes before the box is saved, unlike the bad-box-type case.
            Assert.False(File.Exists(Path.Combine(box, "TJBox.xml")));
        }
    }
}
