/*
 * Reads a request session XML file, builds a submission folder with converted application data and
 * an Index.rdf package, runs package rule checks, and writes a Result element back into the same
 * session file. Run sets the order: load the session, create the folder and convert the data file,
 * register attachments and correction data, run rule checks, run the extra check, then save. All
 * state travels through the AnkenCreatorCtx created at the start of Run. Stage failures become
 * error items rather than exceptions, so the session file still receives a Result that carries
 * them. The class also acts as the exfont resolver handed to ValidateExfonts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using JalsaLia.Util.Xml;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.DataModel.Common;
using System.Windows.Forms;
using JalsaLia.Util.Logging;

namespace Legal.G2Bridge.LTokinetShinseiCreator
{
    /// <summary>
    /// G2対応のIndex.rdf作成クラス
    /// </summary>
    /// <remarks>
    /// 作成方式は、処登連TACから引き継いだデータを利用して作成する新しい方式。
    /// リファレンスが作成しているデータフォーマットを完成版と想定し、処登連から引き継いだデータを
    /// そのフォーマットに適合させる。
    /// </remarks>
    class G2ShinseiIndexRdfCreator : ISdsExfontFileResolver
    {
        // メッセージ出力用のログオブジェクト
        static ILog Log = Logger.GetLog(typeof(G2ShinseiAnkenCreator));
        #region 定数関連
        /// <summary>
        /// Target name used for error items from the data checks, both in ExtraCheck and in
        /// DoShinseiDataCheck.
        /// </summary>
        private const string TGN_ShinseiDataCheck = "申請データチェック";
        #endregion

        #region プロパティ関連
        /// <summary>
        /// 申請フォルダ作成コンテキスト
        /// </summary>
        /// <remarks>
        /// 申請情報として処理可能なデータオブジェクトが保持されるコンテキスト
        /// </remarks>
        AnkenCreatorCtx _createCtx = null;
        /// <summary>
        /// Read-only view of the context, which only Run assigns; every other method assumes Run
        /// has already set it and would hit a null context otherwise.
        /// </summary>
        AnkenCreatorCtx CreateCtx
        {
            get { return _createCtx; }
        }
        #endregion


        /// <summary>
        /// Entry point for one session file; each of the four stages is tried in turn and the first
        /// failure stops the remaining stages.
        /// </summary>
        public void Run(string sessionFile)
        {
            // A new context per call, so error items, lists and check results from an earlier Run
            // are not carried over.
            this._createCtx = new AnkenCreatorCtx();
            CreateCtx.SessionFileName = sessionFile;
            // Called outside the try, so a missing session file or Request element escapes Run and
            // no Result element is saved, which the session format treats as abnormal termination.
            this.LoadSessionFile();
            try
            {
                // Index.rdfを含む送信用のフォルダを作成
                try
                {
                    this.CreateTargetShinseiData();
                }
                catch (Exception ex1)
                {
                    // Each stage wraps its exception with a stage name, so the error item added
                    // below records which stage failed.
                    throw new ShinseiCreatorException(ex1.Message, "申請書データ作成", ex1);
                }
                try
                {
                    this.SetPackageData();
                }
                catch (Exception ex2)
                {
                    throw new ShinseiCreatorException(ex2.Message, "パッケージ作成", ex2);
                }
                try
                {
                    this.DoPackageCheck();
                }
                catch (Exception ex3)
                {
                    throw new ShinseiCreatorException(ex3.Message, "手続ルールチェック", ex3);
                }
                try
                {
                    // Failures of the extra check are only logged; the check records its own
                    // findings as error items and never stops the save.
                    this.ExtraCheck();
                }catch(Exception ex4){
                    Log.Write(ex4);
                }
            }
            catch (ShinseiCreatorException se)
            {
                Log.Write(se);
                // The wrapped exception supplies its own error item, carrying the stage name given
                // when it was thrown.
                CreateCtx.ErrorItems.AddItem(se.GetErrorItem());
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                CreateCtx.ErrorItems.AddItem("一般例外", ex.Message);
            }

            // Always reached once loading succeeded, so the Result reflects whichever stages
            // completed and the errors collected.
            this.SaveSessionFile();
        }

        /// <summary>
        /// 追加チェック
        /// </summary>
        private void ExtraCheck()
        {
            try
            {
                // Only this one procedure ID gets the extra check; a null TetsudukiID throws here
                // and is caught and logged by the outer handler.
                if (CreateCtx.TetsudukiID.Equals("HM0500000100001"))
                {
                    var document = CreateCtx.ShinseiFolder.Shinseisho.Document;
                    // Every jurisdiction node under the application property is checked, so one
                    // error item is added per incomplete node and several nodes can yield repeated
                    // messages.
                    foreach (XmlNode node in document.DocumentElement.SelectNodes("申請書情報/申請物件/管轄登記所"))
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(node.GetXPathStringValue("管轄登記所名"))
                                || string.IsNullOrEmpty(node.GetXPathStringValue("管轄登記所コード"))
                                || string.IsNullOrEmpty(node.GetXPathStringValue("管轄情報識別")))
                            {
                                // The throw only jumps to the catch below; any exception from
                                // reading the node values also counts as missing data and is
                                // reported the same way.
                                throw new Exception();
                            }
                        }
                        catch
                        {
                            CreateCtx.ErrorItems.AddItem(TGN_ShinseiDataCheck, "申請物件の管轄登記所情報が不足しています");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Write(e);
            }
        }

        private void CreateTargetShinseiData()
        {
            // The folder is created, and any old Shinsei folder renamed, before the data file is
            // checked, so that folder exists even when this method throws.
            string shinseiFolder = this.CreateTargetShinseiFolderPath();

            // Items returned by GetYoshiki are copied into the new folder before conversion writes
            // the application data there.
            CreateCtx.GetYoshiki().CopySubmitItems(shinseiFolder);
            CreateCtx.CreatedShinseiFolderPath = shinseiFolder;

            if (string.IsNullOrEmpty(CreateCtx.DataFilePath))
            {
                throw new ArgumentNullException("データファイルが指定されていません");
            }

            // 日本司法書士会連合会から受け取ったデータファイル(item.Olb,fude_main.xml)をもとに
            // 申請書データ(Shinseisho.xml)などを作成する
            if (CreateCtx.IsHosei)
            {
                Legal.G2Bridge.G2ShinseishoDataConvert.G2ShinseishoDataConverterFactory.CreateHoseiConverter(
                    CreateCtx.ShinseiFolder,
                    CreateCtx.ShokaiShinseiFolder,
                    CreateCtx.DataFileFullPath).Run();
            }
            else
            {
                Legal.G2Bridge.G2ShinseishoDataConvert.G2ShinseishoDataConverterFactory.CreateShinseiConverter(
                    CreateCtx.ShinseiFolder,
                    CreateCtx.DataFileFullPath).Run();
            }
            // The exfont check runs after conversion and is given this object as resolver, so
            // missing exfonts are located through CopyExfontFile and GetExfontResolveFiles.
            CreateCtx.ShinseiFolder.ValidateExfonts(this);
        }

        /// <summary>
        /// ツールの入力情報から、Index.rdfなどのパッケージファイル情報を生成する
        /// </summary>
        /// <remarks>
        /// おおまかな処理は以下。
        /// ・正しいファイルパスなどを生成したのち、送信フォルダを作成する。
        /// ・添付文書、官庁書面などの関連文書を追加する。
        /// </remarks>
        private void SetPackageData()
        {
            // Index.rdfなどの作成イベントでShinseiFolderを利用するので、これは必須
            SdsShinseiFolder sdsShinseiFolder = CreateCtx.ShinseiFolder;
            if (sdsShinseiFolder == null)
            {
                throw new Exception("ShinseiFolderが利用できない状態で呼び出された");
            }

            // Payment info is taken from the converted application data using the payer read from
            // IndexInfo.
            sdsShinseiFolder.SetNofuJohoFromShinseisho(CreateCtx.Nofusya);

            // 添付文書を場所を計算した上で、送信用フォルダオブジェクトに登録する
            foreach (string con in CreateCtx.GetAnnexList())
            {
                // Paths from the session are relative entries and are resolved to full paths
                // before being registered in the folder object.
                string fullPath = CreateCtx.GetFullPath(con);
                sdsShinseiFolder.AddAnnexFile(fullPath);
            }

            // 関連文書を場所を計算した上で、送信用フォルダオブジェクトに登録する
            foreach (string con in CreateCtx.GetOffDocList())
            {
                string fullPath = CreateCtx.GetFullPath(con);
                sdsShinseiFolder.AddOffDoc(fullPath);
            }

            // 補正用のデータをセットするローチ
            // ShinseiFolderには、補正対象の申請Indexが書き込まれていたので、
            // これを置き換える
            if (CreateCtx.IsHosei)
            {
                // Keeps the chain pointing at the first application: if the folder being corrected
                // was itself a correction it already has an initial number, which is reused;
                // otherwise its own application number becomes the initial one. Example:
                // application A, correction 1 stores A, and correcting correction 1 again stores
                // A.
                if (!string.IsNullOrEmpty(CreateCtx.ShokaiShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango))
                {
                    sdsShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango
                        = CreateCtx.ShokaiShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango;
                }
                else
                {
                    sdsShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango
                        = CreateCtx.ShokaiShinseiFolder.IndexRdf.KanriJoho.ShinseiBango;
                }
                // Both sources were empty, so the correction cannot reference an initial
                // application and the stage fails.
                if (string.IsNullOrEmpty(sdsShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango))
                {
                    throw new Exception("補正申請の初回申請番号が設定できませんでした");
                }
                // Index.rdf is saved only after the initial number is set, so the stored package
                // carries it.
                sdsShinseiFolder.IndexRdf.Save();

                // Kept in the context so SaveSessionFile can return it under IndexInfo.
                CreateCtx.ShokaiShinseiBangou = sdsShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango;

                // 補正対象の申請(心身喪失者医療観察申立登記についての申請)の場合は、
                // 納付情報が飾りになっており、最新の納付情報が反映されない。
                // なので、今回の申請の納付情報を利用して部分更新の操作を行うこと。
                if(sdsShinseiFolder.TetsuzukiID.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
                {
                    sdsShinseiFolder.SetNofuJohoFromShinseisho(CreateCtx.Nofusya);
                }

                // 添付文書が追加されたときは、補正パッケージにファイルを追加する必要がある(2013/08/09)
                if (CreateCtx.HoseiAddAnexFileFlag)
                {
                    foreach (SdsSubmitItemInfo subitem in CreateCtx.ShokaiSubmitItems)
                    {
                        switch (subitem.Shubetsu)
                        {
                            case SdsSubmitItemShubetsu.AttachmentAnnex:
                                if (!sdsShinseiFolder.IndexRdf.ExistsAttachmentResource(subitem.RelPath))
                                {
                                    sdsShinseiFolder.AddAnnexFile(subitem.FullPath);
                                }
                                break;
                            case SdsSubmitItemShubetsu.AttachmentOffdoc:
                                if (!sdsShinseiFolder.IndexRdf.ExistsAttachmentResource(subitem.RelPath))
                                {
                                    sdsShinseiFolder.AddOffDoc(subitem.FullPath);
                                }
                                break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 申請データチェック
        /// </summary>
        private void DoShinseiDataCheck()
        {
            // Checks the converted application XML and turns the checker's result into error items
            // under the data-check target name.
            Legal.G2Bridge.LFenrobexShinseishoCheck.LFenrobexShinseishoChecker checker
                = new Legal.G2Bridge.LFenrobexShinseishoCheck.LFenrobexShinseishoChecker();

            checker.ShinseishoXmlPath = CreateCtx.ShinseiFolder.GetShinseishoXmlFullPath();
            checker.Run();
            // 戻り値がNULLの場合をとりあえず、エラーとして扱う。
            if (checker.ValidationResult == null)
            {
                // A missing result is treated as a failure rather than a pass.
                CreateCtx.ErrorItems.AddItem(TGN_ShinseiDataCheck, "検証結果が得られませんでした");
                return;
            }
            if (checker.ValidationResult.IsSuccess) { return; }

            // A script error reports a fixed message; otherwise the text from the checker's error
            // area becomes the message.
            if (checker.ValidationResult.ScriptErrorOccurred)
            {
                CreateCtx.ErrorItems.AddItem(TGN_ShinseiDataCheck, "検証処理中にエラーが発生したため検証処理ができませんでした");
            }
            else
            {
                CreateCtx.ErrorItems.AddItem(TGN_ShinseiDataCheck, checker.ValidationResult.BrowserErrorAreaText);
            }
        }

        /// <summary>
        /// パッケージルールチェック
        /// </summary>
        private void DoPackageCheck()
        {
            // Checks the folder in creation state against the production endpoint setting.
            SdsPackageRuleChecker checker
                = new SdsPackageRuleChecker(CreateCtx.ShinseiFolder,
                SdsPackageRuleCheckCtxStateType.Sakusei, WsTokinetEndPoint.FenrobexHonbanSite);
            IPkgCheckCtx ctx = checker.DoCheck();
            // Stored even when the check passes, because SaveSessionFile lists the checked submit
            // items from it.
            CreateCtx.CheckCtx = ctx;
            // Item errors are copied only when the overall result is Fail; other results add
            // nothing.
            if (ctx.TotalResult == PkgCheckItemResultStatus.Fail)
            {
                foreach (IPkgCheckItemResult itemResult in ctx.GetErrorItemResults())
                {
                    CreateCtx.ErrorItems.AddItem(itemResult.JpName, itemResult.Message);
                }
            }
        }

        /// <summary>
        /// 送信フォルダの作成
        /// </summary>
        /// <returns>送信フォルダの絶対パス</returns>
        /// <seealso cref="AnkenCreator.CreateHoseiTargetIndexRdf"/>
        /// <seealso cref="AnkenCreator.CreateTargetIndexRdf"/>
        private string CreateTargetShinseiFolderPath()
        {
            string sessionWorkDir = CreateCtx.GetSessionWorkDirectory();
            // The session work directory must already exist; it is never created here.
            if (!Directory.Exists(sessionWorkDir))
            {
                throw new DirectoryNotFoundException(sessionWorkDir);
            }

            string shinseiFolder = Path.Combine(sessionWorkDir, "Shinsei");
            // An existing Shinsei folder is moved aside rather than deleted by appending "__"
            // until the name is unused, e.g. Shinsei becomes Shinsei__, or Shinsei____ when
            // Shinsei__ is taken too.
            if (Directory.Exists(shinseiFolder))
            {
                try
                {
                    string destDir = shinseiFolder;
                    while (Directory.Exists(destDir))
                    {
                        destDir += "__";
                    }
                    Directory.Move(shinseiFolder, destDir);
                }
                catch (Exception ex)
                {
                    string msg = "既に{0}フォルダが存在し、これをリネーム処理ができないので処理を中断しました";
                    msg = string.Format(msg, shinseiFolder);
                    // Any rename failure stops the stage with a message naming the folder.
                    throw new Exception(msg, ex);
                }
            }
            // A new, empty Shinsei folder is created after the old one is moved.
            Directory.CreateDirectory(shinseiFolder);

            return shinseiFolder;
        }



        private void LoadSessionFile()
        {
            LoadSessionFile(CreateCtx.SessionFileName);
        }

        private void LoadSessionFile(string fileName)
        {
            // Only existence is checked against the argument; the XML is loaded by
            // LoadRequestSession from the context's session file name.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName);
            }
            XElement session = this.LoadRequestSession();
            XElement request = session.Element("Request");
            if (request == null)
            {
                throw new Exception("セッション情報にRequestエレメントが見つかりませんでした");
            }

            // Request[Validate]
            CreateCtx.DoValidationCheck = true;
            // Validation defaults to on; a missing attribute makes Value throw, which is
            // swallowed, and only "false" in any letter case turns it off.
            try
            {
                if ("false".Equals(request.Attribute("Validate").Value, StringComparison.OrdinalIgnoreCase))
                {
                    CreateCtx.DoValidationCheck = false;
                }
            }
            catch { }

            // Request[FenrobexValidate]
            CreateCtx.DoFenrobexScriptCheck = true;
            // Same default and rule as Validate, for the script check flag.
            try
            {
                if ("false".Equals(request.Attribute("FenrobexValidate").Value, StringComparison.OrdinalIgnoreCase))
                {
                    CreateCtx.DoFenrobexScriptCheck = false;
                }
            }
            catch { }

            // Request/DataFile
            CreateCtx.DataFilePath = request.GetStringValue("DataFile");

            // Request/TenpuFiles
            XElement tenpuFiles = request.Element("TenpuFiles");
            if (tenpuFiles != null)
            {
                // Empty entries are skipped, an entry without DocumentType throws and is logged,
                // and unknown types are ignored, so one bad entry does not stop the others.
                foreach (XElement elem in tenpuFiles.Elements("TenpuFile"))
                {
                    try
                    {
                        string value = elem.Value;
                        if (string.IsNullOrEmpty(value))
                        {
                            continue;
                        }
                        // 対象ファイルの解釈
                        string documentType = elem.Attribute("DocumentType").Value;
                        if ("annex".Equals(documentType, StringComparison.OrdinalIgnoreCase))
                        {
                            CreateCtx.AddAnnexList(value);
                        }
                        else if ("offdoc".Equals(documentType, StringComparison.OrdinalIgnoreCase))
                        {
                            CreateCtx.AddOffDocList(value);
                        }
                        else if ("exfontset".Equals(documentType, StringComparison.OrdinalIgnoreCase))
                        {
                            CreateCtx.AddExFontSet(value);
                        }
                        else if ("exfont".Equals(documentType, StringComparison.OrdinalIgnoreCase))
                        {
                            CreateCtx.AddExFontList(value);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                    }
                }
            }

            // Request/IndexInfo
            XElement indexInfo = request.Element("IndexInfo");
            // Without IndexInfo the procedure ID and payer stay unset, which later makes
            // ExtraCheck throw and log.
            if (indexInfo != null)
            {
                CreateCtx.TetsudukiID = indexInfo.GetStringValue("TetsudukiID");
                CreateCtx.Nofusya = indexInfo.GetStringValue("Nofusya");
            }

            // Request/Hosei
            XElement hoseiInfo = request.Element("Hosei");
            if (hoseiInfo != null)
            {
                // Correction info is read only when a Hosei element exists; the add-annex flag
                // defaults to false.
                CreateCtx.HoseiAttainmentPkgFolder = hoseiInfo.GetStringValue("AttainmentPkgFolder");
                CreateCtx.HoseiAddAnexFileFlag = hoseiInfo.GetBoolValue("HoseiAddAnexFileFlag", false);
            }
        }

        /// <summary>
        /// セッション情報ファイルの情報を読み出す
        /// </summary>
        private XElement LoadRequestSession()
        {
            // Reads the session file fresh from disk each call, so the loaded document has no link
            // to earlier loads.
            XElement session = XElement.Load(CreateCtx.SessionFileName);
            XElement result = session.Element("Result");
            // The first Result element is removed so a rerun or the save path does not keep an old
            // result next to the new one.
            if (result != null)
            {
                // 複数回呼ばれた時は既存の Result を削除する
                result.Remove();
            }
            return session;
        }

        /// <summary>
        /// ツールが受け取るセッション情報ファイルに返値を書き込む
        /// </summary>
        /// <remarks>
        /// 最後に Result エレメントを書き込む処理を行う。
        /// Result エレメントが書き込まれないときは、このツールが異常終了したことを表す。
        /// </remarks>
        private void SaveSessionFile()
        {
            // Builds the returned Result; Status comes from the context and controls whether
            // Errors is written.
            XElement result = new XElement("Result");

            // <Result Status="????">
            result.Add(new XAttribute("Status", CreateCtx.Status)); // true, false

            try
            {
                // 事前チェックを行った場合は、事前チェックに必要な情報を追加する
                if (CreateCtx.DoValidationCheck)
                {
                    // CheckCtx is null when an earlier stage failed before the rule check, so no
                    // FileInfos element is written then.
                    if (CreateCtx.CheckCtx != null)
                    {
                        //<FileInfos>
                        XElement fileInfos = new XElement("FileInfos");
                        result.Add(fileInfos);
                        fileInfos.Add(new XAttribute("MaxSize", CreateCtx.ShinseiFolder.PackageRule.SizeCheck.MaxSize.ToString()));
                        foreach (SdsSubmitItemInfo item in CreateCtx.CheckCtx.SubmitItems)
                        {
                            XElement fileInfo = new XElement("FileInfo");
                            // Item types not listed in the switch are reported as "resource".
                            string docType = "resource";
                            switch (item.Shubetsu)
                            {
                                case SdsSubmitItemShubetsu.Shinseisho:
                                    docType = "main"; break;
                                case SdsSubmitItemShubetsu.AttachmentAnnex:
                                    docType = "annex"; break;
                                case SdsSubmitItemShubetsu.AttachmentExfont:
                                    docType = "exfont"; break;
                                case SdsSubmitItemShubetsu.AttachmentOffdoc:
                                    docType = "offdoc"; break;
                            }
                            fileInfo.Add(new XAttribute("Size", item.Size.ToString()));
                            fileInfo.Add(new XAttribute("DocumentType", docType));
                            fileInfo.Add(new XAttribute("About", item.RelPath));
                            fileInfos.Add(fileInfo);
                        }
                    }

                    // <IndexInfo>
                    result.Add(new XElement("IndexInfo",
                        new XElement("TetsudukiID", CreateCtx.TetsudukiID),
                        new XElement("Nofusya", CreateCtx.Nofusya),
                        new XElement("NofuGaku", CreateCtx.NofuGaku),
                        new XElement("ShokaiShinseiBangou", CreateCtx.ShokaiShinseiBangou)
                        ));
                }

            }
            catch (Exception e)
            {
                // A failure while building these parts is only logged; the Result is still saved
                // with what was added before it.
                Log.Write(e);
            }

            // <Errors>
            if (!CreateCtx.Status)
            {
                //<Errors>
                XElement errors = new XElement("Errors");
                // Each error item becomes an Error element named by its target name with the
                // message as text.
                foreach (ErrorItem errItem in CreateCtx.ErrorItems.GetItems())
                {
                    XElement error = new XElement("Error");
                    error.SetAttributeValue("Name", errItem.TargetName);
                    error.Value = errItem.Message;
                    errors.Add(error);
                }
                result.Add(errors);
            }

            // セッション情報ファイルに結果を追加して保存する
            XElement session = LoadRequestSession();
            session.Add(result);
            session.Save(CreateCtx.SessionFileName);
        }
        /// <summary>
        /// 拡張フォントファイルをDBから指定ディレクトにコピーする
        /// </summary>
        public void CopyExfontFile(string bmpFileName, string copyTargetDir)
        {
            // Exfont DB sets are tried first; the first DB whose copy does not throw ends the
            // search.
            foreach (string extDBFileName in CreateCtx.GetExFontSet())
            {
                Tokinet.DataModel.CharBMPDBInstance instance = 
                    new Legal.G2Bridge.Tokinet.DataModel.CharBMPDBInstance();
                instance.DBFileName = CreateCtx.GetFullPath(extDBFileName);
                try
                {
                    instance.CopyExfontFile(bmpFileName, copyTargetDir);
                }
                catch
                {
                    continue; // 拡張フォントのDBから探し見つからない場合は直接拡張フォントのファイルから探す
                }
                return;
            }
            // Next, single exfont files are matched by exact, case-sensitive file name; a failing
            // copy here is not caught, and File.Copy without overwrite throws if the target file
            // exists.
            foreach (string extFile in CreateCtx.GetExFontList())
            {
                if (File.Exists(extFile))
                {
                    if(bmpFileName == Path.GetFileName(extFile))
                    {
                        string copyTargetPath = Path.Combine(copyTargetDir, Path.GetFileName(extFile));
                        File.Copy(extFile, copyTargetPath);
                        return;
                    }
                }
            }
            // For corrections, exfont items of the initial submission are matched by relative path
            // ignoring case; any error in this step is swallowed and the search falls through.
            if (CreateCtx.IsHosei)
            {
                try
                {
                    foreach(var subItem in CreateCtx.ShokaiSubmitItems.GetAllFileInfo())
                    {
                        if (subItem.Shubetsu == SdsSubmitItemShubetsu.AttachmentExfont && subItem.RelPath.Equals(bmpFileName, StringComparison.OrdinalIgnoreCase))
                        {
                            string copyTargetPath = Path.Combine(copyTargetDir, bmpFileName);
                            File.Copy(subItem.FullPath, copyTargetPath);
                            return;
                        }
                    }
                }
                catch
                {

                }
            }

            // Reached only when no source produced the file, so the caller gets an exception
            // naming it.
            throw new Exception(bmpFileName + "は存在しないので設定できません");
        }

        /// <summary>
        /// 拡張フォント仕様ファイルを取得
        /// </summary>
        public string[] GetExfontResolveFiles()
        {
            // Candidates are annex entries as written in the session, not resolved to full paths,
            // with extension exactly ".xml" and containing "shintaku"; both tests are
            // case-sensitive, so "a/shintaku1.xml" qualifies but "Shintaku.XML" does not.
            List<string> result = new List<string>();
            foreach (string annex in CreateCtx.GetAnnexList())
            {
                if (Path.GetExtension(annex) == ".xml" && annex.Contains("shintaku")) // 拡張子が.xml、ファイル名にshintakuというキーワードが入っていることを条件に候補とする
                {
                    result.Add(annex);
                }
            }
            return result.ToArray();
        }
    }
}
