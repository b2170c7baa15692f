/*
 * Installs a form resource, puts the display stylesheet into the newest resource folder and writes
 * three offer forms into a work folder. It then runs ShikibetsuExporter on their lower-cased
 * paths. The test extracts the output zip and reads export.xml to find the inner zips. Forms whose
 * file names share a timestamp part are expected in one inner zip, and the form with a different
 * timestamp in a second zip. Each inner zip's info.xml gives its count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Tests.FENROBEXTokinet;
using Legal.Tokinet.Exchanger.DataModel.Exchange;
using Xunit;

namespace Legal.Tests.TokinetExchanger
{
    /// <summary>
    /// LTokinetExchanger /Action=OlShikibetsuExport: the exporter as 039's App sets it up (no ShinseiFolder, the
    /// work folder's files lower-cased), with the forms' style sheets in the latest resource folder.
    /// </summary>
    [Collection("UserFolders")]
    public class ShikibetsuExportTests : IDisposable
    {
        // An underscore in the work folder, and 14 and more characters after it.
        private readonly string _work = Path.Combine(Path.GetTempPath(), "shikibetsu_work" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Only the work folder is removed; the installed resources stay in the shared user
        /// folders.
        /// </summary>
        public void Dispose()
        {
            Directory.Delete(_work, true);
        }

        [Fact]
        public void OffersOfOneTimeStampShareAZip_AnotherTimeStampGetsItsOwn()
        {
            // The test writes into shared user folders, and the UserFolders collection keeps xUnit
            // from running it in parallel with other tests in that collection.
            YoshikiResource.Install("HM0501200110001", PackageRuleTests.Rules);
            // The display stylesheet must sit under the newest resource folder.
            string sheets = Path.Combine(TokinetResources.Resources.YoshikiManager.GetLastestResouceFolder(), @"様式\登識");
            Directory.CreateDirectory(sheets);
            File.WriteAllText(Path.Combine(sheets, "ad0201Display.xsl"), "<xsl/>");
            Directory.CreateDirectory(_work);
            // The first two forms share a timestamp part; the third has its own.
            foreach (var name in new[] { "001offerform_20130409161312_0001.xml", "002offerform_20130409161312_0002.xml", "003offerform_20130410090000_0001.xml" })
                File.WriteAllText(Path.Combine(_work, name), "<登記識別情報提供様式/>");

            var exporter = new ShikibetsuExporter();
            exporter.ShikibetsuList = new List<string>();
            exporter.KubunStyle = ShoriJokyoKubunStyle.Sequence;
            // Paths are added in name order and lower-cased, matching the App setup the class
            // comment describes.
            foreach (var file in Directory.GetFiles(_work).OrderBy(f => f))
                exporter.ShikibetsuList.Add(Path.Combine(_work, Path.GetFileName(file)).ToLower());
            exporter.CategoryID = "docset";
            exporter.OutputZipPath = Path.Combine(_work, "export.zip");
            exporter.Run();

            using (var wd = new ZipWorkDirTransaction())
            {
                string dir = wd.ExtractZip(exporter.OutputZipPath);
                // export.xml names the inner zip for each group, in the order the first asserts
                // rely on.
                var zips = XDocument.Load(Path.Combine(dir, "export.xml")).Root.Elements("登記識別関係様式").Select(e => e.Element("ファイル名").Value).ToList();
                Assert.Equal(2, zips.Count);
                var first = wd.ExtractZip(Path.Combine(dir, zips[0]));
                Assert.True(File.Exists(Path.Combine(first, "002offerform_20130409161312_0002.xml")));
                // The first inner zip holds both forms with the shared timestamp, so its count is
                // 2.
                Assert.Equal("2", XDocument.Load(Path.Combine(first, "info.xml")).Descendants("BukkenKensu").Single().Value);
                var second = wd.ExtractZip(Path.Combine(dir, zips[1]));
                // The form with its own timestamp is alone in the second zip.
                Assert.Equal("1", XDocument.Load(Path.Combine(second, "info.xml")).Descendants("BukkenKensu").Single().Value);
            }
        }
    }
}
