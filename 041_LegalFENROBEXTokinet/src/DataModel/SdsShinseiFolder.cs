/*
 * Represents the Shinsei application folder of a case, opening it only when index.rdf is present.
 * It lazily loads index.rdf, the application XML, the latest form definition for the folder's
 * procedure ID and that form's package rule, and caches each for the object's lifetime. Methods
 * copy attachments, offline documents and external-character bitmaps into the folder and register
 * them in index.rdf, fill payer data, sign the files and index.rdf, and pack the submit items into
 * a zip. Every change to index.rdf is followed by Save in the same method, so the file on disk
 * tracks the cached object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalsaLia.Util.IO;
using System.IO;
using static Legal.FENROBEX.Tokinet.DataModel.TokinetResources;
using JalsaLia.Util;
using JalsaLia.Util.Zip;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// このクラスは申請提出案件の『申請フォルダ』を表現します。
    /// </summary>
    public class SdsShinseiFolder : SdsFolderObject
    {
        static JalsaLia.Util.Logging.ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(SdsShinseiFolder));

        public const string SHINSEI_DIRECTORY_NAME = "Shinsei";
        /// <summary>
        /// The cached fields chain: TetsuzukiID reads _indexRdf, Yoshiki looks up by that ID, and
        /// PackageRule comes from Yoshiki, so reading PackageRule first loads index.rdf and the
        /// form definition. None is ever reset, so later changes made on disk by another object are
        /// not seen here.
        /// </summary>
        SdsIndexRDF _indexRdf = null;              //遅延ロード実装フィールド
        SdsShinseisho _shinseisho = null;          //遅延ロード実装フィールド
        IYoshiki _yoshiki = null;                  //遅延ロード実装フィールド
        ISdsPackageRule _pkgRule = null;           //遅延ロード実装フィールド

        #region フォルダ管理
        /// <summary>
        /// 指定されたフォルダを開いて SdsShinseiFolder オブジェクトを返します。
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public static SdsShinseiFolder Open(string folderPath)
        {
            SdsShinseiFolder obj = new SdsShinseiFolder();
            obj.OpenFrom(folderPath);
            return obj;
        }

        /// <summary>
        /// オーバーライドされたメソッド
        /// </summary>
        /// <param name="folderPath">開かれたフォルダ名</param>
        protected override void OpenFrom(string folderPath)
        {
            // The base check runs first, so a missing folder raises DirectoryNotFoundException
            // before index.rdf is looked for. A folder without index.rdf is refused with
            // FileNotFoundException.
            base.OpenFrom(folderPath);

            //index.rdf の存在検証処理
            if (!File.Exists(this.IndexRdfFullPath))
            {
                throw new FileNotFoundException(this.IndexRdfFullPath + "が存在しません");
            }
        }
        #endregion

        #region index.rdf ファイル

        /// <summary>
        /// このプロパティは、index.rdf ファイルのファイル名だけを返します。
        /// </summary>
        string IndexRdfFileName
        {
            get { return "index.rdf"; }
        }

        /// <summary>
        /// このプロパティは、index.rdf ファイルの完全なパス文字列を返します。
        /// </summary>
        string IndexRdfFullPath
        {
            get
            {
                return this.MakeFullPath(this.IndexRdfFileName);
            }
        }

        /// <summary>
        /// このプロパティは、index.rdf を SdsIndexRDF オブジェクトを作成して返します。
        /// </summary>
        public SdsIndexRDF IndexRdf
        {
            get
            {
                // Loaded once. If Load throws, the field stays null and the next access tries
                // again.
                if (_indexRdf == null)
                {
                    SdsIndexRDF obj = new SdsIndexRDF();
                    obj.Load(this.IndexRdfFullPath);
                    _indexRdf = obj;
                }
                return _indexRdf;
            }
        }

        /// <summary>
        /// このプロパティは、index.rdf に定義されている手続きＩＤを返します。
        /// </summary>
        public string TetsuzukiID
        {
            get { return this.IndexRdf.KanriJoho.TetsuzukiID; }
        }
        #endregion

        #region 申請書 XML ファイルを操作する

        /// <summary>
        /// 申請書XMLファイルの完全なファイルパスを取得する。
        /// </summary>
        public string GetShinseishoXmlFullPath()
        {
            // Any exception while reading the name, and an empty name, both give string.Empty
            // rather than an error.
            try
            {
                string fname = IndexRdf.ShinseisyoAttrs.ShinseisyoFileName;
                if (!string.IsNullOrEmpty(fname))
                {
                    return this.MakeFullPath(fname);
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// スタイルシートの完全なファイルパスを返す。
        /// </summary>
        /// <returns></returns>
        private string GetStylesheetFullPath()
        {
            try
            {
                string fname = IndexRdf.ShinseisyoAttrs.StylesheetFileName;
                if (!string.IsNullOrEmpty(fname))
                {
                    return this.MakeFullPath(fname);
                }
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// このプロパティは、index.rdf が必ず持つ申請書ＸＭＬファイルを 
        /// SdsShinseisho クラスのインスタンスを作成して返します。
        /// </summary>
        public SdsShinseisho Shinseisho
        {
            get
            {
                if (_shinseisho == null)
                {
                    SdsShinseisho obj = new SdsShinseisho();
                    // When index.rdf names no application XML, Load receives string.Empty.
                    obj.Load(this.GetShinseishoXmlFullPath());
                    _shinseisho = obj;
                }
                return _shinseisho;
            }
        }
        #endregion

        #region 様式情報を操作する

        /// <summary>
        /// 本フォルダの手続きＩＤで定義された、最新の IYoshiki インスタンスを返す。
        /// </summary>
        IYoshiki Yoshiki
        {
            get
            {
                if (_yoshiki == null)
                {
                    // Looks up the latest form for the folder's procedure ID, which needs
                    // index.rdf to load.
                    _yoshiki = Resources.YoshikiManager.GetLatestYoshikiByTetsuzukiID(this.TetsuzukiID);
                }
                return _yoshiki;
            }
        }

        /// <summary>
        /// 本申請に適用するパッケージルールを返す。
        /// </summary>
        public ISdsPackageRule PackageRule
        {
            get
            {
                if (_pkgRule == null)
                {
                    // Taken from the cached form, so this is the rule of the latest form for this
                    // procedure ID.
                    _pkgRule = this.Yoshiki.PackageRule;
                }
                return _pkgRule;
            }
        }
        #endregion

        #region 添付ファイルなどの操作
        /// <summary>
        /// 申請フォルダに添付ファイルをコピーし、同時にindex.rdfに登録します。
        /// </summary>
        /// <param name="filePath">添付ファイルのフルパス</param>
        public void AddAnnexFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(filePath);
            }

            string fname = Path.GetFileName(filePath);
            string destPath = MakeFullPath(fname);
            // A file with the same name already in the folder is refused, so the overwrite flag on
            // the copy never replaces an existing file.
            if (File.Exists(destPath))
            {
                throw new Exception(filePath + "は既に存在します");
            }
            File.Copy(filePath, destPath, true);

            //index.rdfに登録
            string fname1 = Path.GetFileName(destPath);
            // Registered by bare file name with kind "annex", the same name the file has in the
            // folder, then saved at once.
            this.IndexRdf.AddAttachment(fname1, "annex");
            this.IndexRdf.Save();
        }

        /// <summary>
        /// オフライン提出書類ファイル（オフ電）を電子提出データにコピーし同時にindex.rdfに登録します。オフ電単位に登録します。
        /// </summary>
        /// <param name="offdocPath">オフライン提出書類ファイルのフルパス</param>
        public void AddOffDoc(string offdocPath)
        {
            KobunshoDataSetInfo offdoc = KobunshoDataSetInfo.CreateFromDirectory(offdocPath);

            // The offline document keeps its own directory name inside the application folder.
            // That directory name, not each file in it, is what index.rdf records with kind
            // "offdoc".
            string destPath = MakeFullPath(offdoc.DirectoryName);

            //コピー
            IOUtils.CopyDirectory(offdocPath, destPath);

            //index.rdfに登録
            this.IndexRdf.AddAttachment(offdoc.DirectoryName, "offdoc");
            this.IndexRdf.Save();

        }



        /// <summary>
        /// 案件フォルダに、申請書XMLファイルが参照している
        /// 外字ビットマップファイルの存在を解決し、かつ index.rdf にもこれらのファイルを登録する。
        /// </summary>
        /// <param name="resolver"></param>
        public void ValidateExfonts(ISdsExfontFileResolver resolver)
        {
            // 　外字ビットマップファイルリスト取得
            string[] srcFileArray = this.Shinseisho.GetGaijiBMPFileList();

            //追加外字ファイルが存在するならば、これを追加
            var files = resolver.GetExfontResolveFiles();
            // Additional files from the resolver are read as application XML too, and their bitmap
            // names are merged in. For example, base list [g1.bmp] plus an extra file naming
            // g1.bmp and g2.bmp gives [g1.bmp, g2.bmp]. Names in the base list are copied as they
            // are; only names from extra files are de-duplicated.
            if (files.Count() > 0)
            {
                List<string> al = new List<string>();
                foreach (string item in srcFileArray)
                {
                    al.Add(item);
                }

                foreach (var f in files)
                {
                    // Resolver paths that are empty or do not exist are skipped without error.
                    if (!string.IsNullOrEmpty(f) && File.Exists(f))
                    {
                        var xf = new SdsShinseisho();
                        xf.Load(f);
                        foreach (var g in xf.GetGaijiBMPFileList())
                        {
                            if (!al.Contains(g)) al.Add(g);
                        }
                    }
                }
                srcFileArray = al.ToArray();
            }

            // With nothing to resolve or register, index.rdf is neither touched nor saved.
            if (srcFileArray == null || srcFileArray.Length < 1)
            {
                return;
            }

            // ファイル存在確認
            foreach (string item in srcFileArray)
            {
                string srcPath = this.MakeFullPath(item); //申請フォルダでの外字ファイルの最終パス

                //申請フォルダ配下に指定されるべきファイルが存在していないならば、コピーする。
                if (!File.Exists(srcPath))
                {
                    //外字ファイルの実体を解決して、申請フォルダ配下にコピー
                    try { resolver.CopyExfontFile(item, this.FolderPath); }
                    catch { }

                    // A resolver failure above is swallowed, so this existence check decides: it
                    // throws with the missing bitmap name if the copy did not produce the file.
                    if (!File.Exists(srcPath))
                    {
                        throw new Exception("外字ビットマップ(" + item + ")ファイルの存在を解決できませんでした");
                    }
                }
            }

            //index.rdfに登録ずみかどかを検証、未登録の場合は登録する。
            bool found = false;
            // Only bitmaps not yet listed in index.rdf are added, with kind "exfont", and Save
            // runs only when at least one was added. A second call with the same files therefore
            // changes nothing.
            foreach (string item in srcFileArray)
            {
                if (!this.IndexRdf.ExistsAttachmentResource(item))
                {
                    //index.rdfに登録
                    this.IndexRdf.AddAttachment(item, "exfont");
                    found = true;
                }
            }

            if (found)
            {
                this.IndexRdf.Save();
            }
        }

        /// <summary>
        ///  納付者情報を入力する
        /// </summary>
        /// <param name="nofuSyaShimeiFurigana">納付者氏名フリガナ</param>
        public void SetNofuJohoFromShinseisho(string nofuSyaShimeiFurigana)
        {
            // The furigana is set on the cached index.rdf first. The fee amounts are read from the
            // application XML against the form definition and passed with the package rule to
            // SetCommision, and one Save then covers both changes.
            this.IndexRdf.Commission.ShimeiFurigana = nofuSyaShimeiFurigana;

            //納付者情報を入力
            SdsShinseisho.NofuJoho jo = this.Shinseisho.GetNofuJoho(this.Yoshiki);

            this.IndexRdf.SetCommision(this.PackageRule, jo.TorokuMenkyozei, jo.TokiTesuryo);
            this.IndexRdf.Save();
        }

        #endregion

        #region 署名メソッド
        /// <summary>
        /// 案件フォルダに提出するファイル群を署名する。
        /// 添付書類ファイル(委任状ファイル、申請書ファイル、信託原簿ファイル)に署名し、
        /// かつindex.rdf にも署名を行い、保存する。未署名のファイルのみ署名する。
        /// </summary>
        /// <param name="kpToken">キーペアトークン</param>
        public void SignAll(Legal.Security.Crypto.IPkiKeyPairToken kpToken)
        {
            //すでに処理がされていたら、署名を行わない。
            int cc = 0;
            // If verification throws, the error is logged and cc stays 0, so the attachment
            // signing below still runs.
            try
            {
                cc = this.IndexRdf.VerifyAll().GetSignatureCount();
            }
            catch (Exception e)
            {
                Log.Write(e);
            }

            // Attachments are signed only when index.rdf has no signature yet. Once it has one,
            // only index.rdf itself is signed again below.
            if (cc == 0)
            {
                //案件フォルダ配下の index.rdf が有する、添付ファイルをイテレートする。
                foreach (var item in this.IndexRdf.GetAttachmentResources())
                {
                    if (item.IsAnnex)
                    {

                        bool sign = false;
                        // Only annex attachments whose file names start with offerform, claimform
                        // or shintaku, ignoring case, are signed. For example, "OfferForm01.xml"
                        // is signed and "photo.pdf" is not.
                        if (item.FileName.StartsWith("offerform", StringComparison.OrdinalIgnoreCase))
                        {
                            sign = true;
                        }
                        else if (item.FileName.StartsWith("claimform", StringComparison.OrdinalIgnoreCase))
                        {
                            sign = true;
                        }
                        else if (item.FileName.StartsWith("shintaku", StringComparison.OrdinalIgnoreCase))
                        {
                            sign = true;
                        }

                        if (sign)
                        {
                            SdsDIGSignatureDoc xf = new SdsDIGSignatureDoc();
                            xf.Load(this.MakeFullPath(item.FileName));

                            //すでに署名していなければ、署名する。
                            if (!xf.HasSign())
                            {
                                xf.Sign(kpToken);
                                xf.Save();
                            }
                        }
                    }
                }
            }
            // index.rdf is signed and saved on every call, after the attachments, whatever the
            // earlier count was.
            this.IndexRdf.Sign(kpToken);
            this.IndexRdf.Save();
        }

        #endregion

        #region 申請提出ファイルアイテム群
        /// <summary>
        /// このメソッドは、zip格納対象外ファイル要素を列挙するオブジェクトを返す
        /// </summary>
        /// <returns></returns>
        public SdsSubmitShinseiItemCollection GetSubmitItems()
        {
            return new SdsSubmitShinseiItemCollection(this);
        }

        /// <summary>
        /// このメソッドは、zip格納対象ファイル要素を列挙するオブジェクトを返す
        /// </summary>
        /// <returns></returns>
        public SdsSubmitShinseiZipItemCollection GetSubmitZipItems()
        {
            return new SdsSubmitShinseiZipItemCollection(this);
        }

        /// <summary>
        /// Shinsei フォルダ配下の提出申請ファイルを zip アーカイブファイルにまとめます。
        /// 本関数の利用にあたっては
        /// （１）index.rdf ファイルが含まれること。
        /// </summary>
        /// <param name="zipFileName">新規に作成される zip ファイルのファイル名</param>
        public void CreateSubmitZipFile(string zipFileName)
        {
            SdsSubmitShinseiZipItemCollection items = this.GetSubmitZipItems();

            ZipToolCreateParam param = new ZipToolCreateParam();
            using (IZipCreator zc = ZipUtil.CreateDefaultZipCreator(param))
            {
                foreach (var item in items.GetAllFileInfo())
                {
                    // Each file goes into the zip under the directory part of its relative path.
                    // "offdoc1\a.xml" is stored under offdoc1, while a top-level "index.rdf" gets
                    // an empty directory.
                    string tempDirectory = Path.GetDirectoryName(item.RelPath);
                    zc.AddItem(item.FullPath, tempDirectory);
                }
                // Save writes the zip inside the using block, and the creator is disposed
                // afterwards even if adding an item throws.
                zc.Save(zipFileName);
            }
        }
        #endregion
    }

}
