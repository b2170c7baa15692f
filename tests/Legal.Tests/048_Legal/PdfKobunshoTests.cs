using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan;
using Legal.Sikibetu.Util;
using Legal.Util.PDF;
using Xunit;

namespace Legal.Tests.Sikibetu
{
    /// <summary>
    /// The two sources of a scan besides an image file: the pages of a PDF (exported as images, then
    /// scanned) and the identification entries of a case's official documents.
    /// </summary>
    public class PdfKobunshoTests
    {
        [Fact]
        public void ExportImageFiles_WritesEachPageImage_AndItsQRCodeScans()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pdf048_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string pdf = Path.Combine(dir, "doc.pdf");
            string outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            try
            {
                var writer = new ZXing.BarcodeWriter
                {
                    Format = ZXing.BarcodeFormat.QR_CODE,
                    Options = new ZXing.Common.EncodingOptions { Width = 200, Height = 200, Margin = 4 }
                };
                var doc = new iTextSharp.text.Document();
                using (var fs = new FileStream(pdf, FileMode.Create))
                {
                    iTextSharp.text.pdf.PdfWriter.GetInstance(doc, fs);
                    doc.Open();
                    foreach (string text in new[] { "PAGE-ONE", "PAGE-TWO" })
                    {
                        using (Bitmap bmp = writer.Write(text))
                        using (var ms = new MemoryStream())
                        {
                            // page 1 as PNG (decoded pixels), page 2 as JPEG (kept as is)
                            bmp.Save(ms, text == "PAGE-ONE" ? ImageFormat.Png : ImageFormat.Jpeg);
                            doc.Add(iTextSharp.text.Image.GetInstance(ms.ToArray()));
                        }
                        doc.NewPage();
                    }
                    doc.Close();
                }

                PDFUtility.ExportImageFiles(pdf, outDir, "p");

                string[] files = Directory.GetFiles(outDir);
                Array.Sort(files, StringComparer.Ordinal);
                Assert.Equal(new[] { "p001_001.png", "p002_001.jpg" }, Array.ConvertAll(files, Path.GetFileName));
                Assert.Equal(new[] { "PAGE-ONE" }, BarcodeScanUtil.ScanFromImage(files[0]));
                Assert.Equal(new[] { "PAGE-TWO" }, BarcodeScanUtil.ScanFromImage(files[1]));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LoadTokiShikibetsuInfos_ReadsTheEntriesOfEveryDataSet_AndForeignInfoDoesNotDecrypt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "kbs048_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "002"));
            Directory.CreateDirectory(Path.Combine(dir, "001"));
            try
            {
                File.WriteAllText(Path.Combine(dir, "002", "b.xml"),
                    "<公文書><登記識別情報 hdobango='2222222222222' codesize='21' modulewidth='4' dpi='300'>ENC2</登記識別情報></公文書>");
                File.WriteAllText(Path.Combine(dir, "001", "a.xml"),
                    "<公文書><x hdobango='1111111111111' codesize='25' modulewidth='3' dpi='200'> ENC1 </x><y/></公文書>");
                File.WriteAllText(Path.Combine(dir, "001", "broken.xml"), "<not xml");

                TokiShikibetsuInfo[] infos = KobunshoUtil.Instance.LoadTokiShikibetsuInfos(dir);

                Assert.Equal(new[] { "1111111111111", "2222222222222" }, Array.ConvertAll(infos, i => i.HdoBango));
                Assert.Equal("a.xml", infos[0].FileName);
                Assert.Equal(new[] { 25, 3, 200 }, new[] { infos[0].CodeSize, infos[0].ModuleWidth, infos[0].Dpi });
                Assert.Null(KobunshoUtil.Instance.DecrypteTokiShikibetsuJoho("key", new TokiShikibetsuInfo { Password = "pw" }));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
