using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using iTextSharp.text.pdf;

namespace Legal.Util.PDF {
    /// <summary>
    /// PDF ファイルのユーティリティ
    /// </summary>
    public static class PDFUtility {

        /// <summary>
        /// PDF の各ページの画像をファイルに書き出す。ファイル名は prefix + ページ番号(3桁) + "_" + 画像番号(3桁)。
        /// DCT(JPEG) の画像はそのまま .jpg、8ビットの RGB / グレーの画像は .png にする。その他の画像は書き出さない。
        /// </summary>
        /// <param name="pdfFile">PDF ファイル</param>
        /// <param name="outputDir">出力フォルダ</param>
        /// <param name="prefix">ファイル名の先頭</param>
        public static void ExportImageFiles(string pdfFile, string outputDir, string prefix) {
            PdfReader reader = new PdfReader(pdfFile);
            try {
                for (int page = 1; page <= reader.NumberOfPages; page++) {
                    int index = 0;
                    PdfDictionary resources = reader.GetPageN(page).GetAsDict(PdfName.Resources);
                    ExportImages(resources, outputDir, prefix + page.ToString("000") + "_", ref index);
                }
            } finally {
                reader.Close();
            }
        }

        private static void ExportImages(PdfDictionary resources, string outputDir, string name, ref int index) {
            if (resources == null) return;
            PdfDictionary xobjects = resources.GetAsDict(PdfName.Xobject);
            if (xobjects == null) return;
            foreach (PdfName key in xobjects.Keys) {
                PrStream stream = PdfReader.GetPdfObject(xobjects.Get(key)) as PrStream;
                if (stream == null) continue;
                PdfName subtype = stream.GetAsName(PdfName.Subtype);
                if (PdfName.Form.Equals(subtype)) {
                    // フォームの中の画像も書き出す
                    ExportImages(stream.GetAsDict(PdfName.Resources), outputDir, name, ref index);
                } else if (PdfName.Image.Equals(subtype)) {
                    string path = Path.Combine(outputDir, name + (index + 1).ToString("000"));
                    if (WriteImage(stream, path)) index++;
                }
            }
        }

        private static bool WriteImage(PrStream stream, string path) {
            PdfObject filter = PdfReader.GetPdfObject(stream.Get(PdfName.Filter));
            PdfArray filters = filter as PdfArray;
            if (filters != null && filters.Size == 1) filter = PdfReader.GetPdfObject(filters[0]);
            if (PdfName.Dctdecode.Equals(filter)) {
                File.WriteAllBytes(path + ".jpg", PdfReader.GetStreamBytesRaw(stream));
                return true;
            }

            PdfNumber bpc = stream.GetAsNumber(PdfName.Bitspercomponent);
            PdfObject colorSpace = PdfReader.GetPdfObject(stream.Get(PdfName.Colorspace));
            int components = PdfName.Devicergb.Equals(colorSpace) ? 3 : PdfName.Devicegray.Equals(colorSpace) ? 1 : 0;
            if (components == 0 || bpc == null || bpc.IntValue != 8) return false;

            int width = stream.GetAsNumber(PdfName.Width).IntValue;
            int height = stream.GetAsNumber(PdfName.Height).IntValue;
            byte[] data = PdfReader.GetStreamBytes(stream);
            using (Bitmap bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb)) {
                BitmapData bits = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                byte[] row = new byte[bits.Stride];
                for (int y = 0; y < height; y++) {
                    for (int x = 0; x < width; x++) {
                        int src = (y * width + x) * components;
                        // BGR の順
                        row[x * 3 + 2] = data[src];
                        row[x * 3 + 1] = data[src + (components == 3 ? 1 : 0)];
                        row[x * 3] = data[src + (components == 3 ? 2 : 0)];
                    }
                    Marshal.Copy(row, 0, new IntPtr(bits.Scan0.ToInt64() + (long)y * bits.Stride), bits.Stride);
                }
                bmp.UnlockBits(bits);
                bmp.Save(path + ".png", ImageFormat.Png);
            }
            return true;
        }
    }
}
