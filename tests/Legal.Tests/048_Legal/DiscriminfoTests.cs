/*
 * Tests reading a registration identification code. BarcodeScanUtil pulls the texts out of the QR
 * codes in an image file, and DiscriminfoAnalyzer splits a 62-character code into fields and
 * Japanese display strings. Every case is built from the one Code constant by replacing characters
 * at fixed positions. The image tests write a PNG to the temporary folder and delete it in a
 * finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho;
using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan;
using Xunit;

namespace Legal.Tests.Sikibetu
{
    /// <summary>
    /// The identification code of a registration certificate: 62 characters read from its QR code
    /// (property number 13, section 1, reception 17, rank sign 3, holder item 2, sequence 7,
    /// identification 12, entry number 7).
    /// </summary>
    public class DiscriminfoTests
    {
        // reception pattern 1: 平成23年4月15日, number 1234, branch 5
        const string Code = "1234567890123" + "1" + "4230415" + "0001234" + "005" + "001" + "01" + "0000001" + "AB12CD34EF56" + "0000123";

        [Fact]
        public void ScanFromImage_ReadsTheQRCodeOfAnImageFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "qr048_" + Guid.NewGuid().ToString("N") + ".png");
            // ZXing draws the code as a 300 by 300 QR image with a margin of 4.
            var writer = new ZXing.BarcodeWriter
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new ZXing.Common.EncodingOptions { Width = 300, Height = 300, Margin = 4 }
            };
            try
            {
                using (Bitmap bmp = writer.Write(Code))
                {
                    bmp.Save(file, ImageFormat.Png);
                }
                string[] texts = BarcodeScanUtil.ScanFromImage(file);

                // The scan must give an array holding exactly the one code, with nothing added or
                // lost.
                Assert.Equal(new[] { Code }, texts);
                var info = new DiscriminfoAnalyzer().Analyze(texts[0]);
                Assert.Equal("1234567890123", info.FudosanBango);
                Assert.Equal("AB12CD34EF56", info.TokiShikibetsuJoho);
                Assert.Equal("0000123", info.TokiJikoBango);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ScanFromImage_GivesNothingForAnImageWithoutCodeAndNullForNoImage()
        {
            string file = Path.Combine(Path.GetTempPath(), "qr048_" + Guid.NewGuid().ToString("N") + ".png");
            try
            {
                using (var bmp = new Bitmap(120, 120))
                {
                    using (var g = Graphics.FromImage(bmp)) g.Clear(Color.White);
                    bmp.Save(file, ImageFormat.Png);
                }
                // A blank white image gives an empty array, while a missing file gives null, so
                // callers have to tell the two apart.
                Assert.Empty(BarcodeScanUtil.ScanFromImage(file));
                Assert.Null(BarcodeScanUtil.ScanFromImage(file + ".none"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Analyze_ReceptionDateAndNumberInJapanese()
        {
            var info = new DiscriminfoAnalyzer().Analyze(Code);

            Assert.Equal(1, info.UketsukeJohoPattern);
            Assert.Equal("甲区", info.YoshiKubunJP);
            Assert.Equal("所有者", info.MeigininKomokuJP);
            Assert.Equal("（あ）", info.DojuniFugoJP);
            // Digits are shown full-width: 23, 4 and 15 become ２３, ４ and １５, and number 1234 with
            // branch 5 becomes 第１２３４－５号; pattern 1 leaves JuniBangoJP empty.
            Assert.Equal("平成２３年４月１５日", info.UketsukeNengappiJP);
            Assert.Equal("第１２３４－５号", info.UketsukeBangoJP);
            Assert.Equal("", info.JuniBangoJP);
            // ToXElement carries the same text under an element named after the property.
            Assert.Equal("第１２３４－５号", info.ToXElement().Element("UketsukeBangoJP").Value);
        }

        [Fact]
        public void Analyze_RankNumberWithBothSubNumbers()
        {
            // Replaces the 17 reception characters (index 14 to 30) with 9, the eight digits
            // 00000005 and the sub numbers 0001 and 0002; 1 + 8 + 4 + 4 = 17 keeps the length at
            // 62. This is read as pattern 2, giving ５付記１号の付記２号 and no date or reception number.
            string code = Code.Substring(0, 14) + "9" + "00000005" + "0001" + "0002" + Code.Substring(31);
            var info = new DiscriminfoAnalyzer().Analyze(code);

            Assert.Equal(2, info.UketsukeJohoPattern);
            Assert.Equal("５付記１号の付記２号", info.JuniBangoJP);
            Assert.Equal("", info.UketsukeNengappiJP);
            Assert.Equal("", info.UketsukeBangoJP);
        }

        [Fact]
        public void Analyze_UnknownEraGivesNoDate()
        {
            // Only the first reception digit changes, from 4 to 6, so the date comes out empty
            // while the number part still reads 第１２３４－５号.
            var info = new DiscriminfoAnalyzer().Analyze(Code.Substring(0, 14) + "6230415" + Code.Substring(21));
            Assert.Equal("", info.UketsukeNengappiJP);
            Assert.Equal("第１２３４－５号", info.UketsukeBangoJP);
        }

        [Fact]
        public void Analyze_RejectsAWrongLengthOrAFieldWithWrongCharacters()
        {
            var analyzer = new DiscriminfoAnalyzer();

            // A 63-character code fails with a message about 桁数, and a letter in the 13-digit
            // property number fails naming 不動産番号; Assert.Throws needs exactly Exception, not a
            // subclass.
            Assert.Contains("桁数", Assert.Throws<Exception>(() => analyzer.Analyze(Code + "0")).Message);
            Assert.Contains("不動産番号", Assert.Throws<Exception>(() => analyzer.Analyze("A" + Code.Substring(1))).Message);
        }
    }
}
