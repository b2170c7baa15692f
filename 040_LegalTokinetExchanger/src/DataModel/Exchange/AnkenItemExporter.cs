/*
 * Packages one application case folder into a ZIP. Run first copies the procedure ID, and the
 * application number if a trace loads, onto AnkenItem. It then fills a scratch directory with
 * three folders, copies the application folder into "署名・送信", writes info.xml describing the case,
 * and zips the directory to OutputZipPath. The case folder, ShinseiInfo.xml, trace, attachment
 * list and signature flag are each loaded on first access and cached in fields. When the
 * attachment list holds identification or trust catalogue files, export.zip or mokuroku.zip is
 * also built into the same directory so it is zipped with info.xml. AnkenItem and OutputZipPath
 * must be set before Run.
 */
using System;
using System.Xml.Linq;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Security.Crypto;
using Legal.Tokinet.Exchanger.DataModel.Util;
using Legal.Tokinet.Exchanger.Shintaku;
using JalsaLia.Util.Logging;
using IO = System.IO;

namespace Legal.Tokinet.Exchanger.DataModel.Exchange {
    /// <summary>
    /// お試し版の登記申請案件ZIP作成
    /// </summary>
    internal class AnkenItemExporter {

        private static ILog Log = Logger.GetLog(typeof(AnkenItemExporter));

        /// <summary>
        /// Filled on first read of AnkenFolder from AnkenItem.AnkenFolderPath, so AnkenItem must be
        /// assigned before any member that touches the folder.
        /// </summary>
        private SdsAnkenFolder _ankFolder;
        public ExportAnkenItem AnkenItem { get; set; }
        public string OutputZipPath { get; set; }

        private SdsAnkenFolder AnkenFolder {
            get {
                if (this._ankFolder == null) {
                    this._ankFolder = SdsAnkenFolder.Open(this.AnkenItem.AnkenFolderPath);
                }
                return this._ankFolder;
            }
        }

        private ShinseiInfo _shinseiInfo;
        /// <summary>
        /// Any failure to construct or load ShinseiInfo.xml falls back to an empty instance.
        /// TokishoMei and TokishoCode then get whatever GetValue yields on an empty instance
        /// instead of an exception.
        /// </summary>
        private ShinseiInfo ShinseiInfo {
            get {
                if (this._shinseiInfo == null) {
                    try {
                        this._shinseiInfo = new ShinseiInfo();
                        this._shinseiInfo.Load(System.IO.Path.Combine(this.AnkenItem.AnkenFolderPath, "ShinseiInfo.xml"));
                    }
                    catch {
                        this._shinseiInfo = new ShinseiInfo();
                    }
                }
                return this._shinseiInfo;
            }
        }

        /// <summary>
        /// 申請先登記所名
        /// </summary>
        private string TokishoMei {
            get {
                return this.ShinseiInfo.GetValue("Toukisyo");
            }
        }

        /// <summary>
        /// 申請先登記所コード
        /// </summary>
        private string TokishoCode {
            get {
                return this.ShinseiInfo.GetValue("ToukisyoCode");
            }
        }

        private ShinseiAnkenTrace _trace;
        /// <summary>
        /// A null trace is not cached, so while LoadAnkenTrace keeps returning null, each access
        /// loads it again.
        /// </summary>
        private ShinseiAnkenTrace Trace {
            get {
                if (this._trace == null) {
                    this._trace = this.AnkenFolder.LoadAnkenTrace();
                }
                return this._trace;
            }
        }

        public void Run() {
            // Checked before anything is read or created, so a missing output path leaves no work
            // directory behind.
            if (string.IsNullOrEmpty(this.OutputZipPath)) {
                throw new ArgumentNullException("出力ZIPファイルが指定されていません");
            }

            // Set before SaveInfoXml because that method writes AnkenItem.TetsuzukiID into the
            // TetsuzukiID element.
            this.AnkenItem.TetsuzukiID = this.AnkenFolder.ShinseiFolder.TetsuzukiID;

            // A failing trace load is only logged; ShinseiBango then keeps whatever value
            // AnkenItem already had.
            try {
                if (this.Trace != null) {
                    this.AnkenItem.ShinseiBango = this.Trace.ShinseiBango;
                }
            } catch (Exception ex) {
                Log.Write(ex);
            }

            // The work directory belongs to this transaction, so ToZipFile must run inside the
            // using block, before disposal.
            using (ZipWorkDirTransaction trans = new ZipWorkDirTransaction()) {
                //署名・送信（申請フォルダ）
                string sKenSousin = IO.Path.Combine(trans.WorkDirPath, "署名・送信");
                IO.Directory.CreateDirectory(sKenSousin);
                //お知らせ
                string sOshirase = IO.Path.Combine(trans.WorkDirPath, "お知らせ");
                // お知らせ and 取得公文書 stay empty here, but creating them keeps the three-folder layout
                // the importer looks for.
                IO.Directory.CreateDirectory(sOshirase);
                //取得公文書
                string sKoufumon = IO.Path.Combine(trans.WorkDirPath, "取得公文書");
                IO.Directory.CreateDirectory(sKoufumon);

                // 作業フォルダにコピー
                this.AnkenFolder.ShinseiFolder.CloneCopyTo(sKenSousin);

                // インフォーメーションXMLを保存
                string infoPath = IO.Path.Combine(trans.WorkDirPath, "info.xml");
                // Besides info.xml, this call may write export.zip and mokuroku.zip into the work
                // directory, so it has to come before ToZipFile.
                this.SaveInfoXml(trans.WorkDirPath, infoPath);

                //to Zip
                trans.ToZipFile(this.OutputZipPath);
            }
        }

        /// <summary>
        /// Info.xmlを保存します
        /// </summary>
        /// <param name="savePath"></param>
        private void SaveInfoXml(string wkDir, string savePath) {
            // infoエレメント
            XElement info = new XElement("info");

            // 申請案件エレメント
            XElement ankenElement = new XElement("ShinseiAnken");
            // The root holds one ShinseiAnken element, and the order of the Add calls below fixes
            // the order of its children in the file.
            info.Add(ankenElement);

            // Without a trace this is an empty UketsukeJohoList element, not a missing one.
            ankenElement.Add(this.CreateUketsukeJohoList());

            // おしらせ情報リスト
            ankenElement.Add(new XElement("OshiraseList"));

            // 取得公文書リスト
            ankenElement.Add(new XElement("ShutokuKobunshoList"));

            // 納付情報リスト
            ankenElement.Add(new XElement("NofuJohoList"));

            // 添付ファイル
            TempuFileList tempus = TempuFiles;
            // The first read of TempuFiles classifies the submit items. The same list then drives
            // the identification and catalogue exports and TempuFileUmuFlag.
            ankenElement.Add(new XElement("TempuFileList", tempus.GetTempuFileList()));

            //識別情報（申請フォルダ内にある識別情報）
            if (tempus.ShikibetsuList.Count > 0) {
                //識別情報と信託目録を個別で出力
                ShikibetsuExporter shikibetsuExporter = new ShikibetsuExporter();
                // Only relative paths collected from annex items go in; the nested exporter is
                // told to read them from the case folder's "Shinsei" subfolder.
                shikibetsuExporter.ShikibetsuList = tempus.ShikibetsuList;
                shikibetsuExporter.KubunStyle = ShoriJokyoKubunStyle.TenpuZumi;
                shikibetsuExporter.CategoryID = this.AnkenItem.CategoryID;
                shikibetsuExporter.ShinseiFolder = IO.Path.Combine(this.AnkenFolder.FolderPath, "Shinsei");
                // Written into the outer work directory so it is zipped next to info.xml; the
                // importer copies export.zip back out when it sees TempuKubun 3, 4 or 5.
                shikibetsuExporter.OutputZipPath = IO.Path.Combine(wkDir, "export.zip");
                shikibetsuExporter.Run();
            }

            //信託目録（申請フォルダ内にある信託目録）
            if (tempus.ShintakuList.Count > 0) {
                // A second, inner transaction gives a separate scratch directory for building the
                // catalogue archive, apart from the outer one being zipped.
                using (ZipWorkDirTransaction trans = new ZipWorkDirTransaction()) {
                    // Shared across every catalogue file: it turns true as soon as any one of them
                    // contains a signature element, and it never resets within the loop.
                    bool existsSign = false;//署名有無

                    try {
                        ExportManager shintakuExporter = new ExportManager();
                        shintakuExporter.Work = trans.WorkDirPath;

                        //作業ディレクトリにコピーして作成する
                        String saveingTmpdir = IO.Path.Combine(shintakuExporter.Work, Guid.NewGuid().ToString("N"));
                        IO.Directory.CreateDirectory(saveingTmpdir);

                        foreach (string sFileName in tempus.ShintakuList) {
                            string rFolder = IO.Path.Combine(this.AnkenFolder.FolderPath, "Shinsei");
                            // Only the file name of RelPath is kept, so every catalogue file is
                            // read from the root of the Shinsei folder even if its RelPath names a
                            // subfolder.
                            string readPath = IO.Path.Combine(rFolder, IO.Path.GetFileName(sFileName));
                            // No overwrite flag, so two catalogue entries with the same file name
                            // throw on the second copy. The catch below logs that exception and
                            // throws it again.
                            IO.File.Copy(readPath, IO.Path.Combine(saveingTmpdir, IO.Path.GetFileName(sFileName)));

                            // The stylesheet path is looked up on every pass; it is copied with
                            // overwrite so repeated passes don't fail, and skipped when the latest
                            // form folder lacks it.
                            string styleShoutakuPath = IO.Path.Combine(TokinetResources.Resources.YoshikiManager.GetLastestYoshikiFolder("信託目録"), "shintakuDisplay.xsl");
                            if (IO.File.Exists(styleShoutakuPath)) {
                                IO.File.Copy(styleShoutakuPath, IO.Path.Combine(saveingTmpdir, IO.Path.GetFileName(styleShoutakuPath)), true);
                            }

                            // Every BMP in the Shinsei folder is copied again on each pass of the
                            // loop, so with more than one catalogue file the second copy of the
                            // same BMP overwrites the first.
                            foreach (string fileName in System.IO.Directory.GetFiles(rFolder, "*.bmp")) {
                                IO.File.Copy(IO.Path.Combine(rFolder, IO.Path.GetFileName(fileName)), IO.Path.Combine(saveingTmpdir, IO.Path.GetFileName(fileName)), true);
                            }

                            // Every element is scanned in document order, and the inner loop stops
                            // at the first match.
                            XDocument fileDoc = XDocument.Load(readPath);
                            if (fileDoc != null) {
                                foreach (XElement element in fileDoc.Descendants()) {
                                    // XName.ToString includes the namespace in braces, so a match
                                    // on "Signature" also hits names like "SignatureValue" or any
                                    // element whose namespace contains that text.
                                    if (element.Name.ToString().Contains("Signature")) {//署名有無のチェック
                                        existsSign = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // Result and FileName point the archive at the outer work directory under
                        // the name the importer copies back when it sees TempuKubun 7.
                        shintakuExporter.Result = wkDir;
                        shintakuExporter.FileName = "mokuroku.zip";
                        // With a signature the arguments become "添済,署済,件名:信託目録"; without one,
                        // "添済,件名:信託目録".
                        shintakuExporter.Args = "添済" + (existsSign ? ",署済" : "") + ",件名:信託目録";
                        shintakuExporter.CreateExport();
                    }
                    catch (Exception ex) {
                        // After logging, the exception leaves SaveInfoXml and Run before
                        // ToZipFile, so no output ZIP is written.
                        Log.Write(ex, "信託目録用ファイルの作成中にエラーが発生しました。");
                        throw ex;
                    }
                }
            }

            // 手続番号
            ankenElement.Add(new XElement("TetsuzukiID", this.AnkenItem.TetsuzukiID));

            // 申請番号
            ankenElement.Add(new XElement("ShinseiBango", this.AnkenItem.ShinseiBango));

            // 照会申請番号
            ankenElement.Add(new XElement("ShokaiShinseiBango", this.AnkenFolder.ShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango));

            // 処理状況区分
            ankenElement.Add(new XElement("ShoriJokyoKubun", this.GetShoriJokyoKubun()));

            // 納付状況区分
            ankenElement.Add(new XElement("NofuJokyoKubun"));

            // 件名
            ankenElement.Add(new XElement("Kemmei", this.AnkenItem.Kemmei));

            // 最終更新日時
            ankenElement.Add(new XElement("SaishuKoshinNichiji", this.GetSaishuKoshinNichiji()));

            // 到達日時
            ankenElement.Add(new XElement("TotatsuNichiji"));

            // 添付ファイルの有無
            ankenElement.Add(new XElement("TempuFileUmuFlag", tempus.GetUmuFlag()));

            // 署名の有無
            ankenElement.Add(new XElement("ShomeiUmuFlag", this.GetShomeiUmuFlag()));

            // 連件同時受付局索引番号
            ankenElement.Add(new XElement("RenkenDoJuniBango", "0"));

            // 連件意思確認フラグ
            ankenElement.Add(new XElement("RenkenIshiKakuteiFlag", "1"));

            // 登記完了通知有無フラグ
            ankenElement.Add(new XElement("TotatsuTsuchiUmuFlag", "0"));

            // 受付け内容のお知らせ有無フラグ
            ankenElement.Add(new XElement("UketsukeNoOshiraseUmuFlag", "0"));

            // お知らせ有無フラグ
            ankenElement.Add(new XElement("OshiraseUmuFlag", "0"));

            // 補正指示お知らせ有無フラグ
            ankenElement.Add(new XElement("HoseiNoOshiraseUmuFlag", "0"));

            // 公文書有無フラグ
            ankenElement.Add(new XElement("KobunshoUmuFlag", "0"));

            // 納付書情報有無フラグ
            ankenElement.Add(new XElement("NofuJohoUmuFlag", "0"));

            // 申請先登記所コード
            ankenElement.Add(new XElement("ShinseisakiTokishoCode", this.TokishoCode));

            // 申請先登記所名
            ankenElement.Add(new XElement("ShinseisakiTokishoMeisho", this.TokishoMei));

            // 受付けの登記所
            ankenElement.Add(new XElement("UketsukeTokisho"));

            // 送信者ＩＤ
            ankenElement.Add(new XElement("SoshinshaID"));

            // 送信者名
            ankenElement.Add(new XElement("SoshinshaMei"));

            // 送信日時（申請予約日時）
            ankenElement.Add(new XElement("SoshinNichiji"));

            // 申請書区分
            ankenElement.Add(new XElement("ShinseishoKubun", GetShinseishoKubun()));

            // XMLファイルとして保存
            ExchangeUtil.Instance.CreateToFile(info, savePath);
        }

        /// <summary>
        /// 受付情報リストを作成する
        /// </summary>
        /// <returns></returns>
        private XElement CreateUketsukeJohoList() {
            // Adds one UketsukeJoho per receipt number in the trace's JuryoJoho and repeats
            // JuryoJoho's ShogyoHojinKubun in each entry. On an exception the error is logged and
            // the element comes back with whatever entries were already added.
            XElement uketsukeJohoListElement = new XElement("UketsukeJohoList");

            try {
                if (this.Trace != null) {
                    ShinseiAnkenJuryoJoho juryoJohoElement = this.Trace.JuryoJoho;
                    if (juryoJohoElement != null) {
                        foreach (ShinseiAnkenUketsukeBango uketsukeRenban in juryoJohoElement.UketsukeBangos) {
                            uketsukeJohoListElement.Add(new XElement("UketsukeJoho",
                                new XElement("Homban", uketsukeRenban.Homban),
                                new XElement("Edaban1", uketsukeRenban.Edaban1),
                                new XElement("Edaban2", uketsukeRenban.Edaban2),
                                new XElement("ShogyoHojinKubun", juryoJohoElement.ShogyoHojinKubun),
                                new XElement("UketsukeBango", uketsukeRenban.GetUketsukeBangoString(juryoJohoElement.ShogyoHojinKubun))
                                ));
                        }
                    }
                }
            } catch (Exception ex) {
                Log.Write(ex);
            }

            return uketsukeJohoListElement;
        }

        private TempuFileList _tempuFiles;
        /// <summary>
        /// Builds and caches the attachment list from the application folder's submit items by
        /// Shubetsu. Shubetsu values other than the three handled cases add nothing. An exception
        /// is logged, and the list keeps the items added before it.
        /// </summary>
        private TempuFileList TempuFiles {
            get {
                if (this._tempuFiles == null) {
                    this._tempuFiles = new TempuFileList();
                    try {
                        foreach (SdsSubmitItemInfo info in this.AnkenFolder.ShinseiFolder.GetSubmitItems()) {
                            switch (info.Shubetsu) {
                                case SdsSubmitItemShubetsu.AttachmentAnnex:
                                    // Names are lowercased and tested by substring in a fixed
                                    // order, and the first match wins; e.g.
                                    // "Shintaku_OfferForm_1.xml" counts as an offer form, not a
                                    // trust catalogue.
                                    if (info.RelPath.ToLower().Contains("offerform_")) {
                                        _tempuFiles.AddOfferform(info.RelPath);
                                    } else if (info.RelPath.ToLower().Contains("claimform_")) {
                                        _tempuFiles.AddClaimform(info.RelPath);
                                    } else if (info.RelPath.ToLower().Contains("rightspecific_")) {
                                        _tempuFiles.AddRightspecific(info.RelPath);
                                    } else if (info.RelPath.ToLower().Contains("shintaku_")) {
                                        _tempuFiles.AddShintaku(info.RelPath);
                                    } else {
                                        _tempuFiles.AddNormalAnnex(info.RelPath);
                                    }
                                    break;

                                // 公文書添付ファイル
                                case SdsSubmitItemShubetsu.AttachmentOffdoc:
                                    // For official-document attachments RelPath is stored as a
                                    // folder name, which info.xml writes as KobunshoFolderName.
                                    _tempuFiles.AddOffDoc(info.RelPath);
                                    break;

                                //外字BMP
                                case SdsSubmitItemShubetsu.AttachmentExfont:
                                    _tempuFiles.AddGaijiBMP(info.RelPath);
                                    break;
                            }
                        }
                    } catch (Exception ex) {
                        Log.Write(ex);
                    }
                }
                return this._tempuFiles;
            }
        }

        /// <summary>
        /// 一括申請管理の２階層フォルダ用の添付ファイルリスト
        /// </summary>
        class TempuFileList {
            /// <summary>
            /// Default and Kobunsho share 0. Since the value is written as an int, only trust
            /// catalogue entries get MokurokuKanriBango 1.
            /// </summary>
            enum TempuFileMokurokuKanriBango {
                /// <summary>
                /// 0 - 「公文書」の意
                /// </summary>
                Default = 0,
                Kobunsho = 0,
                Shintaku = 1
            }

            class TempuFile {
                public TempuFile() {
                    this.MokurokuKanriBango = TempuFileMokurokuKanriBango.Default;
                }

                /// <summary>
                /// Holds "1" to "7" as set by the Add methods; the three Is properties below test
                /// for "1", "2" and "6".
                /// </summary>
                public String TempuKubun { get; set; }
                public String TokiShikibetsuJohoKankeiYoshikiKanriBango { get; set; }
                public TempuFileMokurokuKanriBango MokurokuKanriBango { get; set; }
                public String FileName { get; set; }
                public String KobunshoFolderName { get; set; }

                public bool IsTempuShorui {
                    get {
                        if (!"1".Equals(this.TempuKubun)) {
                            return false;
                        }
                        return true;
                    }
                }

                public bool IsKobunsho {
                    get {
                        if (!"2".Equals(this.TempuKubun)) {
                            return false;
                        }
                        return true;
                    }
                }

                public bool IsExfont {
                    get {
                        if (!"6".Equals(this.TempuKubun)) {
                            return false;
                        }
                        return true;
                    }
                }
            }

            /// <summary>
            /// _items keeps every added file in order. The two string lists keep RelPaths only for
            /// identification files (kubun 3–5) and trust catalogues (kubun 7), whose TempuFile
            /// entries carry no file name.
            /// </summary>
            private System.Collections.Generic.List<TempuFile> _items = new System.Collections.Generic.List<TempuFile>();
            private System.Collections.Generic.List<string> _shikibetsuList = new System.Collections.Generic.List<string>();
            private System.Collections.Generic.List<string> _shintakuList = new System.Collections.Generic.List<string>();

            public void AddNormalAnnex(string fileName) {
                TempuFile file = new TempuFile();
                file.TempuKubun = "1";
                file.TokiShikibetsuJohoKankeiYoshikiKanriBango = "0";
                file.FileName = fileName;
                this._items.Add(file);
            }

            public void AddOffDoc(string folderName) {
                TempuFile file = new TempuFile();
                file.TempuKubun = "2";
                file.TokiShikibetsuJohoKankeiYoshikiKanriBango = "0";
                file.KobunshoFolderName = folderName;
                this._items.Add(file);
            }

            /// <summary>
            /// Offer, claim and rights-specific forms get form numbers "1", "2" and "3"; every
            /// other kind gets "0".
            /// </summary>
            public void AddOfferform(string fileName) {
                TempuFile file = new TempuFile();
                file.TempuKubun = "3";
                file.TokiShikibetsuJohoKankeiYoshikiKanriBango = "1";
                this._shikibetsuList.Add(fileName);
                this._items.Add(file);
            }

            public void AddClaimform(string fileName) {
                TempuFile file = new TempuFile();
                file.TempuKubun = "4";
                file.TokiShikibetsuJohoKankeiYoshikiKanriBango = "2";
                this._shikibetsuList.Add(fileName);
                this._items.Add(file);
            }

            public void AddRightspecific(string fileName) {
                TempuFile file = new TempuFile();
                file.TempuKubun = "5";
                file.TokiShikibetsuJohoKankeiYoshikiKanriBango = "3";
                this._shikibetsuList.Add(fileName);
                this._items.Add(file);
            }

            public void AddGaijiBMP(string fileName) {
                TempuFile file = new TempuFile();
                file.TempuKubun = "6";
                file.TokiShikibetsuJohoKankeiYoshikiKanriBango = "0";
                file.FileName = fileName;
                this._items.Add(file);
            }

            public void AddShintaku(string fileName) {
                TempuFile file = new TempuFile();
                file.TempuKubun = "7";
                file.TokiShikibetsuJohoKankeiYoshikiKanriBango = "0";
                file.MokurokuKanriBango = TempuFileMokurokuKanriBango.Shintaku;
                this._shintakuList.Add(fileName);
                this._items.Add(file);
            }

            /// <summary>
            /// Returns object[] so the XElement constructor adds each entry as a child. E.g. a
            /// normal annex "a.pdf" gives TempuKubun 1, form number 0, MokurokuKanriBango 0,
            /// FileName a.pdf. Kubun 3, 4, 5 and 7 get only the first three children.
            /// </summary>
            public object[] GetTempuFileList() {
                System.Collections.Generic.List<object> result = new System.Collections.Generic.List<object>();
                foreach (TempuFile file in this._items) {
                    XElement element = new XElement("TempuFile");
                    element.Add(new XElement("TempuKubun", file.TempuKubun));
                    element.Add(new XElement("TokiShikibetsuJohoKankeiYoshikiKanriBango", file.TokiShikibetsuJohoKankeiYoshikiKanriBango));
                    element.Add(new XElement("MokurokuKanriBango", (int)file.MokurokuKanriBango));

                    if (file.IsKobunsho) {
                        element.Add(new XElement("KobunshoFolderName", file.KobunshoFolderName));
                    } else if (file.IsTempuShorui || file.IsExfont) {
                        // 添付書類・外字の場合はファイル名を出力する
                        element.Add(new XElement("FileName", file.FileName));
                    }
                    result.Add(element);
                }
                return result.ToArray();
            }

            /// <summary>
            /// "1" whenever anything was added, including identification, catalogue and
            /// external-character entries.
            /// </summary>
            public String GetUmuFlag() {
                if (this._items.Count > 0) {
                    return "1";
                }
                return "0";
            }

            public System.Collections.Generic.List<string> ShikibetsuList {
                get { return this._shikibetsuList; }
            }

            public System.Collections.Generic.List<string> ShintakuList {
                get { return this._shintakuList; }
            }
        }

        /// <summary>
        /// Null means not yet checked; the first read asks IndexRdf.HasSign once and caches the
        /// answer.
        /// </summary>
        private bool? _hasSign = null;
        private bool HasSign {
            get {
                if (this._hasSign == null) {
                    this._hasSign = false;
                    if (this.AnkenFolder.ShinseiFolder.IndexRdf.HasSign()) {
                        this._hasSign = true;
                    }
                }
                return (bool)this._hasSign;
            }
        }

        /// <summary>
        /// 処理状況区分を取得する
        /// </summary>
        /// <returns></returns>
        public string GetShoriJokyoKubun() {
            // With a trace, the last recorded status is returned. Without one, "3" comes back when
            // the latest form does not require a signature, or when a signature exists. E.g. an
            // unsigned case whose form sets SignatureCheck, or one with no form found, falls
            // through to "2". Any exception along the way, such as a missing SignatureCheck rule,
            // is logged and also yields "2".
            try {
                // 部門軌跡がまだ存在しないなら
                if (this.Trace == null) {
                    // 最新の様式を確認する
                    IYoshiki yoshiki = TokinetResources.Resources.YoshikiManager.GetLatestYoshikiByTetsuzukiID(this.AnkenFolder.ShinseiFolder.TetsuzukiID);

                    if (yoshiki != null) {
                        if (yoshiki.PackageRule.GetRuleByTagName("SignatureCheck").CheckOn) {
                            // 署名が存在するなら、処理状況区分は「３（署名ありエクスポート済）」
                            if (this.HasSign) {
                                return "3";
                            }
                        } else {
                            // 署名が必要ないなら、処理状況区分は「３（署名ありエクスポート済）」（署名なしでも）
                            return "3";
                        }
                    } else {
                        // 様式が見つからなければ、署名が存在するならとりあえず「３（署名ありエクスポート済）」にしておく
                        if (this.HasSign) {
                            return "3";
                        }
                    }
                }
                // 軌跡が存在するなら
                else {
                    // 軌跡ファイルから処理状況区分を返す
                    return this.Trace.GetLastJokyo().ShoriJokyo.ToString();
                }
            } catch (Exception ex) {
                Log.Write(ex);
            }

            // デフォルトでは、「２：登記（商業法人）申請処理済」とする
            return "2";
        }

        /// <summary>
        /// 最終更新日時を取得する
        /// </summary>
        /// <returns></returns>
        private string GetSaishuKoshinNichiji() {
            // 最終更新日時は申請書XMLのものとする
            try {
                // Uses the file time of the application XML, formatted by GetGlobalDateTime with
                // the given pattern. Any exception is logged and gives an empty string, leaving
                // SaishuKoshinNichiji empty.
                string path = this.AnkenFolder.ShinseiFolder.GetShinseishoXmlFullPath();
                DateTime lastWrite = IO.File.GetLastWriteTime(path);
                return ExchangeUtil.Instance.GetGlobalDateTime(lastWrite, "yyyy/MM/dd HH:mm:ss");
            } catch (Exception ex) {
                Log.Write(ex);
            }
            return String.Empty;
        }

        /// <summary>
        /// 署名情報を取得する
        /// </summary>
        /// <returns></returns>
        private string GetShomeiUmuFlag() {
            // Mirrors the cached HasSign value, so info.xml's ShomeiUmuFlag and the "3" branch of
            // GetShoriJokyoKubun agree.
            if (!this.HasSign) {
                // 署名の有無
                return "0";
            } else {
                return "1";
            }
        }

        /// <summary>
        /// 申請書区分を取得する
        /// </summary>
        /// <returns></returns>
        private string GetShinseishoKubun() {
            // 申請の受付
            return "1";
        }
    }
}
