using System;
using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Legal.Util.PDF;
using Legal.Util.ToukiJouhouService;
using Xunit;

namespace Legal.Tests.Legal024
{
    public class PdfTextTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "pdftext-" + Guid.NewGuid().ToString("N"));

        public PdfTextTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // A registry PDF as the service writes it: an embedded Identity-H font (with its ToUnicode
        // CMap), lines placed with Td, and an underline drawn 1 unit below the first glyph.
        private string WritePdf(string firstLine, string secondLine)
        {
            string font = Directory.GetFiles("/usr/share/fonts", "DejaVuSans.ttf", SearchOption.AllDirectories)
                .Concat(Directory.GetFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories)).First();
            string path = Path.Combine(_dir, "touki.pdf");
            Document doc = new Document(PageSize.A4);
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                PdfWriter writer = PdfWriter.GetInstance(doc, fs);
                doc.Open();
                BaseFont bf = BaseFont.CreateFont(font, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
                PdfContentByte cb = writer.DirectContent;
                cb.MoveTo(72, 699);
                cb.LineTo(84, 699);
                cb.Stroke();
                cb.BeginText();
                cb.SetFontAndSize(bf, 12);
                cb.MoveText(72, 700);
                cb.ShowText(firstLine);
                cb.MoveText(0, -14);
                cb.ShowText(secondLine);
                cb.EndText();
                doc.Close();
            }
            return path;
        }

        [Fact]
        public void PdfHtmlCreator_PutsThePdfTextIntoTheTemplate()
        {
            string pdf = WritePdf("AB", "C1");
            string html = Path.Combine(_dir, "touki.html");

            PdfHtmlCreator.CreateToukiJohouHtml(1, "0123", pdf, html);

            HtmlDocument doc = new HtmlDocument();
            doc.Load(html, Encoding.GetEncoding("euc-jp"));
            Func<string, string> param = name => doc.DocumentNode
                .SelectSingleNode("//param[@name='" + name + "']").GetAttributeValue("value", null);
            Assert.Equal("1", param("p_kubun"));
            Assert.Equal("0123", param("p_tibancd"));
            Assert.Equal(@"&lt;DATA&gt;\r\n&lt;U&gt;A&lt;/U&gt;B\r\nC1&lt;/DATA&gt;", param("p_data"));
            Assert.Equal(@"&lt;UDC&gt;\r\n&lt;/UDC&gt;", param("p_udc"));
        }

        [Fact]
        public void Gaiji_WithoutItsBitmapBecomesASquare()
        {
            // U+014B has no Shift_JIS code, so it is a gaiji. No bitmap is had for it here: the
            // converter exe is not beside the assembly (and under Mono the test-mode check before
            // it already fails, as the system directory is empty), so the code falls back to a square.
            PDFTextCreator creator = new PDFTextCreator(WritePdf("\u014B", "x"));

            creator.Create();

            Assert.Equal(@"&lt;U&gt;■&lt;/U&gt;\r\nx", creator.TextData);
            Assert.Empty(creator.GaijiDatas);
        }

        [Fact]
        public void IsGaijiCode_PrivateUseUnmappedAndListedCodes()
        {
            string listed = Encoding.GetEncoding("shift_jis").GetString(new byte[] { 0x88, 0xA7 });

            Assert.Equal(1, PDFTextCreator.IsGaijiCode('\uE001'));
            Assert.Equal(2, PDFTextCreator.IsGaijiCode('\u014B'));
            Assert.Equal(3, PDFTextCreator.IsGaijiCode(listed[0]));
            Assert.Equal(0, PDFTextCreator.IsGaijiCode('登'));
            Assert.Equal(0, PDFTextCreator.IsGaijiCode('A'));
        }
    }
}
