/*
 * Reads QR code texts from an image file and decodes every frame, so a multi-page image yields the
 * codes of all its pages in page order.
 */
using System.Collections.Generic;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan
{
    public static class BarcodeScanUtil
    {

        /// <summary>
        /// ZXingライブラリを使ってバーコードを取得する
        /// </summary>
        public static string[] ScanFromImage(string imageFile)
        {
            string[] result = null;
            try
            {

                var reader = new QRcodeZXing();
                using (var bmp = new System.Drawing.Bitmap(imageFile))
                {
                    // Frames are taken along the first dimension the image reports, and one reader
                    // is reused for every frame.
                    var dimension = new System.Drawing.Imaging.FrameDimension(bmp.FrameDimensionsList[0]);
                    int frameNum = bmp.GetFrameCount(dimension);
                    List<string> ret = new List<string>();
                    for (int i = 0; i < frameNum; i++)
                    {
                        bmp.SelectActiveFrame(dimension, i);
                        IList<string> tmpRet = reader.Decode(bmp, true);

                        foreach (var text in tmpRet)
                        {
                            ret.Add(text);
                        }
                    }
                    result = ret.ToArray();
                }
            }
            catch
            {
            }
            // null means the file could not be opened or decoded, while an empty array means no
            // code was found.
            return result;
        }
    }
}
