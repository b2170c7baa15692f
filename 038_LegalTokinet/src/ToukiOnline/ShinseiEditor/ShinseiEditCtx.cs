/*
 * Holds the paths and settings for the application being edited, and derives every working folder
 * from one root. The root comes from AnkenId when it is set, otherwise from the path given to
 * SetAnkenFolderPath. The data, attachment, related-document and external-character folders are
 * built below that root. Several getters create their folder on first read, so merely reading them
 * touches the disk.
 */
using Legal.Tokinet.OnlineShinsei.Shinsei;
using Legal.G2Bridge.G2ENV;
using System;
using System.IO;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    public class ShinseiEditCtx
    {
        /// <summary>
        /// 申請の種類(編集、アップロード、評価、ダウンロード、PDFビューワ)
        /// </summary>
        public ShinseiType Type { get; set; }

        /// <summary>
        /// 一意の案件フォルダパス
        /// AnkenFolderフィールドを上書きする。
        /// </summary>
        public string AnkenFolder 
        {
            // AnkenId takes precedence: once it is non-null, a path passed to SetAnkenFolderPath
            // is ignored.
            get
            {
                if (AnkenId != null)
                {

                    return AnkenId.GetShinseiDataRootPath();
                }
                return ankenFolder;
            }
        }

        /// <summary>
        /// 案件フォルダパスを直接指定する。
        /// AnkenFolderフィールドを上書きする。
        /// </summary>
        /// <param name="path"></param>
        public void SetAnkenFolderPath(string path)
        {
            ankenFolder = path;
        }

        /// <summary>
        /// 申請Idから、案件フォルダを求める。
        /// </summary>
        public OLShinseiID AnkenId { set; get; }

        /// <summary>
        /// 法務向けデータファイル格納フォルダ
        /// </summary>
        public String LglShinseiFolder
        {
            // Example: root "C:\A" gives "C:\A\LglShinsei". An empty root gives an empty string
            // rather than a relative path.
            get
            {
                if (String.IsNullOrEmpty(AnkenFolder))
                {
                    return string.Empty;
                }
                return Path.Combine(AnkenFolder, "LglShinsei");
            }
        }

        /// <summary>
        /// 元番データファイル格納フォルダ
        /// </summary>
        public String ShinseiFolder
        {
            get
            {
                if (String.IsNullOrEmpty(AnkenFolder))
                {
                    return string.Empty;
                }
                return Path.Combine(AnkenFolder, "Shinsei");
            }
        }

        /// <summary>
        /// 初期化情報受信ファイル
        /// </summary>
        public string AnkenInfoXml
        {
            get
            {
                // The current root is passed to AnkenCtxManager even when it is empty.
                return AnkenCtxManager.Instance.GetAnkenInfoXml(AnkenFolder);
            }
        }

        /// <summary>
        /// 添付書類情報格納フォルダ
        /// </summary>
        public string TenpuShoruiFolder
        {
            // Reading this creates "LglShinsei\TenpuShorui" under the root if it is missing. An
            // empty root returns an empty string and creates nothing.
            get
            {
                if (String.IsNullOrEmpty(AnkenFolder))
                {
                    return string.Empty;
                }
                string ret = Path.Combine(LglShinseiFolder, "TenpuShorui");
                if (!Directory.Exists(ret))
                {
                    Directory.CreateDirectory(ret);
                }
                return ret;
            }
        }

        /// <summary>
        /// Follows the same pattern as TenpuShoruiFolder, for the "KanrenShorui" subfolder.
        /// </summary>
        public string KanrenShoruiFolder
        {
            get
            {
                if (String.IsNullOrEmpty(AnkenFolder))
                {
                    return string.Empty;
                }
                string ret = Path.Combine(LglShinseiFolder, "KanrenShorui");
                if (!Directory.Exists(ret))
                {
                    Directory.CreateDirectory(ret);
                }
                return ret;
            }
        }

        /// <summary>
        /// 初期化時の書類管理XMLのファイル名
        /// ※絶対パスではない。
        /// </summary>
        public string ShoruiKanriXml
        {
            get
            {
                return "ShoruiKanri.xml";
            }
        }

        /// <summary>
        /// 外部文字格納フォルダで、ダウンロードしてきたものを配置する
        /// </summary>
        public string ExtFontsFolder
        {
            // ShinseiDataSet.Create lists the .bmp and .png files here as external-character
            // attachments, and reading this property also ensures the folder exists.
            get
            {
                if (String.IsNullOrEmpty(AnkenFolder))
                {
                    return string.Empty;
                }
                string ret = Path.Combine(LglShinseiFolder, "ExtFonts");
                if (!Directory.Exists(ret))
                {
                    Directory.CreateDirectory(ret);
                }
                return ret;
            }
        }

        /// <summary>
        /// 外部文字格納ファイル(※基本的にはext_font_stgのアニータチェック後になるので
        /// このアイテムは、補正申請やPDFビューワ用となる。)
        /// </summary>
        public string ExtFontsStgFile
        {
            get
            {
                // With root "C:\A" this is "C:\A\LglShinsei\ExtFonts\bmpdb.stg". With an empty
                // root the folder part is empty, and the result is just the bare file name.
                return Path.Combine(ExtFontsFolder, "bmpdb.stg");
            }
        }

        /// <summary>
        /// アプリケーションが内部的に利用する作業フォルダ
        /// 作業の成果物は、原則的にはこのフォルダにだけ出力するようにこのアプリケーションでは
        /// しています。
        /// </summary>
        public string WorkFolder { get; set; }

        private string ankenFolder = string.Empty;

        /// <summary>
        /// Filled lazily from G2ConnectionPath.LegalKosekiCharPath. Setting it to null or empty
        /// makes the next read fall back to that default again.
        /// </summary>
        private string kosekiFolder = string.Empty;
        public string KosekiFolder
        {
            get
            {
                if (string.IsNullOrEmpty(kosekiFolder))
                {
                   kosekiFolder = G2ConnectionPath.LegalKosekiCharPath;
                }
                return kosekiFolder;
            }
            set { kosekiFolder = value; }
        }

        /// <summary>
        /// 手続きID
        /// </summary>
        public string TetsudukiId { get; set; }

        /// <summary>
        /// データファイルパス
        /// カレントで開いているデータファイルのパス
        /// </summary>
        public string DataFile { get; set; }

        /// <summary>
        /// プレビューファイルパス
        /// カレントで開いているプレビューファイルのパス（SVGファイル）
        /// </summary>
        public string PreviewFile { get; set; }

        /// <summary>
        /// プレビュー時に入力値を渡したいのだが、
        /// データファイルを作成するにはパフォーマンスが悪いので、
        /// ファイルは作らず、このプロパティで渡すことが出来る。
        /// </summary>
        public string InputFile { get; set; }

        /// <summary>
        /// 現在向けられている手続のもつフォント
        /// </summary>
        public string FontName
        {
            get { return fontName; }
            set { fontName = value; }
        }
        /// <summary>
        /// This default font name is used until a caller assigns another.
        /// </summary>
        private string fontName = "ＭＳ 明朝";

    }
}
