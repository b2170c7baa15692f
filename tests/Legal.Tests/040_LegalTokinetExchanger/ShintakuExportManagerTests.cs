/*
 * Tests the trust-catalogue package round trip. CreateExport puts each catalogue folder under Work
 * into a numbered inner zip with an info.xml. It then wraps those zips, with an export.xml, in an
 * outer zip. CreateImport unpacks the outer zip into one folder per inner zip. The tests read the
 * packages with ZipUtil.ExtractZipAll and check the Mokuroku fields that the Args flags and the
 * XML file name produce. Each test instance works in its own GUID-named temp directory, which the
 * constructor creates and Dispose removes.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.Util.Zip;
using Legal.Tokinet.Exchanger.Shintaku;
using Xunit;

namespace Legal.Tests.TokinetExchanger
{
    /// <summary>
    /// The trust-catalogue (信託目録) package that LTokinetExchanger writes with /Action=OlShintakuExport and
    /// reads with /Action=OlShintakuImport (Shintaku.ExportManager).
    /// </summary>
    public class ShintakuExportManagerTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps repeated runs apart; Dispose deletes only this folder and leaves the
        /// shared parent in place.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ShintakuExportManagerTests", Guid.NewGuid().ToString("N"));

        public ShintakuExportManagerTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string Combine(params string[] parts)
        {
            // Prepends _dir to the given segments, so Combine("work", "目録A") becomes
            // <_dir>/work/目録A.
            return Path.Combine(new[] { _dir }.Concat(parts).ToArray());
        }

        [Fact]
        public void Export_ThenImport_RoundTripsEachCatalogue()
        {
            // Each subfolder of Work is one catalogue, and the 14-digit stamp in its XML file name
            // becomes SakuseiNichiji.
            string work = Combine("work", "目録A");
            Directory.CreateDirectory(work);
            File.WriteAllText(Path.Combine(work, "shintaku_20240131093000.xml"), "<信託目録/>");
            // A non-XML file beside the catalogue XML is listed under TempuFileList and sets
            // TempuFileUmuFlag to 1.
            File.WriteAllBytes(Path.Combine(work, "gaiji01.bmp"), new byte[] { 0x42, 0x4d });
            string result = Combine("result");
            Directory.CreateDirectory(result);

            // Args is a comma-separated flag list, and FileName names the outer zip written into
            // Result.
            var export = new ExportManager { Work = Combine("work"), Result = result, Args = "添済,署済,件名:登記用目録", FileName = "mokuroku.zip" };
            export.CreateExport();

            string outer = Combine("outer");
            ZipUtil.ExtractZipAll(Path.Combine(result, "mokuroku.zip"), outer);
            XElement exportXml = XElement.Load(Path.Combine(outer, "export.xml"));
            // export.xml must name the inner zip, which is numbered from 001 and followed by 信託目録.
            Assert.Contains(exportXml.Descendants(), e => e.Value == "001信託目録.zip");
            string inner = Combine("inner");
            ZipUtil.ExtractZipAll(Path.Combine(outer, "001信託目録.zip"), inner);
            XElement mokuroku = XElement.Load(Path.Combine(inner, "info.xml")).Element("Mokuroku");
            // 添済 = attached (4), 署済 = signed (1); the subject follows "件名:"; the time comes from the file name.
            Assert.Equal("4", mokuroku.Element("ShoriJokyoKubun").Value);
            Assert.Equal("1", mokuroku.Element("ShomeiUmuFlag").Value);
            Assert.Equal("登記用目録", mokuroku.Element("Kemmei").Value);
            // A yyyyMMddHHmmss stamp in the name is rewritten as yyyy/MM/dd HH:mm:ss.
            Assert.Equal("2024/01/31 09:30:00", mokuroku.Element("SakuseiNichiji").Value);
            Assert.Equal("1", mokuroku.Element("TempuFileUmuFlag").Value);
            Assert.Equal("gaiji01.bmp", mokuroku.Element("TempuFileList").Element("TempuFile").Element("FileName").Value);

            // Import unpacks each catalogue into a folder of its own, without the package's info.xml.
            string imported = Combine("imported");
            Directory.CreateDirectory(imported);
            // For import, Work is the outer zip file rather than a folder.
            new ExportManager { Work = Path.Combine(result, "mokuroku.zip"), Result = imported }.CreateImport();
            // The imported folder keeps the inner zip's name, .zip suffix included.
            string folder = Path.Combine(imported, "001信託目録.zip");
            // The ordinal sort makes the comparison independent of GetFiles order and of culture.
            Assert.Equal(new[] { "gaiji01.bmp", "shintaku_20240131093000.xml" },
                Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray());
        }

        [Fact]
        public void Export_WithoutFlags_IsCreatedAndUnsigned()
        {
            string work = Combine("work", "目録A");
            Directory.CreateDirectory(work);
            File.WriteAllText(Path.Combine(work, "shintaku_20240131.xml"), "<信託目録/>");

            // Empty Args and no Result or FileName exercise the defaults.
            new ExportManager { Work = Combine("work"), Args = "" }.CreateExport();

            // No Result: the package goes into Work as export.zip.
            string outer = Combine("outer"), inner = Combine("inner");
            ZipUtil.ExtractZipAll(Combine("work", "export.zip"), outer);
            ZipUtil.ExtractZipAll(Path.Combine(outer, "001信託目録.zip"), inner);
            XElement mokuroku = XElement.Load(Path.Combine(inner, "info.xml")).Element("Mokuroku");
            // Without 添済 the status is 2, and without 署済 the signature flag is 0.
            Assert.Equal("2", mokuroku.Element("ShoriJokyoKubun").Value);
            Assert.Equal("0", mokuroku.Element("ShomeiUmuFlag").Value);
            // With no 件名: flag the subject falls back to 信託目録.
            Assert.Equal("信託目録", mokuroku.Element("Kemmei").Value);
            // An eight-digit date-only stamp yields a time of midnight.
            Assert.Equal("2024/01/31 00:00:00", mokuroku.Element("SakuseiNichiji").Value);
        }

        [Fact]
        public void Export_OfCatalogueWithoutDateInItsName_IsStampedNow()
        {
            string work = Combine("work", "目録A");
            Directory.CreateDirectory(work);
            // The name has no digits, so the creation time has to come from the clock.
            File.WriteAllText(Path.Combine(work, "mokuroku.xml"), "<信託目録/>");

            new ExportManager { Work = Combine("work"), Args = "添済" }.CreateExport();

            string outer = Combine("outer"), inner = Combine("inner");
            ZipUtil.ExtractZipAll(Combine("work", "export.zip"), outer);
            ZipUtil.ExtractZipAll(Path.Combine(outer, "001信託目録.zip"), inner);
            XElement mokuroku = XElement.Load(Path.Combine(inner, "info.xml")).Element("Mokuroku");
            DateTime stamped = DateTime.ParseExact(mokuroku.Element("SakuseiNichiji").Value, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            // The five-minute window allows for the time between writing the package and reading
            // it back.
            Assert.True(Math.Abs((DateTime.Now - stamped).TotalMinutes) < 5);
        }

        [Fact]
        public void Import_WithoutPackage_Throws()
        {
            // Work points at a zip that was never created.
            var import = new ExportManager { Work = Combine("none.zip"), Result = _dir };
            // Assert.Throws passes only for exactly Exception, not a derived type, and the message
            // must match word for word.
            Assert.Equal("Workファイルが存在していません", Assert.Throws<Exception>(() => import.CreateImport()).Message);
        }
    }
}
