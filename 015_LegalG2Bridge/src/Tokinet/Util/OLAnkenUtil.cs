/*
 * Builds the folder path for a case ID under the user data directory, and renders a barcode byte
 * array as a square black-and-white JPEG. GetAnkenFolder expands $(UsrDataDir) through SymbolMap,
 * then nests OLAnken, A, a two-character bucket taken from the ID, and an A-prefixed ID folder. It
 * only builds the string and creates no folders. The file overload of CreateTokinetBarcodeFile
 * opens the output file and passes it to the stream overload, which does all the drawing.
 */
using Legal.G2Bridge.G2ENV;
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

namespace Legal.G2Bridge.Tokinet.Util
{
    /// <summary>
    /// OLAnkenユーティリティ
    /// </summary>
    public class OLAnkenUtil
    {
        /// <summary>
        /// 事件フォルダ取得
        /// </summary>
        /// <param name="ankenID">事件ID</param>
        /// <returns>事件フォルダのパス</returns>
        public static string GetAnkenFolder(string ankenID)
        {
            var saveFolder = SymbolMap.Instance.GetEvalString("$(UsrDataDir)");
            saveFolder = Path.Combine(saveFolder, "OLAnken");
            saveFolder = Path.Combine(saveFolder, "A");
            var folderName = ankenID;
            // A one-character ID is padded to two characters, a longer ID keeps its last two, and
            // a two-character ID is used as is. For example, ID 12345 gives
            // ...\OLAnken\A\45\A12345 and ID 7 gives ...\A\07\A7. An empty ID stays empty, so
            // Path.Combine adds nothing at that level.
            if (folderName.Length == 1)
            {
                folderName = "0" + folderName;
            }
            else if (folderName.Length > 2)
            {
                folderName = folderName.Substring(folderName.Length - 2, 2);
            }
            saveFolder = Path.Combine(saveFolder, folderName);
            saveFolder = Path.Combine(saveFolder, "A" + ankenID);
            return saveFolder;
        }


        /// <summary>
        /// トークネットのバーコードのファイルを作成
        /// </summary>
        /// <param name="barcode">バーコードのバイト配列</param>
        /// <param name="codeSize">バーコードのエリアの大きさ</param>
        /// <param name="moduleWidth">モジュールの幅</param>
        /// <param name="dpi">DPI</param>
        /// <param name="imageFile">出力画像ファイル</param>
        public static void CreateTokinetBarcodeFile(
            byte[] barcode, int codeSize, int moduleWidth, int dpi, string imageFile)
        {
            // FileMode.CreateNew throws if the file already exists, so an existing image is never
            // overwritten.
            using (var stream = new FileStream(imageFile, FileMode.CreateNew))
            {
                CreateTokinetBarcodeFile(barcode, codeSize, moduleWidth, dpi, stream);
            }
        }

        /// <summary>
        /// トークネットのバーコードのファイルを作成
        /// </summary>
        /// <param name="barcode">バーコードのバイト配列</param>
        /// <param name="codeSize">バーコードのエリアの大きさ</param>
        /// <param name="moduleWidth">モジュールの幅</param>
        /// <param name="dpi">DPI</param>
        /// <param name="outStream">出力先のストリーム</param>
        public static void CreateTokinetBarcodeFile(
            byte[] barcode, int codeSize, int moduleWidth, int dpi, Stream outStream)
        {
            // Bytes per bitmap row: each byte holds eight modules, so a codeSize of 21 gives
            // ceiling(21/8) = 3 bytes per row.
            var line = Math.Ceiling(codeSize / 8.0);

            using (var newBitmap = new Bitmap(
                codeSize * moduleWidth, codeSize * moduleWidth, PixelFormat.Format24bppRgb))
            {
                newBitmap.SetResolution(dpi, dpi);
                int i = 0, j = 0;
                for (int num = 0; num < barcode.Count(); num++)
                {
                    if (num != 0 && num % line == 0)
                    {
                        i = 0;
                        j++;
                    }
                    // Bits are read most significant first and padded to eight. A 0 bit is painted
                    // white and a 1 bit black, each as a moduleWidth-sized square.
                    var bin = Convert.ToString(barcode[num], 2).PadLeft(8, '0');
                    for (int k = 0; k < bin.Length; k++)
                    {
                        // Padding bits beyond codeSize modules in a row are dropped. For example,
                        // codeSize 21 with 3 bytes gives 24 bits, and the last 3 are skipped.
                        if (i >= (codeSize * moduleWidth))//幅を超えたら終了
                        {
                            break;
                        }
                        var color = bin[k] == '0' ? Color.FromArgb(255, 255, 255) : Color.FromArgb(0, 0, 0);
                        for (int ww = 0; ww < moduleWidth; ww++)
                        {
                            for (int hh = 0; hh < moduleWidth; hh++)
                            {
                                newBitmap.SetPixel(i + ww, j * moduleWidth + hh, color);
                            }
                        }
                        i += moduleWidth;
                    }
                }
                // JPEG is lossy, so module edges may not stay pure black and white. The stream is
                // written but not closed here; the caller keeps ownership of it.
                newBitmap.Save(outStream, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
        }
    }
}
