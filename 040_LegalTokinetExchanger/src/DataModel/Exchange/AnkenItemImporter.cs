/*
 * Unpacks a case ZIP in the layout the exporter produces and fills ImportAnkenItem from it. Run
 * extracts the archive, and LoadInfoXml reads info.xml into AnkenItem and collects attachment
 * names. Run then copies the 署名・送信 folder, those attachments and the optional お知らせ and 取得公文書
 * folders into GUID-named folders under WorkDir and stores their paths on AnkenItem. LoadInfoXml
 * must run before the attachment copy because it fills _TempuFileList. It also copies export.zip
 * and mokuroku.zip into WorkDir when identification or catalogue entries appear.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Tokinet.Exchanger.DataModel.Util;
using Legal.Security.Crypto;
using JalsaLia.Util.Logging;
using IO = System.IO;

namespace Legal.Tokinet.Exchanger.DataModel.Exchange {
    /// <summary>
    /// お試し版の登記申請案件ZIPインポート
    /// </summary>
    internal class AnkenItemImporter {
        private static ILog Log = Logger.GetLog(typeof(AnkenItemExporter));

        /// <summary>
        /// Empty by default, in which case every GUID folder below is created relative to the
        /// current directory.
        /// </summary>
        private string _workdir = String.Empty;
        /// <summary>
        /// File names of TempuKubun 1 entries from info.xml, minus .bmp files; Run copies each one
        /// into the attachment folder.
        /// </summary>
        private System.Collections.Generic.List<string> _TempuFileList = new System.Collections.Generic.List<string>();
        public AnkenItemImporter() { }

        public ImportAnkenItem AnkenItem { get; set; }

        public string WorkDir {
            get { return this._workdir; }
            set { this._workdir = value; }
        }
        public string CategoryID { get; set; }

        public void Run() {
            if (string.IsNullOrEmpty(this.AnkenItem.ZipFileName)) {
                throw new ArgumentNullException("入力ZIPファイルが指定されていません");
            }

            // Extraction goes into the transaction's directory, so everything AnkenItem keeps is
            // copied out to WorkDir inside this block.
            using (ZipWorkDirTransaction trans = new ZipWorkDirTransaction()) {

                // 署名・送信フォルダ
                String tmpIndexPath = IO.Path.Combine(this._workdir, Guid.NewGuid().ToString("N"));

                // AnkenItem用変数
                String tempuFolderPath = IO.Path.Combine(this._workdir, Guid.NewGuid().ToString("N"));
                IO.Directory.CreateDirectory(tempuFolderPath);

                // 取得公文書
                String tmpKobunshoFolderPath = IO.Path.Combine(this._workdir, Guid.NewGuid().ToString("N"));
                this.AnkenItem.TempuKobunshoPath = IO.Path.Combine(this._workdir, Guid.NewGuid().ToString("N"));
                // Created before LoadInfoXml because its kubun 2 branch copies only when this
                // folder already exists.
                IO.Directory.CreateDirectory(this.AnkenItem.TempuKobunshoPath);

                // zipパッケージを作業フォルダに展開
                string dirPath = trans.ExtractZip(this.AnkenItem.ZipFileName);

                // XMLを読む
                String loadPath = IO.Path.Combine(dirPath, "info.xml");
                this.LoadInfoXml(dirPath, loadPath);

                // 署名・送信フォルダを、作業フォルダにコピー
                string srcIndexPath = IO.Path.Combine(dirPath, "署名・送信");
                ExchangeUtil.Instance.CopyDirectory(srcIndexPath, tmpIndexPath);

                this.AnkenItem.ShinseiFolderPath = tmpIndexPath;

                SdsShinseiFolder shinFolder = SdsShinseiFolder.Open(tmpIndexPath);
                if (shinFolder != null) {
                    // 署名人数

                    string shomeiNum = ((LXDSigDocument)shinFolder.IndexRdf).GetSignatures().Count().ToString();

                    // 納付者氏名（カナ）
                    string nofu_shimei = shinFolder.IndexRdf.Commission.ShimeiFurigana;

                    // 納付額
                    string nofu_gaku = shinFolder.IndexRdf.Commission.TesuryoGaku.ToString();

                    // 納付種別
                    string nofu_shubesu = shinFolder.IndexRdf.Commission.NofuShubetsu;
                    string sKanri = shinFolder.IndexRdf.KanriJoho.ShokaiShinseiBango;

                    this.AnkenItem.ShomeiSuu = shomeiNum;
                    this.AnkenItem.NofuSyubetsu = nofu_shubesu;
                    this.AnkenItem.Nofusya = nofu_shimei;
                    this.AnkenItem.NofuGaku = nofu_gaku;
                    this.AnkenItem.ShokaiShinseiBango = sKanri;
                }
                shinFolder = null;
                // 署名・送信
                foreach (string fileName in this._TempuFileList) {
                    // Files come from the extracted 署名・送信 root by file name only; there is no
                    // overwrite flag, so a repeated name throws.
                    IO.File.Copy(IO.Path.Combine(srcIndexPath, IO.Path.GetFileName(fileName)), IO.Path.Combine(tempuFolderPath, IO.Path.GetFileName(fileName)));
                }
                this.AnkenItem.TempuFolderPath = tempuFolderPath;

                // お知らせ
                string oshiraseFolderPath = IO.Path.Combine(dirPath, "お知らせ");
                String saveOshiraseFolderPath = IO.Path.Combine(this._workdir, Guid.NewGuid().ToString("N"));
                // These folders are optional. When one is absent, its AnkenItem path property is
                // left unchanged.
                if (IO.Directory.Exists(oshiraseFolderPath)) {
                    ExchangeUtil.Instance.CopyDirectory(oshiraseFolderPath, saveOshiraseFolderPath);
                    this.AnkenItem.OshiraseFolderPath = saveOshiraseFolderPath;
                }

                // 公文書
                string kobunshoFolderPath = IO.Path.Combine(dirPath, "取得公文書");
                if (IO.Directory.Exists(kobunshoFolderPath)) {
                    ExchangeUtil.Instance.CopyDirectory(kobunshoFolderPath, tmpKobunshoFolderPath);
                    this.AnkenItem.KobunshoFolderPath = tmpKobunshoFolderPath;
                }
            }

        }

        /// <summary>
        /// マニフェストXMLを読み込む
        /// </summary>
        /// <param name="loadPath"></param>
        private void LoadInfoXml(String workdir, String loadPath) {
            bool bShikibetu = false;
            bool bShintaku = false;
            XElement infoElement = XElement.Load(loadPath);
            XElement ankenElement = infoElement.Descendants("ShinseiAnken").ElementAt(0);
            // Kemmei, TetsuzukiID, ShinseiBango, ShomeiUmuFlag and ShoriJokyoKubun are required:
            // if one is missing, Element returns null and reading Value throws.
            if (ankenElement == null) {
                return;
            }

            // 件名
            this.AnkenItem.Kemmei = ankenElement.Element("Kemmei").Value;

            // 手続番号
            this.AnkenItem.TetsuzukiID = ankenElement.Element("TetsuzukiID").Value;

            // 申請番号
            this.AnkenItem.ShinseiBango = ankenElement.Element("ShinseiBango").Value;

            // 署名の有無
            this.AnkenItem.ShomeiUmu = ankenElement.Element("ShomeiUmuFlag").Value;

            // 処理状況区分
            this.AnkenItem.ShoriJokyoKubun = ankenElement.Element("ShoriJokyoKubun").Value;

            // 添付ファイルリスト
            foreach (var tempu in ankenElement.Descendants("TempuFile")) {
                String kubun = tempu.Element("TempuKubun").Value;
                switch (kubun) {
                    //一般添付ファイル
                    case "1": {
                            string fileName = tempu.Element("FileName").Value;
                            string extension = System.IO.Path.GetExtension(fileName);
                            switch (extension) {
                                // The match is case-sensitive, so ".BMP" is kept. The continue
                                // moves to the next TempuFile, skipping the Add.
                                case ".bmp":
                                    continue;
                            }
                            this._TempuFileList.Add(fileName);
                        }
                        break;
                    // 公文書添付ファイル
                    case "2": {
                            // The folder is copied only if both folders exist and both paths stay
                            // inside their base folders. E.g. a name of "..\x" resolves outside
                            // 署名・送信 and is skipped.
                            string folderName = tempu.Element("KobunshoFolderName").Value;
                            string srcBasePath = IO.Path.Combine(workdir, "署名・送信");
                            string folderPath = IO.Path.Combine(srcBasePath, folderName);
                            if (System.IO.Directory.Exists(this.AnkenItem.TempuKobunshoPath) && System.IO.Directory.Exists(folderPath)) {
                                string targetPath = System.IO.Path.Combine(this.AnkenItem.TempuKobunshoPath, folderName);
                                if (IsInsideFolder(srcBasePath, folderPath) && IsInsideFolder(this.AnkenItem.TempuKobunshoPath, targetPath)) {
                                    ExchangeUtil.Instance.CopyDirectory(folderPath, targetPath);
                                }
                            }
                        }
                        break;

                    //識別情報 
                    case "3":
                    // Kubun 6 (external-character BMPs) has no case and is ignored.
                    case "4": 
                    case "5":
                        bShikibetu = true;
                        break;

                    //信託目録
                    case "7":
                        bShintaku = true;
                        break;
                }
            }

            //識別情報が存在する場合
            if (bShikibetu) {
                // No overwrite flag, so an export.zip already in WorkDir makes this throw; the
                // same holds for mokuroku.zip below.
                string sMoveFile = IO.Path.Combine(this.WorkDir, "export.zip");
                IO.File.Copy(IO.Path.Combine(workdir, "export.zip"), sMoveFile);
                this.AnkenItem.ToushikiZipFilePath = sMoveFile;
            }

            // 信託目録
            if (bShintaku) {
                string sMoveFile = IO.Path.Combine(this.WorkDir, "mokuroku.zip");
                IO.File.Copy(IO.Path.Combine(workdir, "mokuroku.zip"), sMoveFile);
                this.AnkenItem.ShintakuZipFilePath = sMoveFile;
            }


        }

        /// <summary>
        /// A trailing separator is added to the base so "base\ab\x" does not count as inside
        /// "base\a". The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path) {
            string basePath = IO.Path.GetFullPath(baseDir).TrimEnd(IO.Path.DirectorySeparatorChar, IO.Path.AltDirectorySeparatorChar) + IO.Path.DirectorySeparatorChar;
            string fullPath = IO.Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
