using System;
using System.IO;
using System.Text;
using Legal.ToukiJouhouService.DataModel;
using Xunit;

namespace Legal.Tests.Legal032
{
    /// <summary>
    /// FenrobexInformerF reads the informer file that the online search gateway hands over: the
    /// property box shows its location and lot number, and the navigator takes its site code.
    /// </summary>
    public class FenrobexInformerFTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "informerf-" + Guid.NewGuid().ToString("N"));

        public FenrobexInformerFTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string Write(string xml)
        {
            string path = Path.Combine(_dir, "informerf20240105093007.tmp");
            File.WriteAllText(path, xml, Encoding.UTF8);
            return path;
        }

        [Fact]
        public void ReadsLocationLotNumberAndSiteCode()
        {
            string path = Write(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><informer>" +
                "<propertykey><key>東京都千代田区<pattern charcode=\"F040\">00FF00FF</pattern>一丁目</key><number>12番3</number></propertykey>" +
                "<propertykind kind=\"1\" /><sitecode>0101</sitecode><udc /></informer>");

            var informer = new FenrobexInformerF();
            informer.LoadFromInformerfXml(path);

            // The special character's glyph bitmap is not text of the location.
            Assert.Equal("東京都千代田区一丁目", informer.Propertykey.Syozai);
            Assert.Equal("12番3", informer.Propertykey.Number);
            Assert.Equal("0101", informer.Sitecode);
        }

        [Fact]
        public void MissingElementsStayEmptyAndAMissingFileThrows()
        {
            var informer = new FenrobexInformerF();
            informer.LoadFromInformerfXml(Write("<informer><propertykind kind=\"1\" /></informer>"));
            Assert.Null(informer.Propertykey.Syozai);
            Assert.Null(informer.Sitecode);

            Assert.Throws<FileNotFoundException>(() => new FenrobexInformerF().LoadFromInformerfXml(Path.Combine(_dir, "none.xml")));
        }
    }
}
