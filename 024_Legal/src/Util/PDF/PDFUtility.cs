/*
 * Walks every page of a PDF with iTextSharp and writes each embedded image to its own file in the
 * output folder. ExportImageFiles opens the reader and, for each page, starts a counter and hands
 * the page's resources to ExportImages, which follows XObjects, descends into form XObjects with
 * the same counter and passes image XObjects to WriteImage. WriteImage saves JPEG data unchanged
 * and decodes gray, RGB and palette samples into a 24-bit bitmap saved as PNG; it returns false
 * for anything else, so the counter grows only for files actually written and the numbers stay
 * consecutive.
 */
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
        /// DCT(JPEG) の画像はそのまま .jpg、RGB / グレー / 色番号の画像は .png にする。その他の画像は書き出さない。
        /// </summary>
        /// <param name="pdfFile">PDF ファイル</param>
        /// <param name="outputDir">出力フォルダ</param>
        /// <param name="prefix">ファイル名の先頭</param>
        public static void ExportImageFiles(string pdfFile, string outputDir, string prefix) {
            PdfReader reader = new PdfReader(pdfFile);
            try {
                // Pages are numbered from 1 and the counter restarts on each page, so files come
                // out as prefix001_001, prefix001_002, then prefix002_001.
                for (int page = 1; page <= reader.NumberOfPages; page++) {
                    int index = 0;
                    PdfDictionary resources = reader.GetPageN(page).GetAsDict(PdfName.Resources);
                    ExportImages(resources, outputDir, prefix + page.ToString("000") + "_", ref index);
                }
            } finally {
                // Closing in finally releases the PDF file even when writing an image throws.
                reader.Close();
            }
        }

        private static void ExportImages(PdfDictionary resources, string outputDir, string name, ref int index) {
            // A page or form without resources, or without an XObject dictionary, has nothing to
            // export.
            if (resources == null) return;
            PdfDictionary xobjects = resources.GetAsDict(PdfName.Xobject);
            if (xobjects == null) return;
            foreach (PdfName key in xobjects.Keys) {
                // GetPdfObject resolves indirect references, and entries that are not streams are
                // skipped.
                PrStream stream = PdfReader.GetPdfObject(xobjects.Get(key)) as PrStream;
                if (stream == null) continue;
                PdfName subtype = stream.GetAsName(PdfName.Subtype);
                // A form's images share the page's name and counter, so their numbers continue the
                // page's sequence.
                if (PdfName.Form.Equals(subtype)) {
                    // フォームの中の画像も書き出す
                    ExportImages(stream.GetAsDict(PdfName.Resources), outputDir, name, ref index);
                } else if (PdfName.Image.Equals(subtype)) {
                    // The number is index+1, but index grows only after a successful write, so a
                    // skipped image's number goes to the next one.
                    string path = Path.Combine(outputDir, name + (index + 1).ToString("000"));
                    if (WriteImage(stream, path)) index++;
                }
            }
        }

        private static bool WriteImage(PrStream stream, string path) {
            PdfObject filter = PdfReader.GetPdfObject(stream.Get(PdfName.Filter));
            PdfArray filters = filter as PdfArray;
            // A filter array with one entry is treated like a bare filter name, so an array
            // holding only DCTDecode still counts as JPEG.
            if (filters != null && filters.Size == 1) filter = PdfReader.GetPdfObject(filters[0]);
            if (PdfName.Dctdecode.Equals(filter)) {
                // The raw, still-encoded stream bytes already form a JPEG file, so they are
                // written without decoding.
                File.WriteAllBytes(path + ".jpg", PdfReader.GetStreamBytesRaw(stream));
                return true;
            }

            PdfNumber bpcNumber = stream.GetAsNumber(PdfName.Bitspercomponent);
            // A missing BitsPerComponent becomes 0, which the check below rejects.
            int bpc = bpcNumber == null ? 0 : bpcNumber.IntValue;
            PdfObject colorSpace = PdfReader.GetPdfObject(stream.Get(PdfName.Colorspace));
            byte[] palette = null;
            int components = GetComponents(colorSpace);
            PdfArray indexed = colorSpace as PdfArray;
            // An indexed space is a four-entry array of the name Indexed, a base space, the
            // highest index and the lookup table; GetComponents returns 0 for it, which routes it
            // here.
            if (components == 0 && indexed != null && indexed.Size == 4 && PdfName.Indexed.Equals(PdfReader.GetPdfObject(indexed[0]))) {
                // 色番号の画像：色の表は文字列かストリーム
                int baseComponents = GetComponents(PdfReader.GetPdfObject(indexed[1]));
                PdfObject lookup = PdfReader.GetPdfObject(indexed[3]);
                // The lookup table is either a stream, which is decoded, or a string of raw bytes;
                // anything else gives null and the image is skipped.
                palette = lookup is PrStream ? PdfReader.GetStreamBytes((PrStream)lookup) : lookup is PdfString ? ((PdfString)lookup).GetBytes() : null;
                if (baseComponents == 0 || palette == null) return false;
                // A gray palette is widened to RGB triples so the lookup below can always read
                // three bytes per index; a gray entry of 128 becomes 128, 128, 128.
                if (baseComponents == 1) {
                    byte[] rgb = new byte[palette.Length * 3];
                    for (int j = 0; j < palette.Length; j++) rgb[j * 3] = rgb[j * 3 + 1] = rgb[j * 3 + 2] = palette[j];
                    palette = rgb;
                }
                // Each pixel of an indexed image has a single sample, its palette index.
                components = 1;
            }
            // Only 1, 2, 4 and 8 bits per sample are decoded; 16-bit samples and other color
            // spaces such as CMYK are skipped.
            if (components == 0 || (bpc != 1 && bpc != 2 && bpc != 4 && bpc != 8)) return false;

            int width = stream.GetAsNumber(PdfName.Width).IntValue;
            int height = stream.GetAsNumber(PdfName.Height).IntValue;
            byte[] data = PdfReader.GetStreamBytes(stream);
            // Rows are padded to whole bytes: a width of 10 with one component at 1 bit gives
            // (10+7)/8 = 2 bytes per row.
            int rowBytes = (width * components * bpc + 7) / 8;
            // max is the largest sample value, such as 1 for 1 bit or 15 for 4 bits, and serves
            // both as mask and as scale.
            int max = (1 << bpc) - 1;
            using (Bitmap bmp = new Bitmap(width, height, PixelFormat.Format24bppRgb)) {
                BitmapData bits = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                // The bitmap's Stride covers the padding GDI+ adds to each row, so one copy fills
                // the whole row.
                byte[] row = new byte[bits.Stride];
                byte[] rgb = new byte[3];
                for (int y = 0; y < height; y++) {
                    for (int x = 0; x < width; x++) {
                        for (int c = 0; c < components; c++) {
                            int bit = (x * components + c) * bpc;
                            // Samples are packed from the high bit: with bpc 4 and bit 4 the byte
                            // is shifted by 8-4-4 = 0 and masked with 15, giving its low nibble,
                            // while bit 0 is shifted by 4 for the high nibble.
                            int sample = (data[y * rowBytes + bit / 8] >> (8 - bpc - bit % 8)) & max;
                            // Palette indices stay unscaled; other samples are stretched to
                            // 0..255, so a 4-bit 10 becomes 10*255/15 = 170.
                            rgb[c] = (byte)(palette != null ? sample : sample * 255 / max);
                        }
                        if (palette != null) {
                            // The index selects three consecutive palette bytes.
                            int p = rgb[0] * 3;
                            rgb[0] = palette[p]; rgb[1] = palette[p + 1]; rgb[2] = palette[p + 2];
                        } else if (components == 1) {
                            // A gray value is copied into all three channels.
                            rgb[1] = rgb[2] = rgb[0];
                        }
                        // BGR の順
                        row[x * 3 + 2] = rgb[0];
                        row[x * 3 + 1] = rgb[1];
                        row[x * 3] = rgb[2];
                    }
                    // Each row goes to its own offset in the locked bits, computed in 64-bit so
                    // large images do not overflow the offset.
                    Marshal.Copy(row, 0, new IntPtr(bits.Scan0.ToInt64() + (long)y * bits.Stride), bits.Stride);
                }
                bmp.UnlockBits(bits);
                bmp.Save(path + ".png", ImageFormat.Png);
            }
            return true;
        }

        /// <summary>
        /// 色空間の成分の数（グレー 1、RGB 3）。それ以外は 0。
        /// </summary>
        private static int GetComponents(PdfObject colorSpace) {
            PdfArray array = colorSpace as PdfArray;
            // For an array space such as ICCBased or CalRGB the first entry names the family,
            // while a bare name is used directly.
            PdfObject name = array != null && array.Size > 0 ? PdfReader.GetPdfObject(array[0]) : colorSpace;
            if (PdfName.Devicergb.Equals(name) || PdfName.Calrgb.Equals(name)) return 3;
            if (PdfName.Devicegray.Equals(name) || PdfName.Calgray.Equals(name)) return 1;
            // For ICCBased the profile stream's N entry gives the component count, and only 1 or 3
            // are accepted.
            if (PdfName.Iccbased.Equals(name) && array.Size > 1) {
                PdfDictionary icc = PdfReader.GetPdfObject(array[1]) as PdfDictionary;
                PdfNumber n = icc == null ? null : icc.GetAsNumber(PdfName.N);
                if (n != null && (n.IntValue == 1 || n.IntValue == 3)) return n.IntValue;
            }
            return 0;
        }
    }
}
