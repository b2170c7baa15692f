/*
 * Handles one fetched result. SetResultContents creates a new GUID-named data folder under the
 * session root and copies the PDF and the HTML into it when their paths are set and the files
 * exist. It then parses the HTML to fill the key bag and always records the folder in
 * KeyInfoBag.TJDataDir. SessionFolder and KeyInfoBag must be set before the call; the file paths
 * may be empty. Copy failures are not caught and propagate to the caller.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using JalsaLia.Util.Logging;

namespace Legal.ToukiJouhouService.DataModel
{
    /// <summary>
    /// 取得した登記情報を請求セッションフォルダの下のデータフォルダに収め、その場所と
    /// 登記情報のキー情報を請求結果のキー情報に記録する。
    /// データフォルダには ToukiJouhouData.html と、PDFがあれば「(請求種類)ToukiJouhouPDF.pdf」を置く。
    /// </summary>
    public class TJSDataPostProcessor
    {
        private static ILog Log = Logger.GetLog(typeof(TJSDataPostProcessor));

        /// <summary>
        /// 請求セッションフォルダ
        /// </summary>
        public TJSSeikyuuSessionFolder SessionFolder { get; set; }

        /// <summary>
        /// 結果を記録する請求のキー情報
        /// </summary>
        public TJSKeyInfoBag KeyInfoBag { get; set; }

        /// <summary>
        /// 不動産の請求種類。PDFのファイル名の先頭になる。商業では設定しない。
        /// </summary>
        public TJSFudousanSeikyuuSyurui? FudousanSeikyuuSyurui { get; set; }

        /// <summary>
        /// 取得した登記情報HTMLのパス。空ならHTMLは置かない。
        /// </summary>
        public string DownloadedContentsFilePath { get; set; }

        /// <summary>
        /// 取得した登記情報PDFのパス。空ならPDFは置かない。
        /// </summary>
        public string DownloadedPDFFilePath { get; set; }

        /// <summary>
        /// 請求確認画面のフォームデータ
        /// </summary>
        public NameValueCollection SeikyuuKakuninData { get; set; }

        public void SetResultContents()
        {
            // Each call gets a fresh folder, so repeated calls on the same session never overwrite
            // earlier results.
            string dataDir = Path.Combine(SessionFolder.RootDirectory, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);

            if (!string.IsNullOrEmpty(DownloadedPDFFilePath) && File.Exists(DownloadedPDFFilePath))
            {
                // With ZenbuJikou, the enum name "ZenbuJikou" is placed before
                // ToukiJouhouPDFFileName; with no value, the bare constant is used as the file
                // name.
                string prefix = FudousanSeikyuuSyurui.HasValue ? FudousanSeikyuuSyurui.Value.ToString() : string.Empty;
                File.Copy(DownloadedPDFFilePath, Path.Combine(dataDir, prefix + TJSConstants.ToukiJouhouPDFFileName), true);
            }

            if (!string.IsNullOrEmpty(DownloadedContentsFilePath) && File.Exists(DownloadedContentsFilePath))
            {
                string htmlPath = Path.Combine(dataDir, TJSConstants.ToukiJouhouDataFileName);
                File.Copy(DownloadedContentsFilePath, htmlPath, true);
                // The file name is recorded before parsing, so it stays set even when parsing
                // fails below.
                KeyInfoBag.TJDataFileName = TJSConstants.ToukiJouhouDataFileName;
                try
                {
                    // A page that does not parse is still stored; only its key values are missing.
                    ToukiJouhouData data = new ToukiJouhouData();
                    data.ParseHtmlDocument(htmlPath);
                    data.SetKeyInfo(KeyInfoBag);
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
            }
            // This is set even when neither file was copied, in which case it points at an empty
            // folder.
            KeyInfoBag.TJDataDir = dataDir;
        }
    }
}
