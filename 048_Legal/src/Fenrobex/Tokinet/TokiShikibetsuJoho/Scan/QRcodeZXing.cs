/*
 * Wraps a ZXing BarcodeReader that the constructor sets up once to look only for QR codes, with
 * rotation, inverted images and the slower, more thorough search turned on. Decode runs that
 * reader over a bitmap, looking for either one code or all codes in it, and returns their texts.
 */
using System;
using System.Collections.Generic;
using ZXing;
using System.Drawing.Imaging;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho.Scan
{
    internal class QRcodeZXing
    {
        // 読み込んだ結果を格納する変数
        readonly IList<ResultPoint> resultPoints;

        // バーコードリーダーを生成しておく。
        // AutoRotateとかの設定はここで行うと良い。
        readonly BarcodeReader barcodeReader;

        // コンストラクタ
        public QRcodeZXing()
        {
            // An exception while building the reader is swallowed, which leaves both fields null.
            try{
            // QRCode.以外のコードを読み込みたくなければ、この設定は不要
            List<BarcodeFormat> potentialBarcodeFormats = new List<BarcodeFormat>(2);
            // Limiting the reader to QR_CODE keeps other symbologies out of the results; the
            // capacity of two is only an initial size.
            potentialBarcodeFormats.Add(BarcodeFormat.QR_CODE);

            BarcodeReader reader = new BarcodeReader();
            reader.AutoRotate = true;    // 回転
            reader.TryInverted = true;  // 反転
            reader.Options.TryHarder = true;
            reader.Options.PossibleFormats = potentialBarcodeFormats;
            barcodeReader = reader;
                resultPoints = new List<ResultPoint>();
            }
            catch
            {
            }
        }

        // bitmap から読み取る。生成しておいたReaderを使っている。
        // @return 読み込んだ結果を文字列で返す
        // @param image 読み込みたい Bitmap 画像
        // @param tryMultipleBarcodes 複数バーコードの読み取りを行なうか
        public IList<string> Decode(Bitmap image, Boolean tryMultipleBarcodes = false)
        {
            //BarcodeReaderを使って実際に読み込む
            IList<string> results = new List<string>();
            resultPoints.Clear();
            Result[] zxingReadResults = null;
            try
            {

                // DecodeMultiple returns every code found, and the single-code path wraps its one
                // result in an array so both paths share the loop below.
                if (tryMultipleBarcodes)
                {
                    zxingReadResults = barcodeReader.DecodeMultiple(image);
                }
                else
                {
                    var result = barcodeReader.Decode(image);
                    if (result != null)
                    {
                        zxingReadResults = new Result[] { result };
                    }
                }

                // 結果を格納する変数のIListへ一つづつaddしていく
                if (zxingReadResults != null)
                {
                    foreach (Result r in zxingReadResults)
                    {
                        results.Add(r.Text);
                    }
                }
            }
            catch
            {
            }

            // An empty list, not null, comes back when nothing is found or when decoding throws.
            return results;
        }
    }
}
