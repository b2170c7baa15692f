/*
 * Exercises reading the text of registry PDFs. Each test writes a small PDF with iTextSharp into a
 * private temporary folder, then runs PdfHtmlCreator, PDFTextCreator or iTextFontUti on it. It
 * compares their HTML-escaped text, where U tags mark the underlined glyph and literal \r\n
 * separates lines. WritePdf builds the base page. OctalStrings rewrites its content stream and
 * WritePdfWithHelvetica stamps a second font over it, so the same text reaches other decoding
 * paths. The constructor creates the folder and Dispose deletes it with its files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Legal.Util.iText;
using Legal.Util.PDF;
using Legal.Util.ToukiJouhouService;
using Xunit;

namespace Legal.Tests.Legal024
{
    public class PdfTextTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps parallel or repeated runs from sharing files.
        /// </summary>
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
        private string WritePdf(string firstLine, string secondLine, Action<PdfContentByte> place = null)
        {
            // DejaVuSans.ttf is preferred, else any TrueType file under /usr/share/fonts. With
            // neither, First throws, so these tests need a Linux font folder.
            string font = Directory.GetFiles("/usr/share/fonts", "DejaVuSans.ttf", SearchOption.AllDirectories)
                .Concat(Directory.GetFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories)).First();
            string path = Path.Combine(_dir, "touki.pdf");
            Document doc = new Document(PageSize.A4);
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                PdfWriter writer = PdfWriter.GetInstance(doc, fs);
                doc.Open();
                // Identity-H turns each shown character into a two-byte glyph code, and the reader
                // must map it back to text through the font's CMap.
                BaseFont bf = BaseFont.CreateFont(font, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
                PdfContentByte cb = writer.DirectContent;
                // The stroke runs 12 units from x=72 at y=699, just under the baseline at 700
                // where the first line starts. The expected text shows only its first glyph
                // underlined.
                cb.MoveTo(72, 699);
                cb.LineTo(84, 699);
                cb.Stroke();
                cb.BeginText();
                cb.SetFontAndSize(bf, 12);
                (place ?? (c => c.MoveText(72, 700)))(cb);
                cb.ShowText(firstLine);
                // Moving 14 units down starts the second line, which the reader reports as \r\n.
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

            // The values 1 and 0123 are expected back unchanged as the p_kubun and p_tibancd
            // params of the EUC-JP HTML.
            PdfHtmlCreator.CreateToukiJohouHtml(1, "0123", pdf, html);

            HtmlDocument doc = new HtmlDocument();
            doc.Load(html, Encoding.GetEncoding("euc-jp"));
            Func<string, string> param = name => doc.DocumentNode
                .SelectSingleNode("//param[@name='" + name + "']").GetAttributeValue("value", null);
            Assert.Equal("1", param("p_kubun"));
            Assert.Equal("0123", param("p_tibancd"));
            // Verbatim strings hold literal backslash pairs and escaped tags as stored in the
            // param value. The UDC block stays empty because the text has no gaiji.
            Assert.Equal(@"&lt;DATA&gt;\r\n&lt;U&gt;A&lt;/U&gt;B\r\nC1&lt;/DATA&gt;", param("p_data"));
            Assert.Equal(@"&lt;UDC&gt;\r\n&lt;/UDC&gt;", param("p_udc"));
        }

        [Fact]
        public void TextPlacedByTextMatrixWithoutTdIsRead()
        {
            PDFTextCreator creator = new PDFTextCreator(WritePdf("AB", "C1", cb => cb.SetTextMatrix(72, 700)));

            creator.Create();

            // The U tags are removed so that only the text and the line break are compared here.
            Assert.Equal(@"AB\r\nC1", creator.TextData.Replace("&lt;U&gt;", "").Replace("&lt;/U&gt;", ""));
        }

        [Fact]
        public void TdOnTheLineOfTheFontKeepsItsPosition()
        {
            // "/F1 12 Tf 72 700 Td": the space before the operands must not lose the line start.
            PDFTextCreator creator = new PDFTextCreator(WritePdf("AB", "C1", cb => cb.SetLiteral(" 72 700 Td\n")));

            creator.Create();

            Assert.Equal(@"&lt;U&gt;A&lt;/U&gt;B\r\nC1", creator.TextData);
        }

        [Fact]
        public void OctalEscapedCodesAreOneByteEach()
        {
            string pdf = WritePdf("AB", "C1");
            string octal = Path.Combine(_dir, "octal.pdf");
            PdfReader reader = new PdfReader(pdf);
            // The first page's content is replaced by a copy whose string bytes are octal escapes,
            // and the stamper saves it as a new file.
            reader.SetPageContent(1, OctalStrings(reader.GetPageContent(1)));
            using (FileStream fs = new FileStream(octal, FileMode.Create))
            {
                new PdfStamper(reader, fs).Close();
            }
            PDFTextCreator creator = new PDFTextCreator(octal);

            creator.Create();

            // The result equals the plain PDF's text, so each \ooo escape must count as one byte
            // of a code.
            Assert.Equal(@"&lt;U&gt;A&lt;/U&gt;B\r\nC1", creator.TextData);
        }

        // Writes every byte of each literal string as a three-digit octal escape, as many PDF
        // writers do.
        private static byte[] OctalStrings(byte[] content)
        {
            StringBuilder sb = new StringBuilder();
            bool inString = false;
            for (int i = 0; i < content.Length; i++)
            {
                byte b = content[i];
                if (!inString)
                {
                    // Bytes outside strings are copied unchanged, and an opening parenthesis
                    // switches to string mode.
                    inString = b == '(';
                    sb.Append((char)b);
                }
                else if (b == ')')
                {
                    inString = false;
                    sb.Append(')');
                }
                else
                {
                    if (b == '\\')
                    {
                        // An existing escape is decoded first. n, r, t, b and f give their control
                        // bytes and any other character stands for itself, so it is not escaped
                        // twice.
                        char e = (char)content[++i];
                        b = e == 'n' ? (byte)10 : e == 'r' ? (byte)13 : e == 't' ? (byte)9 : e == 'b' ? (byte)8 : e == 'f' ? (byte)12 : (byte)e;
                    }
                    // For example, 0x41 becomes \101 and 0x0A becomes \012 after padding to three
                    // digits.
                    sb.Append('\\').Append(Convert.ToString(b, 8).PadLeft(3, '0'));
                }
            }
            // ISO-8859-1 maps each char from 0 to 255 back to one byte, so bytes outside strings
            // survive.
            return Encoding.GetEncoding("iso-8859-1").GetBytes(sb.ToString());
        }

        // The registry PDF with a line in standard Helvetica stamped over it: a simple Type1 font
        // with neither FontDescriptor nor ToUnicode.
        private string WritePdfWithHelvetica()
        {
            string stamped = Path.Combine(_dir, "helvetica.pdf");
            PdfReader reader = new PdfReader(WritePdf("AB", "C1"));
            using (FileStream fs = new FileStream(stamped, FileMode.Create))
            {
                PdfStamper stamper = new PdfStamper(reader, fs);
                PdfContentByte cb = stamper.GetOverContent(1);
                cb.BeginText();
                cb.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.WINANSI, BaseFont.NOT_EMBEDDED), 12);
                // The Helvetica line sits at y=600 below both registry lines, and its text is read
                // after them.
                cb.MoveText(72, 600);
                cb.ShowText("xy");
                cb.EndText();
                stamper.Close();
            }
            return stamped;
        }

        [Fact]
        public void FontWithoutDescriptor_GivesNoBytesAndAnEmptyName()
        {
            PdfReader reader = new PdfReader(WritePdfWithHelvetica());
            // Each font resource name, without its slash, is looked up in the page's Font
            // dictionary to find the one whose BaseFont is /Helvetica. Single throws unless
            // exactly one matches.
            string helvetica = iTextFontUti.GetPageFontNames(reader, 1).Select(n => n.Replace("/", ""))
                .Single(n => reader.GetPageN(1).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Font)
                    .GetAsDict(new PdfName(n)).Get(PdfName.Basefont).ToString() == "/Helvetica");

            // With no FontDescriptor there is no embedded font file, so the bytes are null and the
            // name is empty.
            Assert.Null(iTextFontUti.GetFontBytesFromName(reader, 1, helvetica));
            Assert.Equal("", iTextFontUti.GetFontFileNameFromName(reader, 1, helvetica));
        }

        [Fact]
        public void TextInAFontWithoutToUnicodeBecomesSquares()
        {
            PDFTextCreator creator = new PDFTextCreator(WritePdfWithHelvetica());

            creator.Create();

            // The font switch to Helvetica must not stop the reading; its two bytes "xy" are one
            // code that no CMap maps.
            Assert.Equal(@"&lt;U&gt;A&lt;/U&gt;B\r\nC1■", creator.TextData);
        }

        [Fact]
        public void Gaiji_WithoutItsBitmapBecomesASquare()
        {
            // U+014B has no Shift_JIS code, so it is a gaiji. No bitmap is had for it here: the
            // converter exe is not beside the assembly (and under Mono the test-mode check before
            // it already fails, as the system directory is empty), so the code falls back to a square.
            PDFTextCreator creator = new PDFTextCreator(WritePdf("\u014B", "x"));

            creator.Create();

            // The square replaces the gaiji inside the U tags. GaijiDatas stays empty because no
            // bitmap was made.
            Assert.Equal(@"&lt;U&gt;■&lt;/U&gt;\r\nx", creator.TextData);
            Assert.Empty(creator.GaijiDatas);
        }

        [Fact]
        public void IsGaijiCode_PrivateUseUnmappedAndListedCodes()
        {
            // The bytes 0x88 0xA7 are decoded from Shift_JIS to get a character that counts as
            // listed.
            string listed = Encoding.GetEncoding("shift_jis").GetString(new byte[] { 0x88, 0xA7 });

            // The expected results are 1 for a private-use code, 2 for a character with no
            // Shift_JIS code, 3 for a listed character and 0 for ordinary kanji or ASCII.
            Assert.Equal(1, PDFTextCreator.IsGaijiCode('\uE001'));
            Assert.Equal(2, PDFTextCreator.IsGaijiCode('\u014B'));
            Assert.Equal(3, PDFTextCreator.IsGaijiCode(listed[0]));
            Assert.Equal(0, PDFTextCreator.IsGaijiCode('登'));
            Assert.Equal(0, PDFTextCreator.IsGaijiCode('A'));
        }
    }
}
