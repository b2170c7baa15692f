/*
 * Reads and updates a session XML file. LoadSessionFile takes the favorites and history paths from
 * the root's Request element. SaveSessionFile later reopens the same file, removes the first
 * Result element, and appends a new Result holding the status. When a character was chosen, that
 * Result also holds the character's values and image file names. The images are written as BMP and
 * PNG beside the session file and named by KosekiCode. SessionFileName must be set before either
 * call.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using JalsaLia.Util.Xml;
using Legal.FENROBEX.Tokinet.WSClient;

namespace Legal.Tokinet.LTokinetCharset
{
    public class CharsetInfoSesstion
    {
        /// <summary>
        /// セッションファイル名
        /// </summary>
        public String SessionFileName { get; set; }

        /// <summary>
        /// お気に入りファイル名
        /// </summary>
        public String FavoritesPath { get; set; }

        /// <summary>
        /// 履歴ファイル名
        /// </summary>
        public String HistoriesPath { get; set; }

        /// <summary>
        /// セッションの読込み
        /// </summary>
        /// <returns>結果取得タグを削除した文書</returns>
        private XElement LoadRequestSession()
        {
            //  指定したセッションファイルを読み込む
            XElement xml = XElement.Load(this.SessionFileName);

            //  xml解析後、RootからResultを探す
            XElement elem = xml.Element("Result");

            //  結果取得タグの存在チェック
            if (elem != null)
            {
                //  存在時には削除
                elem.Remove();
            }

            //  結果取得タグを削除したxml
            return xml;
        }

        /// <summary>
        /// セッションファイル読込み用
        /// </summary>
        public void LoadSessionFile()
        {
            //  セッションファイル読み込みの関数呼び出し
            this.LoadSessionFile(this.SessionFileName);
        }

        /// <summary>
        /// セッションファイル読込み
        /// </summary>
        /// <param name="fileName">セッションファイル名</param>
        private void LoadSessionFile(String fileName)
        {
            //  ファイル存在チェック
            if (!File.Exists(fileName))
            {
                //  ファイルが存在しなければ例外を送出する
                throw new FileNotFoundException(fileName);
            }

            //  fileNameのファイルを読み込む
            XElement xml = XElement.Load(fileName);

            //  xml解析後、Rootからリクエストを読み込む
            XElement resq = xml.Element("Request");

            //  各値にセット
            FavoritesPath = resq.GetStringValue("FavoritesPath");
            // A missing session file is reported as FileNotFoundException carrying the path,
            // before any XML parsing is attempted.
            HistoriesPath = resq.GetStringValue("HistoriesPath");
        }

        /// <summary>
        /// セッションファイル出力
        /// </summary>
        /// <param name="status">ステータス</param>
        /// <param name="info">文字情報集</param>
        /// <param name="error">エラー内容</param>
        public void SaveSessionFile(Int32 status, TokinetCharacterInfo info, String error)
        {
            // Any exception in this block is discarded. If image writing or XML handling fails
            // before the final Save, the session file keeps its previous content and the caller
            // gets no signal.
            try
            {
                //  セッションファイルのフォルダパスを取得
                string folderPath = Path.GetDirectoryName(SessionFileName);

                //  結果格納用XML
                XElement resq = new XElement("Result",
                    //  ステータスの格納
                    new XElement("Status", status));


                //  文字情報が渡された時（OKが押された時点）
                if (info != null)
                {
                    //  文字情報格納用
                    XElement xinfo = new XElement("CharInfo", info.GetXElementValues());

                    //  保存場所
                    string bmpPath = Path.Combine(folderPath, info.KosekiCode + ".bmp");

                    // Image holds the BMP bytes. They are written to a file named after KosekiCode
                    // in the session file's folder, overwriting any file already there; for
                    // example, code 123 gives 123.bmp.
                    File.WriteAllBytes(bmpPath, info.Image);    //  bmp保存
                    string PngPath = Path.Combine(folderPath, info.KosekiCode + ".png");

                    //  png保存
                    using (Bitmap bmp = new Bitmap(bmpPath))
                    {
                        // The BMP just written is reopened and re-encoded as PNG, and disposing
                        // the Bitmap afterwards releases the file it was loaded from.
                        bmp.Save(PngPath, ImageFormat.Png);
                    }

                    //  bmpとpngの格納
                    xinfo.Add(new XElement("bitmap", (info.KosekiCode + ".bmp")));
                    // Both entries use the element name bitmap and hold only file names relative
                    // to the session folder, with the BMP entry first.
                    xinfo.Add(new XElement("bitmap", (info.KosekiCode + ".png")));

                    //  格納用は文字情報を解析したXMLデータを代入
                    resq.Add(xinfo);
                }

                //  エラーの時
                if (!String.IsNullOrEmpty(error) && info != null)
                {
                    // A second copy of the character values, under CharacterInfo, is added only
                    // when an error text and character info are both supplied.
                    resq.Add(
                        new XElement("CharacterInfo", info.GetXElementValues()));
                }

                //  セッションの読込み（結果取得タグを削除したxml文書を返す）
                XElement xml = this.LoadRequestSession();

                //  セッション編集用xmlに文字情報格納用xmlファイルを格納
                xml.Add(resq);

                //  セッションファイルにxmlドキュメントを保存
                xml.Save(this.SessionFileName);
            }
            catch
            {
                //  例外を無視する
            }
        }

    }
}
