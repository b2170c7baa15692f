/*
 * Reads a session XML file describing one request, builds an application folder from it, and
 * writes a Result element back into the same file. The request can name a data file, attached
 * files, index info and correction options. Run creates a fresh context that every method shares
 * through CreateCtx. It then calls, in order, LoadSessionFile, CreateTargetShinseiData and, when
 * validation is requested, SetPackageData, DoShinseiDataCheck, DoPackageCheck and ExtraCheck, and
 * finally SaveSessionFile. Stage failures are collected as error items rather than escaping. The
 * class also serves as the external-font resolver handed to ValidateExfonts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using JalsaLia.Util.Xml;
using Legal.G2Bridge.G2ShinseishoDataConvert;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.G2Bridge.LFenrobexShinseishoCheck;

namespace Legal.G2Bridge.LTokinetShinseiCreator
{
    /// <summary>
    /// Implements ISdsExfontFileResolver so that CreateTargetShinseiData can pass itself to
    /// ValidateExfonts; CopyExfontFile and GetExfontResolveFiles answer that call.
    /// </summary>
    public class G2ShinseiAnkenCreator : ISdsExfontFileResolver
    {
        #region スクリプトに渡すessionファイルのタグ名

        /// <summary>
        /// Request holds the DataFile, TenpuFiles/TenpuFile and IndexInfo children that
        /// LoadSessionFile reads; the Result-side names below are used only by SaveSessionFile.
        /// </summary>
        const string TGN_Request = "Request";
        const string TGN_DataFile = "DataFile";
        const string TGN_TenpuFiles = "TenpuFiles";
        const string TGN_TenpuFile = "TenpuFile";

        const string TGN_IndexInfo = "IndexInfo";
        const string TGN_TetsudukiID = "TetsudukiID";
        const string TGN_Nofusya = "Nofusya";
        const string TGN_NofuGaku = "NofuGaku";
        const string TGN_ShokaiShinseiBangou = "ShokaiShinseiBangou";

        const string TGN_Result = "Result";
        const string AN_Status = "Status";

        const string TGN_FileInfos = "FileInfos";
        const string AN_MaxSize = "MaxSize";

        const string AN_Size = "Size";
        const string AN_DocumentType = "DocumentType";
        const string AN_About = "About";

        const string TGN_Errors = "Errors";
        const string TGN_Error = "Error";
        const string AN_Name = "Name";

        /// <summary>
        /// Serves both as the stage label wrapped around DoShinseiDataCheck and as the error target
        /// name for script-check and ExtraCheck error items.
        /// </summary>
        const string TGN_ShinseiDataCheck = "申請データチェック";
        #endregion

        /// <summary>
        /// Each call replaces the context, so nothing carries over between sessions.
        /// LoadSessionFile runs outside the try, so a missing file or Request element propagates
        /// out of Run and no Result is written. Each later stage wraps its exception in
        /// ShinseiCreatorException with a stage label, so the first failure skips the remaining
        /// stages and becomes a single error item.
        /// </summary>
        public void Run(string sessionFile)
        {
            _createCtx = new AnkenCreatorCtx();
            CreateCtx.SessionFileName = sessionFile;

            LoadSessionFile();
            try
            {
                try
                {
                    CreateTargetShinseiData();
                }
                catch (Exception ex)
                {
                    throw new ShinseiCreatorException(ex.Message,
                            "申請書データ作成",
                            ex);
                }

                // With Validate set to false, only the folder and the converted document are
                // produced: no attachments are added and no checks run.
                if (CreateCtx.DoValidationCheck)
                {
                    try
                    {
                        SetPackageData();
                    }
                    catch (Exception ex)
                    {
                        throw new ShinseiCreatorException(ex.Message,
                                "パッケージ作成",
                                ex);
                    }
                    //申請データチェック実行はコマンドラインで不正値を受け取っても実行しない
                    //（本当はWebシステムから検証起動させた時だけ）
                    try
                    {
                        if (CreateCtx.DoFenrobexScriptCheck)
                        {
                            DoShinseiDataCheck();
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new ShinseiCreatorException(ex.Message,
                            TGN_ShinseiDataCheck ,
                                ex);
                    }
                    try
                    {
                        DoPackageCheck();
                    }
                    catch (Exception ex)
                    {
                        throw new ShinseiCreatorException(ex.Message,
                            "手続ルールチェック",
                                ex);
                    }
                    try
                    {
                        // ExtraCheck exceptions are only logged, so they never add an error item
                        // here.
                        ExtraCheck();
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                    }
                }
            }
            catch (ShinseiCreatorException ex)
            {
                Log.Write(ex);
                CreateCtx.ErrorItems.AddItem(ex.GetErrorItem());
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                CreateCtx.ErrorItems.AddItem("一般例外", ex.Message);
            }
            // Called whether or not a stage failed, so once loading has succeeded the session file
            // gets a Result.
            SaveSessionFile();
        }


        /// <summary>
        /// Runs only for the one procedure ID compared below. Each 管轄登記所 node under 申請書情報/申請物件 that
        /// lacks a name, code or identification value adds its own error item, so three incomplete
        /// nodes give three identical errors. If TetsudukiID was never set, Equals throws and the
        /// outer catch only logs it.
        /// </summary>
        private void ExtraCheck()
        {
            try
            {
                if (CreateCtx.TetsudukiID.Equals("HM0500000100001"))
                {
                    var shinseishoXml = CreateCtx.ShinseiFolder.Shinseisho.Document;
                    foreach (var kanyku in shinseishoXml.DocumentElement.SelectNodes("申請書情報/申請物件/管轄登記所"))
                    {
                        try
                        {
                            var kanyukuName = ((XmlNode)kanyku).GetXPathStringValue("管轄登記所名");
                            var kanyukuCode = ((XmlNode)kanyku).GetXPathStringValue("管轄登記所コード");
                            var kanyukuShikibetsu = ((XmlNode)kanyku).GetXPathStringValue("管轄情報識別");
                            if (string.IsNullOrEmpty(kanyukuName) || string.IsNullOrEmpty(kanyukuCode) || string.IsNullOrEmpty(kanyukuShikibetsu))
                            {
                                // The bare throw just routes to the catch below, which also
                                // handles any exception from the three lookups and then moves on
                                // to the next node.
                                throw new Exception();
                            }
                        }
                        catch
                        {
                            CreateCtx.ErrorItems.AddItem(TGN_ShinseiDataCheck, "申請物件の管轄登記所情報が不足しています");
                            continue;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }

        }
        /// <summary>
        /// Creates a fresh Shinsei folder, copies the form's submit items into it and records its
        /// path before DataFilePath is checked, so the folder exists even when no data file was
        /// given. Correction requests use a converter that also reads the initial application
        /// folder.
        /// </summary>
        private void CreateTargetShinseiData()
        {

            var shinseiFolderPath = CreateTargetShinseiFolderPath();
            //申請書添付書面であるsubmit_item.xmlとsubmit_*をコピー
            CreateCtx.GetYoshiki().CopySubmitItems(shinseiFolderPath);
            CreateCtx.CreatedShinseiFolderPath = shinseiFolderPath;

            if (string.IsNullOrEmpty(CreateCtx.DataFilePath))
            {
                throw new ArgumentNullException("データファイルが指定されていません");
            }

            IG2ShinseishoDataConverter c;
            if (CreateCtx.IsHosei)
            {
                c = G2ShinseishoDataConverterFactory.CreateHoseiConverter(
                    CreateCtx.ShinseiFolder,
                    CreateCtx.ShokaiShinseiFolder,
                    CreateCtx.DataFileFullPath);
            }
            else
            {
                c = G2ShinseishoDataConverterFactory.CreateShinseiConverter(
                    CreateCtx.ShinseiFolder,
                    CreateCtx.DataFileFullPath);
            }
            c.Run();


            // Passes this class as the resolver, so external fonts are looked up through
            // CopyExfontFile and GetExfontResolveFiles.
            CreateCtx.ShinseiFolder.ValidateExfonts(this);

        }

        /// <summary>
        /// Sets payment info from the Nofusya value, then registers each annex and offdoc listed in
        /// the session, resolved to full paths by the context. Correction requests also need the
        /// initial application number copied in and, optionally, the initial application's unlisted
        /// attachments.
        /// </summary>
        private void SetPackageData()
        {
            SdsShinseiFolder fd = CreateCtx.ShinseiFolder ;
            if( fd == null)
            {
                 throw new Exception("ShinseiFolderが利用できない状態で呼び出された");
            }
            ///****************************
            /// 本処理
            fd.SetNofuJohoFromShinseisho(CreateCtx.Nofusya);


            foreach (var annex in CreateCtx.GetAnnexList())
            {
                var fullPath = CreateCtx.GetFullPath(annex);
                fd.AddAnnexFile(fullPath);
            }

            foreach (var offDoc in CreateCtx.GetOffDocList())
            {
                var fullPath = CreateCtx.GetFullPath(offDoc);
                fd.AddOffDoc(fullPath);
            }


            // Prefers the initial application's own first-application number and falls back to its
            // application number; if both are empty, the check below throws.
            if (CreateCtx.IsHosei)
            {
                if (!String.IsNullOrEmpty(CreateCtx.ShokaiShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango))
                {
                    CreateCtx.ShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango = CreateCtx.ShokaiShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango;
                }
                else
                {
                    CreateCtx.ShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango = CreateCtx.ShokaiShinseiFolder.IndexRdf.KanriJoho.ShinseiBango;
                }
                if (String.IsNullOrEmpty(CreateCtx.ShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango))
                {
                    throw new Exception("補正申請の初回申請番号が設定できませんでした");
                }
                // Saves the index before the context copy, so the stored number matches the
                // ShokaiShinseiBangou that SaveSessionFile writes into IndexInfo.
                CreateCtx.ShinseiFolder.IndexRdf.Save();
                CreateCtx.ShokaiShinseiBangou = CreateCtx.ShinseiFolder.IndexRdf.KanriJoho.ShokaiShinseiBango;
                // For procedure IDs starting with HM07 (any case), payment info is set a second
                // time, after the index update.
                if (CreateCtx.ShinseiFolder.TetsuzukiID.StartsWith("HM07", StringComparison.OrdinalIgnoreCase))
                {
                    fd.SetNofuJohoFromShinseisho(CreateCtx.Nofusya);
                }

                // Initial submit items of annex or offdoc kind are added only when their relative
                // path is not yet a resource in the index, which avoids duplicating files already
                // added above; the switch ignores every other kind.
                if (CreateCtx.HoseiAddAnexFileFlag)
                {
                    //ファイル名の指定がない添付書面および附属書類ファイルをRDFに追加する
                    foreach (var tip in CreateCtx.ShokaiSubmitItems)
                    {
                        switch (tip.Shubetsu)
                        {
                            case SdsSubmitItemShubetsu.AttachmentAnnex:
                                if (!fd.IndexRdf.ExistsAttachmentResource(tip.RelPath))
                                {
                                    fd.AddAnnexFile(tip.FullPath);
                                }
                                break;
                            case SdsSubmitItemShubetsu.AttachmentOffdoc:
                                if (!fd.IndexRdf.ExistsAttachmentResource(tip.RelPath))
                                {
                                    fd.AddOffDoc(tip.FullPath);
                                }
                                break;
                        }
                    }
                }
            }
            ///
            /// 本処理
            /// *********************
        }


        /// <summary>
        /// Runs the script validator on the converted document's XML path and turns the outcome
        /// into at most one error item: a null result, a script error, or the browser error-area
        /// text for an ordinary validation failure. Success adds nothing.
        /// </summary>
        private void DoShinseiDataCheck()
        {
            var check = new LFenrobexShinseishoChecker();
            check.ShinseishoXmlPath = CreateCtx.ShinseiFolder.GetShinseishoXmlFullPath();
            check.Run();
            if( check.ValidationResult == null)
            {
                CreateCtx.ErrorItems.AddItem(TGN_ShinseiDataCheck, "検証結果が得られませんでした");
                return;
            }
            if (check.ValidationResult.IsSuccess)
            {
                return;
            }
            if (check.ValidationResult.ScriptErrorOccurred)
            {
                CreateCtx.ErrorItems.AddItem(TGN_ShinseiDataCheck, "検証処理中にエラーが発生したため検証処理ができませんでした");
                return;
            }

            CreateCtx.ErrorItems.AddItem(TGN_ShinseiDataCheck, check.ValidationResult.BrowserErrorAreaText);
        }

        /// <summary>
        /// The check context is stored even when the check passes, because SaveSessionFile reads
        /// its SubmitItems to report file sizes. Only an overall Fail adds error items, one per
        /// failing item, with that item's JpName as target.
        /// </summary>
        private void DoPackageCheck()
        {
            var rc = new SdsPackageRuleChecker(CreateCtx.ShinseiFolder,
                0, WsTokinetEndPoint.FenrobexHonbanSite);
            IPkgCheckCtx checkCtx = rc.DoCheck();
            CreateCtx.CheckCtx = checkCtx;

            if (checkCtx.TotalResult == PkgCheckItemResultStatus.Fail)
            {
                foreach (var errItem in checkCtx.GetErrorItemResults())
                {
                    CreateCtx.ErrorItems.AddItem(errItem.JpName, errItem.Message);
                }
            }
        }

        /// <summary>
        /// Requires the session work directory to exist. An existing Shinsei folder is moved to the
        /// first free name made by appending "__" repeatedly: Shinsei becomes Shinsei__, or
        /// Shinsei____ if that is taken. The earlier output is kept and the new folder starts
        /// empty.
        /// </summary>
        private string CreateTargetShinseiFolderPath()
        {
            string sessionFolder = CreateCtx.GetSessionWorkDirectory();
            if (Directory.Exists(sessionFolder) == false)
            {
                throw new DirectoryNotFoundException(sessionFolder);
            }

            // セッション作業ディレクトリに、"Shinsei"フォルダを作成する
            var shinseiFolder = Path.Combine(sessionFolder, "Shinsei");
            if (Directory.Exists(shinseiFolder))
            {
                try
                {
                    string renamedShinseiFolder = shinseiFolder;
                    while (Directory.Exists(renamedShinseiFolder))
                    {
                        renamedShinseiFolder = renamedShinseiFolder + "__";
                    }
                    Directory.Move(shinseiFolder, renamedShinseiFolder);
                }
                catch (Exception ex)
                {
                    string msg = string.Format(
                        "既に{0}フォルダが存在し、これをリネーム処理ができないので処理を中断しました",
                                shinseiFolder);
                    throw new Exception(msg, ex);
                }
            }

            Directory.CreateDirectory(shinseiFolder);
            return shinseiFolder;
        }

        #region Session 処理

        private void LoadSessionFile()
        {
            LoadSessionFile(CreateCtx.SessionFileName);
        }
        /// <summary>
        /// Reads the request from CreateCtx.SessionFileName through LoadRequestSession; the
        /// existence check uses the argument, which Run supplies from that same property.
        /// </summary>
        private void LoadSessionFile(string fileName)
        {
            if (File.Exists(fileName) == false)
            {
                throw new FileNotFoundException(fileName);
            }

            XElement xsession = LoadRequestSession();

            var xrequest = xsession.Element(TGN_Request);
            if (xrequest == null)
            {
                throw new Exception("セッション情報にRequestエレメントが見つかりませんでした");
            }
            // Validate and FenrobexValidate default to true, and only the value "false" (any case)
            // turns them off. A missing attribute throws on .Value, the empty catch swallows it,
            // and the default stays.
            CreateCtx.DoValidationCheck = true;
            try
            {
                if ("false".Equals(xrequest.Attribute("Validate").Value, StringComparison.OrdinalIgnoreCase))
                {
                    CreateCtx.DoValidationCheck = false;
                }
            }
            catch
            {
            }
            CreateCtx.DoFenrobexScriptCheck = true;
            try
            {
                if ("false".Equals(xrequest.Attribute("FenrobexValidate").Value, StringComparison.OrdinalIgnoreCase))
                {
                    CreateCtx.DoFenrobexScriptCheck = false;
                }
            }
            catch
            {
            }
            // May leave DataFilePath null or empty; CreateTargetShinseiData rejects that later.
            CreateCtx.DataFilePath = xrequest.GetStringValue(TGN_DataFile);
            var xtenpufiles = xrequest.Element(TGN_TenpuFiles);
            if (xtenpufiles != null)
            {
                // Each TenpuFile is sorted by its DocumentType attribute. Empty values and unknown
                // types are skipped, and a missing attribute is logged and skipped, so one bad
                // entry does not stop the rest.
                foreach (var xfile in xtenpufiles.Elements(TGN_TenpuFile))
                {
                    try
                    {
                        var fileN = xfile.Value;
                        if (String.IsNullOrEmpty(fileN))
                        {
                            continue;
                        }
                        var documentType = xfile.Attribute("DocumentType").Value;
                        if ("annex".Equals(documentType, StringComparison.OrdinalIgnoreCase))
                        {
                            CreateCtx.AddAnnexList(fileN);
                        }
                        else if ("offdoc".Equals(documentType, StringComparison.OrdinalIgnoreCase))
                        {
                            CreateCtx.AddOffDocList(fileN);
                        }
                        else if ("exfontset".Equals(documentType, StringComparison.OrdinalIgnoreCase))
                        {
                            CreateCtx.AddExFontSet(fileN);
                        }
                        else if ("exfont".Equals(documentType, StringComparison.OrdinalIgnoreCase))
                        {
                            CreateCtx.AddExFontList(fileN);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Write(ex);
                    }
                }
            }

            var xIndex = xrequest.Element(TGN_IndexInfo);
            if (xIndex != null)
            {
                CreateCtx.TetsudukiID = xIndex.GetStringValue(TGN_TetsudukiID);
                CreateCtx.Nofusya = xIndex.GetStringValue(TGN_Nofusya);
            }

            //暫定SDS対応
            xIndex = xrequest.Element("Hosei");
            // Read only when a Hosei element is present; HoseiAddAnexFileFlag defaults to false.
            if (xIndex != null)
            {
                CreateCtx.HoseiAttainmentPkgFolder = xIndex.GetStringValue("AttainmentPkgFolder");
                CreateCtx.HoseiAddAnexFileFlag = xIndex.GetBoolValue("HoseiAddAnexFileFlag", false);
            }

        }

        /// <summary>
        /// Removes the first Result child left by an earlier run, so a later save appends a new
        /// Result without keeping that one.
        /// </summary>
        private XElement LoadRequestSession()
        {
            var xroot = XElement.Load(CreateCtx.SessionFileName);
            var xresult = xroot.Element(TGN_Result);
            if (xresult != null)
            {
                xresult.Remove();
            }
            return xroot;
        }


        /// <summary>
        /// Builds a new Result from the context, then reloads the session file from disk instead of
        /// reusing the tree loaded at the start, appends the Result and overwrites the file.
        /// </summary>
        private void SaveSessionFile()
        {
            var xresult = new XElement(TGN_Result);
            xresult.Add(new XAttribute(AN_Status, CreateCtx.Status));
            try
            {
                // FileInfos appears only when the package check ran. IndexInfo is written whenever
                // validation was requested, and its values are taken from the context as they
                // stand. A failure while building this part is only logged, so Status and the
                // errors are still saved.
                if (CreateCtx.DoValidationCheck)
                {
                    if (CreateCtx.CheckCtx != null)
                    {
                        var xfileInfos = new XElement(TGN_FileInfos);
                        xresult.Add(xfileInfos);
                        xfileInfos.Add(new XAttribute(AN_MaxSize, CreateCtx.ShinseiFolder.PackageRule.SizeCheck.MaxSize.ToString()));
                        foreach (var fileInfo in CreateCtx.CheckCtx.SubmitItems)
                        {
                            var xfileinfo = new XElement("FileInfo");
                            var documentType = "resource";
                            // Submit items of any kind not listed here are reported as "resource".
                            switch (fileInfo.Shubetsu)
                            {
                                case SdsSubmitItemShubetsu.Shinseisho:
                                    documentType = "main";
                                    break;
                                case SdsSubmitItemShubetsu.AttachmentAnnex:
                                    documentType = "annex";
                                    break;
                                case SdsSubmitItemShubetsu.AttachmentExfont:
                                    documentType = "exfont";
                                    break;
                                case SdsSubmitItemShubetsu.AttachmentOffdoc:
                                    documentType = "offdoc";
                                    break;
                                default:
                                    break;
                            }

                            xfileinfo.Add(new XAttribute(AN_Size, fileInfo.Size.ToString()));
                            xfileinfo.Add(new XAttribute(AN_DocumentType, documentType));
                            xfileinfo.Add(new XAttribute(AN_About, fileInfo.RelPath));

                            xfileInfos.Add(xfileinfo);
                        }
                    }

                    XElement IndexInfo = new XElement(TGN_IndexInfo,
                            new XElement(TGN_TetsudukiID, CreateCtx.TetsudukiID),
                            new XElement(TGN_Nofusya, CreateCtx.Nofusya),
                            new XElement(TGN_NofuGaku, CreateCtx.NofuGaku),
                            new XElement(TGN_ShokaiShinseiBangou, CreateCtx.ShokaiShinseiBangou));
                    xresult.Add(IndexInfo);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
            // Errors are written only when Status is false, one Error element per item, with Name
            // set to the target and the text set to the message.
            if (!CreateCtx.Status)
            {
                var xerrors = new XElement(TGN_Errors);
                foreach (var item in CreateCtx.ErrorItems.GetItems())
                {
                    var xerror = new XElement(TGN_Error);
                    xerror.SetAttributeValue(AN_Name, item.TargetName);
                    xerror.Value = item.Message;
                    xerrors.Add(xerror);
                }
                xresult.Add(xerrors);
            }



            var xroot = LoadRequestSession();
            xroot.Add(xresult);
            xroot.Save(CreateCtx.SessionFileName);
        }
        #endregion

        #region ISdsExfontFileResolver メンバ
        /// <summary>
        /// Tries sources in order and returns on the first success. First each registered font-set
        /// database, where failures are swallowed and the next set is tried. Then the listed exfont
        /// files whose file name matches exactly, case-sensitively, checked at the path as given.
        /// Then, for corrections, the initial application's exfont items matched case-insensitively
        /// by relative path. If no source has the bitmap, it throws naming the file.
        /// </summary>
        public void CopyExfontFile(string bmpFileName, string copyTargetDir)
        {
            foreach (var set in CreateCtx.GetExFontSet())
            {
                var db = new Legal.G2Bridge.Tokinet.DataModel.CharBMPDBInstance();
                db.DBFileName = CreateCtx.GetFullPath(set);
                try
                {
                    db.CopyExfontFile(bmpFileName, copyTargetDir);
                    return;
                }
                catch
                {
                }
            }
            foreach (var list in CreateCtx.GetExFontList())
            {
                if (File.Exists(list) && bmpFileName == Path.GetFileName(list))
                {
                    string dstFile = Path.Combine(copyTargetDir, Path.GetFileName(list));
                    // File.Copy is called without overwrite, so an existing target file makes it
                    // throw, and this loop does not catch that.
                    File.Copy(list, dstFile);
                    return;
                }
            }


            if (CreateCtx.IsHosei)
            {
                try
                {

                    foreach (var tipFile in CreateCtx.ShokaiSubmitItems.GetAllFileInfo())
                    {
                        if (tipFile.Shubetsu == SdsSubmitItemShubetsu.AttachmentExfont &&
                            tipFile.RelPath.Equals(bmpFileName, StringComparison.OrdinalIgnoreCase))
                        {
                            var dstFile = Path.Combine(copyTargetDir, bmpFileName);
                            File.Copy(tipFile.FullPath, dstFile);
                            return;
                        }
                    }
                }
                catch
                {
                }

            }

            throw new Exception(bmpFileName + "は存在しないので設定できません");

        }


        /// <summary>
        /// Returns the annex entries, as listed in the session rather than as full paths, whose
        /// extension is exactly ".xml" (case-sensitive) and whose path contains "shintaku"; every
        /// other annex is left out.
        /// </summary>
        public string[] GetExfontResolveFiles()
        {
            var resolveFiles = new List<string>();
            foreach (var annex in CreateCtx.GetAnnexList())
            {
                if (Path.GetExtension(annex) == ".xml" && annex.Contains("shintaku"))
                {
                    resolveFiles.Add(annex);
                }
            }
            return resolveFiles.ToArray();
        }
        #endregion

        #region プロパティー

        /// <summary>
        /// Replaced by each Run, and every method reaches it through CreateCtx, so calling any of
        /// them before Run meets a null context.
        /// </summary>
        private AnkenCreatorCtx _createCtx;
        private AnkenCreatorCtx CreateCtx
        {
            get
            {
                return _createCtx;
            }
        }

        #endregion

        #region ログ記録

        /// <summary>
        /// One static log, shared by all instances, receives every logged exception, including
        /// those swallowed in ExtraCheck, LoadSessionFile and SaveSessionFile.
        /// </summary>
        private static JalsaLia.Util.Logging.ILog Log = JalsaLia.Util.Logging.Logger.GetLog(
            typeof(G2ShinseiAnkenCreator)
            );
        #endregion
    }

}
