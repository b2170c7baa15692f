/*
 * Writes property data from a request session back into the local bukken store. NavigateWriteIn
 * reads a session XML and works through each result. It finds the bukken ID from the stored
 * record, a database lookup, a user dialog, or a search that may create a new bukken. It then
 * copies the bukken XML and any linked ittou XML into a work directory, runs an external importer,
 * applies any BukkenWriteIn.xml the importer leaves, rezips the directory into the bukken's
 * TJSData.zip and saves the new state. Search and WriteIn send commands to the host through
 * DoCmdBag and read each answer from a ResultWriteIn.xml placed next to their input.
 * ExecWriteInByTjsService runs a shorter form of the same steps for an already prepared directory.
 */
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using JalsaLia.QUABEVIK.Bukken;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using JalsaLia.QUABEVIK.ToukiJoho.Navigate;
using JalsaLia.QUABEVIK.ToukiJoho.Util;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using JalsaLia.Util.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace JalsaLia.QUABEVIK.ToukiJoho
{
    class BukkenWriteIn
    {
        /// <summary>
        /// Chooses how DoCmdBag reaches the host: true passes the raw argument array to Run, false
        /// parses the arguments into a key/value dictionary for DoCmdBag. The field is only set
        /// here, so Run is the path taken.
        /// </summary>
        private bool _isExecDoCmdRun = true;

        /// <summary>
        /// Each read builds a new instance, so callers never share state; the only field keeps its
        /// initial value.
        /// </summary>
        public static BukkenWriteIn Instance
        {
            get { return new BukkenWriteIn(); }
        }

        /// <summary>
        /// Returns false only when the whole session state is miseikyuu. It throws for fail, error
        /// or any other non-success state, and otherwise processes every result and returns true.
        /// Errors inside one result's import block are caught and recorded for that result. Errors
        /// before that block, such as a missing Syozai after the dialog, end the whole call.
        /// </summary>
        public bool NavigateWriteIn(string sessionXml, ToukiJohoFudousanManager manager)
        {
            try
            {
                XDocument doc = XDocument.Load(sessionXml);

                // Value is read without a null check, so a session without /SeikyuuSession/State
                // throws a NullReferenceException, which the outer catch rethrows to the caller.
                string reqState = doc.XPathSelectElement("/SeikyuuSession/State").Value;

                // The comparisons ignore case, so Success or SUCCESS also count as success here
                // and in each result below.
                if (reqState.Equals("success", StringComparison.OrdinalIgnoreCase) == false)
                {
                    if (reqState.Equals("miseikyuu", StringComparison.OrdinalIgnoreCase))
                    {
                        return false;
                    }
                    else if (reqState.Equals("fail", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new Exception("キャンセルが押されました。");
                    }
                    else if (reqState.Equals("error", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new Exception("登記情報の取得に失敗しました。");
                    }
                    else
                    {
                        throw new Exception("自動巡回に失敗しました。");
                    }
                }

                // Each child element of Results is one request; its SeikyuuID selects the matching
                // view model from the manager.
                XElement results = doc.XPathSelectElement("/SeikyuuSession/Results");
                foreach (var res in results.Elements())
                {

                    string seikyuuID = res.Element("SeikyuuID").Value;
                    ToukiJohoFudousanVM toukiFudousan = manager.GetToukiJohoFudousanVM(seikyuuID);

                    string state = res.Element("State").Value;
                    // A non-success result never reaches the import. For miseikyuu the record is
                    // left as it is, fail stores WebFail, savefail stores SaveFail, and any other
                    // state is skipped without a change.
                    if (state.Equals("success", StringComparison.OrdinalIgnoreCase) == false)
                    {
                        if (state.Equals("miseikyuu", StringComparison.OrdinalIgnoreCase))
                        {
                        }
                        else if (state.Equals("fail", StringComparison.OrdinalIgnoreCase))
                        {
                            toukiFudousan.ToukiJohoStateKey = enumToukiJohoStatus.WebFail;
                            manager.SaveFudousanData(toukiFudousan.SourceData);
                        }
                        else if (state.Equals("savefail", StringComparison.OrdinalIgnoreCase))
                        {
                            toukiFudousan.ToukiJohoStateKey = enumToukiJohoStatus.SaveFail;
                            manager.SaveFudousanData(toukiFudousan.SourceData);
                        }
                        continue;
                    }

                    // A stored BukkenId is reused as is unless it is empty or "0"; "0" counts as
                    // no link, so such records are resolved again from the session data.
                    string bukkenID = string.Empty;
                    if (string.IsNullOrEmpty(toukiFudousan.BukkenId) == false
                        && toukiFudousan.BukkenId.Equals("0") == false)
                    {
                        bukkenID = toukiFudousan.BukkenId;
                    }
                    else
                    {
                        BukkenData bukkenData = new BukkenData();
                        // Fills bukkenData from this result element. Only when it yields no Syozai
                        // does the code try the database lookup and then the dialog.
                        bukkenData.FromToukiJohoSession(res);

                        if (string.IsNullOrEmpty(bukkenData.Syozai))
                        {
                            // Looks up an existing bukken from the stored record; a non-empty ID
                            // here skips both the dialog and the search below.
                            bukkenID = manager.FindBukkenIDFromToukiJohoFudousan(toukiFudousan.SourceData);
                            if (string.IsNullOrEmpty(bukkenID))
                            {
                                bukkenData.Type = toukiFudousan.FudousanKind;
                                bukkenData.Syozai = toukiFudousan.Syozai;
                                bukkenData.ChibanOrKaoku = toukiFudousan.ChibanOrKaoku;
                                // The dialog edits bukkenData in place through its DataContext,
                                // prefilled with Type, Syozai and ChibanOrKaoku from the record.
                                // Whatever values bukkenData holds after the dialog closes are
                                // used below.
                                WriteInConditionDialog dlg = new WriteInConditionDialog();
                                dlg.DataContext = bukkenData;
                                dlg.ShowDialog();
                            }
                        }

                        // At this point Syozai must be filled, either from the session or from the
                        // dialog, or the whole call throws. SearchWriteIn then finds or creates
                        // the bukken and can still return an empty string.
                        if (string.IsNullOrEmpty(bukkenID))
                        {
                            if (string.IsNullOrEmpty(bukkenData.Syozai))
                            {
                                throw new Exception("所在が未入力のために書き戻しができません");
                            }

                            bukkenID = SearchWriteIn(manager, bukkenData);
                        }
                    }

                    // An empty ID after the search skips this result without changing its stored
                    // state.
                    if (string.IsNullOrEmpty(bukkenID) == false)
                    {
                        using (PleaseWaitProgress pProg = new PleaseWaitProgress("物件登録"))
                        {
                            //プロダクトをインポート
                            pProg.Message = "物件登録中...";
                            pProg.Status = "物件登録を行っています。しばらくお待ちください。";

                            using (WorkDirUtil wDir = new WorkDirUtil())
                            {
                                wDir.IsDelete = false;
                                string workDir = wDir.Make("import");

                                try
                                {
                                    // The bukken folder must already exist; otherwise the
                                    // exception below is turned into TourokuError by this result's
                                    // catch.
                                    string bukkenDir = G2DataConnectUtil.GetToukiboDataPath( "bukken", bukkenID);
                                    if (Directory.Exists(bukkenDir))
                                    {
                                        string zip = Path.Combine(bukkenDir, "TJSData.zip");
                                        // An existing TJSData.zip is unpacked into workDir, so the
                                        // importer and the later rezip start from the previous
                                        // data; without a zip an empty workDir is created instead.
                                        if (System.IO.File.Exists(zip))
                                        {
                                            //解凍して「workDir\TJSData」にZipを置く
                                            try
                                            {
                                                ZipUtil.ExtractZipAll(zip, workDir);
                                            }
                                            catch (Exception e)
                                            {
                                                throw new Exception("解凍中にエラーが発生しました。\n" + e.Message);
                                            }
                                        }
                                        else
                                        {
                                            Directory.CreateDirectory(workDir);
                                        }

                                        // The bukken's own <bukkenID>.xml is required and is
                                        // copied in as Bukken.xml, replacing any copy that came
                                        // out of the zip.
                                        string xmlPath = Path.Combine(bukkenDir, bukkenID + ".xml");
                                        if (System.IO.File.Exists(xmlPath) == false)
                                            throw new Exception("物件Xmlが存在しません。");

                                        string workXmlPath = Path.Combine(workDir, "Bukken.xml");
                                        if (System.IO.File.Exists(workXmlPath)) System.IO.File.Delete(workXmlPath);
                                        System.IO.File.Copy(xmlPath, workXmlPath);

                                        // An ittouid under 一棟リンク links the bukken to an ittou
                                        // record. When it is present, that record's XML must exist
                                        // and is copied in as Ittou.xml the same way.
                                        string ittouID = string.Empty;
                                        var bukken = XDocument.Load(workXmlPath);
                                        if (bukken != null && bukken.XPathSelectElement("/bukken/一棟リンク/ittouid") != null)
                                            ittouID = bukken.XPathSelectElement("/bukken/一棟リンク/ittouid").Value;

                                        if (string.IsNullOrEmpty(ittouID) == false)
                                        {
                                            //一棟XMLをコピー
                                            var ittouDir = G2DataConnectUtil.GetToukiboDataPath( "ittou", ittouID);
                                            xmlPath = Path.Combine(ittouDir, ittouID + ".xml");
                                            if (System.IO.File.Exists(xmlPath) == false)
                                                throw new Exception("一棟Xmlが存在しません。");

                                            workXmlPath = Path.Combine(workDir, "Ittou.xml");
                                            if (System.IO.File.Exists(workXmlPath)) System.IO.File.Delete(workXmlPath);
                                            System.IO.File.Copy(xmlPath, workXmlPath);
                                        }

                                        // A BukkenWriteIn.xml left over from the old zip is
                                        // removed, so the file checked after the importer run can
                                        // only come from this run.
                                        var writeinFiles = new List<string> { "BukkenWriteIn.xml" };
                                        foreach (var fileName in writeinFiles)
                                        {
                                            var targetPath = Path.Combine(workDir, fileName);
                                            if (System.IO.File.Exists(targetPath))
                                                System.IO.File.Delete(targetPath);
                                        }

                                    }
                                    else
                                    {
                                        throw new Exception("物件が作成されていません。");
                                    }

                                    try
                                    {
                                        // Builds the importer arguments: this result's TJDataDir,
                                        // the box type BukkenBox and workDir, plus /gaiji=no when
                                        // the profile value nogaiji is "1". For example, TJDataDir
                                        // C:\d and workDir C:\w give  /tjsdir="C:\d"
                                        // /boxtype="BukkenBox" /boxdir="C:\w", which is wrapped in
                                        // /Cmd="…" after the Importer profile arguments.
                                        string g2Path = manager.GetStartAppPath;
                                        string args = "";
                                        args = args + " /tjsdir=\"" + res.XPathSelectElement("KeyInfoBag/TJDataDir").Value + "\"";
                                        args = args + " /boxtype=\"BukkenBox\"";
                                        args = args + " /boxdir=\"" + workDir + "\"";

                                        var dict = G2DataConnectUtil.GetLoadProfileSetting();
                                        if (dict != null && dict["nogaiji"] == "1")
                                        {
                                            args = args + " /gaiji=no";
                                        }

                                        var p = Process.Start(g2Path, G2DataConnectUtil.GetLoadProfileAppArgs("Importer") + " /Wait /Cmd=\"" + args + "\"");
                                        // Waiting here makes sure the importer has finished
                                        // writing workDir before BukkenWriteIn.xml is checked and
                                        // the folder is zipped.
                                        p.WaitForExit();
                                    }
                                    catch (Exception ex)
                                    {
                                        throw ex;
                                    }

                                    // The importer may leave BukkenWriteIn.xml in workDir. Only
                                    // then is it written back, and a failed write-back fails this
                                    // result.
                                    string writeInXml = Path.Combine(workDir, "BukkenWriteIn.xml");
                                    if (System.IO.File.Exists(writeInXml) == true)
                                    {
                                        var success = ImportWriteIn(bukkenID, workDir, manager);
                                        if (success == false) throw new Exception("物件書き戻しに失敗しました");
                                    }

                                    // Passes this result's KeyInfoBag with the record and bukken
                                    // IDs to ShoukaiBangoUtil, then replaces the bukken folder's
                                    // informer files with those from workDir.
                                    ShoukaiBangoUtil.SetShoukaiBangoGroup(true, toukiFudousan.ToukiJohoID, bukkenID, res.XPathSelectElement("KeyInfoBag"), "");
                                    this.SetInformer(workDir, bukkenDir);

                                    string zipPath = Path.Combine(bukkenDir, "TJSData.zip");
                                    // A .tmp left by an earlier failed run is deleted first, so
                                    // CreateZipFile932 starts without an existing file.
                                    if (System.IO.File.Exists(zipPath + ".tmp")) System.IO.File.Delete(zipPath + ".tmp");
                                    try
                                    {
                                        // A zip failure is ignored; the old zip is replaced only
                                        // once the new one is written.
                                        ZipUtil.CreateZipFile932(zipPath + ".tmp", workDir);
                                        if (System.IO.File.Exists(zipPath)) System.IO.File.Delete(zipPath);
                                        System.IO.File.Move(zipPath + ".tmp", zipPath);
                                    }
                                    catch
                                    {
                                    }

                                    // CurrentYMDHMS from KeyInfoBag, when present, sets the
                                    // acquisition date; otherwise the local time now is used, and
                                    // GetCurrentYMDHMS also falls back to now if the value is
                                    // malformed.
                                    DateTime dtCurrent = DateTime.Now;
                                    string strCurrent = (res.XPathSelectElement("KeyInfoBag/CurrentYMDHMS") != null) ? res.XPathSelectElement("KeyInfoBag/CurrentYMDHMS").Value : string.Empty;
                                    if (string.IsNullOrEmpty(strCurrent) == false) dtCurrent = this.GetCurrentYMDHMS(strCurrent);

                                    // WebImported is saved only after the import, informer and zip
                                    // steps. An exception before this point sends the result to
                                    // the catch, which records TourokuError instead.
                                    toukiFudousan.BukkenId = bukkenID;
                                    toukiFudousan.ToukiJohoStateKey = enumToukiJohoStatus.WebImported;
                                    toukiFudousan.AcquisitionDate = dtCurrent;
                                    manager.SaveFudousanData(toukiFudousan.SourceData);

                                    // Only ZenbuJikou requests send SetToukiJohoDate with the date
                                    // as yyyy/MM/dd. A failure there, or a missing Syurui element,
                                    // reaches the catch below and overwrites the WebImported state
                                    // that was just saved with TourokuError.
                                    if (res.XPathSelectElement("FudousanJikou/Syurui").Value == "ZenbuJikou")
                                    {
                                        List<string> doCmdParam = new List<string>();
                                        doCmdParam.Add("/DoCmdTarget=Toukibo\\SetToukiJohoDate");
                                        doCmdParam.Add("/bukkenid=" + bukkenID);
                                        doCmdParam.Add("/tjdate=" + dtCurrent.ToString("yyyy/MM/dd"));
                                        try
                                        {
                                            this.DoCmdBag("RequestFromExApps", doCmdParam, true);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw ex;
                                        }
                                    }
                                    // Moves on to the next result; the catch below runs only when
                                    // a step above threw.
                                    continue;
                                }
                                catch
                                {
                                    // Any failure of this result is recorded as TourokuError and
                                    // added to the fudousan.xml log. Errors while logging are
                                    // swallowed, so the loop goes on with the next result.
                                    toukiFudousan.ToukiJohoStateKey = enumToukiJohoStatus.TourokuError;
                                    manager.SaveFudousanData(toukiFudousan.SourceData);
                                    try
                                    {
                                        //エラーログとして登記ファイル「bkup」の項目以下を保存
                                        var dir = G2DataConnectUtil.GetLglDataDirPath();
                                        var savePath = Path.Combine(dir, "Toukibo\\tkjouhou\\fudousan.xml");
                                        // A missing file or one that fails to parse starts from a
                                        // new document, so the save below replaces an unparsable
                                        // log with a List holding only this entry.
                                        XDocument doc1 = null;
                                        if (File.Exists(savePath))
                                        {
                                            try
                                            {
                                                doc1 = XDocument.Load(savePath);
                                            }
                                            catch{}
                                        }
                                        if (doc1 == null)
                                        {
                                            doc1 = new XDocument();
                                        }

                                        var listNode = doc1.Element("List");
                                        if (listNode == null)
                                        {
                                            doc1.Add(new XElement("List"));
                                            listNode = doc1.Element("List");
                                        }

                                        var bukkenData = new BukkenData();
                                        bukkenData.FromToukiJohoSession(res);

                                        // Each BKUP entry holds the request ID, the Syozai and
                                        // ChibanOrKaoku values parsed again from the session, the
                                        // session folder, del set to 0 and the current local time.
                                        listNode.Add(new XElement("BKUP", new XElement("id", seikyuuID),
                                            new XElement("syozai", bukkenData.Syozai),
                                            new XElement("chiban", bukkenData.ChibanOrKaoku),
                                            new XElement("path", Path.GetDirectoryName(sessionXml)),
                                            new XElement("del", "0"),
                                            new XElement("date", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"))));

                                        doc1.Save(savePath);


                                    }
                                    catch{}
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// Returns true only when BukkenWriteIn.xml exists in workDir and WriteIn reports success.
        /// It passes isResetRireki as true, so /ResetRireki=1 is sent; a missing file returns
        /// false.
        /// </summary>
        public bool ImportWriteIn(string bukkenID, string workDir, ToukiJohoFudousanManager vm)
        {
            try
            {
                var writeInXml = Path.Combine(workDir, "BukkenWriteIn.xml");
                if (System.IO.File.Exists(writeInXml) == true)
                {
                    var result = WriteIn(bukkenID, writeInXml, true);
                    if (result == true) return true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return false;
        }

        /// <summary>
        /// Finds the bukken for data and creates it when none is found. A first Search runs in one
        /// work directory. If that returns nothing, data is saved as BukkenWriteIn.xml in a second
        /// directory, WriteIn runs without an ID, and Search runs again there. Every exception,
        /// including the one rethrown from the nested block, is swallowed here and yields an empty
        /// string.
        /// </summary>
        private string SearchWriteIn(ToukiJohoFudousanManager manager, BukkenData data)
        {
            using (WorkDirUtil wDir = new WorkDirUtil())
            {
                string workDir = wDir.Make("search");
                try
                {
                    string bukkenID = this.Search(workDir, data);
                    if (string.IsNullOrEmpty(bukkenID) == true)
                    {
                        using (WorkDirUtil wDir1 = new WorkDirUtil())
                        {
                            try
                            {
                                string workDir1 = wDir1.Make("writein0");
                                string writeXmlpath = Path.Combine(workDir1, "BukkenWriteIn.xml");

                                var doc = data.ToWriteInXml();
                                doc.Save(writeXmlpath);

                                // With an empty ID, WriteIn sends no /BukkenID. When it reports no
                                // success, control falls through to return the empty bukkenID from
                                // the first search.
                                if (this.WriteIn(string.Empty, writeXmlpath, false) == true)
                                {
                                    return this.Search(workDir1, data);
                                }
                            }
                            catch (Exception e)
                            {
                                throw e;
                            }
                        }
                    }
                    return bukkenID;
                }
                catch
                {
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Tries three sources in order: a BukkenID already set in data, the database search
        /// through BukkenManager, and the host BukkenSearch command, whose answer is read from
        /// ResultWriteIn.xml in workDir. Returns an empty string when none of them yields an ID.
        /// </summary>
        private string Search(string workDir, BukkenData data)
        {
            if (string.IsNullOrEmpty(data.BukkenID) == false) return data.BukkenID;

            BukkenAccessor accessor = null;
            try
            {
                accessor = new BukkenAccessor();
                // Type matches Japanese or lowercase romanized names exactly, so a value such as
                // "Tochi" searches with BukkenType.None here.
                switch (data.Type)
                {
                    case "土地":
                    case "tochi":
                        accessor.Type = BukkenType.Toti;
                        break;
                    case "建物":
                    case "tatemono":
                        accessor.Type = BukkenType.Tatemono;
                        break;
                    case "区分":
                    case "kubun":
                        accessor.Type = BukkenType.Kubun;
                        break;
                    default:
                        accessor.Type = BukkenType.None;
                        break;
                }
                accessor.Syozai = data.Syozai;
                accessor.Bango = data.ChibanOrKaoku;
                accessor.FudosanBango = data.FudousanBangou;
            }
            catch
            {
                // A failure while setting up the accessor skips only the database search; the host
                // command below still runs.
                accessor = null;
            }

            if (accessor != null)
            {
                var manager = new BukkenManager();
                var bukkenID = manager.SearchExpertBukkenKanri(accessor);
                if (string.IsNullOrEmpty(bukkenID) == false) return bukkenID;
            }

            List<string> doCmdParam = new List<string>();
            string bukkenTypeText = string.Empty;
            // Maps romanized types to Japanese without regard to case, so "Tochi" becomes 土地 here;
            // Japanese or unknown values pass through unchanged.
            switch (data.Type.ToLower())
            {
                case "tochi": bukkenTypeText = "土地"; break;
                case "tatemono": bukkenTypeText = "建物"; break;
                case "kubun": bukkenTypeText = "区分"; break;
                default: bukkenTypeText = data.Type; break;
            }

            // Type is the only value sent without quotes; TBango carries TatemonoMeisyou.
            doCmdParam.Add("/WorkDir=\"" + workDir + "\"");
            doCmdParam.Add("/Type=" + bukkenTypeText);
            doCmdParam.Add("/Syozai=\"" + data.Syozai + "\"");
            doCmdParam.Add("/Chiban=\"" + data.ChibanOrKaoku + "\"");
            doCmdParam.Add("/TBango=\"" + data.TatemonoMeisyou + "\"");

            try
            {
                this.DoCmdBag("BukkenSearch", doCmdParam, true);
                string bukkenID = string.Empty;
                string resultWriteIn = Path.Combine(workDir, "ResultWriteIn.xml");
                if (System.IO.File.Exists(resultWriteIn) == true)
                {
                    XDocument doc = XDocument.Load(resultWriteIn);
                    // The result file is deleted after it is read, so a later Search in the same
                    // directory cannot pick up this answer. A missing file returns an empty
                    // string.
                    bukkenID = doc.XPathSelectElement("Root/BukkenID").Value;
                    System.IO.File.Delete(resultWriteIn);
                    return bukkenID;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the bukken type from key/type under the first node and tags the file with
        /// WriteInType 登記情報取得 before sending BukkenWriteIn. If reading or tagging fails, the type
        /// stays empty and /Type= is sent blank. Success is signalled only by ResultWriteIn.xml
        /// appearing next to the XML; that file is deleted before true is returned.
        /// </summary>
        private bool WriteIn(string bukkenID, string writeinXml, bool isResetRireki)
        {
            string bukkenType = string.Empty;
            try
            {
                var doc = XDocument.Load(writeinXml);
                var node = doc.FirstNode;
                bukkenType = node.XPathSelectElement("key/type").Value;

                // The config element is added on every call, so a file passed in twice ends up
                // with two WriteInConfig elements.
                doc.Element("物件書戻").Add(new XElement("WriteInConfig", new XElement("WriteInType", "登記情報取得")));
                doc.Save(writeinXml);
            }
            catch { }

            string bukkenTypeText = string.Empty;
            switch (bukkenType.ToLower())
            {
                case "tochi": bukkenTypeText = "土地"; break;
                case "tatemono": bukkenTypeText = "建物"; break;
                case "kubun": bukkenTypeText = "区分"; break;
                default: bukkenTypeText = bukkenType; break;
            }

            List<string> doCmdParam = new List<string>();
            if (string.IsNullOrEmpty(bukkenID) == false)
                doCmdParam.Add("/BukkenID=" + bukkenID);
            doCmdParam.Add("/Type=" + bukkenTypeText);
            doCmdParam.Add("/WriteInXml=\"" + writeinXml + "\"");
            if (isResetRireki == true)
                doCmdParam.Add("/ResetRireki=1");
            try
            {
                this.DoCmdBag("BukkenWriteIn", doCmdParam, true);
                var path = Path.Combine(Path.GetDirectoryName(writeinXml), "ResultWriteIn.xml");
                if (System.IO.File.Exists(path))
                {
                    File.Delete(path);
                    return true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return false;
        }

        /// <summary>
        /// Loads the first bukken row whose BukkenId equals bukkenID and overwrites only the
        /// columns that row already has; keys in data without such a column are dropped. Nothing is
        /// saved when no row matches, and a failed Set shows a message box instead of throwing.
        /// </summary>
        public void updateBukkenTable(string bukkenID, IKVBag data)
        {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider("ToukiboDB");

            QueryCondition query = new QueryCondition();
            query.TableName = "bukken";
            query.AddExpression("BukkenId", QueryOperator.NumEqual,bukkenID,false);

            IKVBagList list =  provider.Get(query);

            if (list != null && list.Count > 0)
            {
                IKVBag bukken = list[0];

                foreach(string key in data.Keys)
                {
                    if (bukken.Keys.Contains(key))
                    {
                        bukken[key] = data[key];
                    }
                }

                if (!provider.Set("bukken",bukken))
                {
                    System.Windows.MessageBox.Show("データベースへの登録に失敗しました。");
                }
            }
        }

        /// <summary>
        /// Does the same merge as updateBukkenTable, but on LTjsCacheInfo and matched by g2id.
        /// </summary>
        public void updateLTjsCacheTable(string bukkenID, IKVBag data)
        {
            IDBProvider provider = G2ConnectionPool.Instance.GetProvider("ToukiboDB");

            QueryCondition query = new QueryCondition();
            query.TableName = "LTjsCacheInfo";
            query.AddExpression("g2id", QueryOperator.NumEqual, bukkenID, false);

            IKVBagList list = provider.Get(query);

            if (list != null && list.Count > 0)
            {
                IKVBag bukken = list[0];

                foreach (string key in data.Keys)
                {
                    if (bukken.Keys.Contains(key))
                    {
                        bukken[key] = data[key];
                    }
                }

                if (!provider.Set("LTjsCacheInfo", bukken))
                {
                    System.Windows.MessageBox.Show("データベースへの登録に失敗しました。");
                }
            }
        }

        /// <summary>
        /// Deletes every informer* file in dataDir, then copies each informer* file from workDir,
        /// overwriting files of the same name. Directory.GetFiles already returns full paths, so
        /// the Path.Combine below returns fileName unchanged. Any error ends the loops silently,
        /// which can happen after the old files have been deleted.
        /// </summary>
        public void SetInformer(string workDir, string dataDir)
        {
            string search = "informer*";
            try
            {
                foreach (string fileName in Directory.GetFiles(dataDir, search))
                {
                    string file = Path.Combine(dataDir, fileName);
                    File.Delete(file);
                }
                foreach (string file in Directory.GetFiles(workDir, search))
                {
                    string srcPath = file;
                    string fileName = Path.GetFileName(file);
                    if (fileName.Length <= 12)
                    {
                        //informer.tmp ファイル名が12文字以下の場合はそのままだと上書きしちゃうので
                        fileName = "informerx" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".tmp";
                    }
                    string destPath = Path.Combine(dataDir, fileName);
                        
                    File.Copy(srcPath, destPath, true);
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads a string of at least 14 digits by position: characters 0–3 are the year, then two
        /// each for month, day, hour, minute and second. Extra characters are ignored, and a short
        /// or invalid value returns the local time now.
        /// </summary>
        private DateTime GetCurrentYMDHMS(string str)
        {
            try
            {
                int year = int.Parse(str.Substring(0, 4));
                int month = int.Parse(str.Substring(4, 2));
                int day = int.Parse(str.Substring(6, 2));
                int hour = int.Parse(str.Substring(8, 2));
                int minute = int.Parse(str.Substring(10, 2));
                int second = int.Parse(str.Substring(12, 2));

                return new DateTime(year, month, day, hour, minute, second);
            }
            catch { }
            return DateTime.Now;
        }

        /// <summary>
        /// When _isExecDoCmdRun is true, the arguments go unchanged to Run. Otherwise each
        /// /Key=Value is split at the first '=' and one leading '/' is removed, so /WorkDir="C:\w"
        /// gives key WorkDir with value "C:\w" (quotes kept), and Toukibo\ is put in front of the
        /// command. An argument without '=' becomes a key with an empty value and keeps its slash,
        /// and a repeated key makes Dictionary.Add throw.
        /// </summary>
        private void DoCmdBag(string command, List<string> param, bool waitProcess)
        {
            if (_isExecDoCmdRun == true)
            {
                Legal.G2Bridge.G2ENV.LglTopicsService.Instance.Run(command, param.ToArray(), waitProcess);
            }
            else
            {
                Dictionary<string, string> dicParams = new Dictionary<string, string>();
                foreach (string p in param)
                {
                    string key = p;
                    string value = "";
                    if (key.Contains("=") == true)
                    {
                        value = key.Substring(key.IndexOf("=") + 1);
                        key = key.Substring(0, key.IndexOf("="));
                        if (key.Substring(0, 1) == "/") key = key.Substring(1);
                    }
                    dicParams.Add(key, value);
                }
                Dictionary<string, string> callBack = new Dictionary<string, string>();
                Legal.G2Bridge.G2ENV.LglTopicsService.Instance.DoCmdBag("Toukibo\\" + command, dicParams, callBack);
            }
            return;
        }

        /// <summary>
        /// Returns the text of the first element with this name (no namespace) anywhere in the
        /// document, or an empty string if there is none.
        /// </summary>
        private string getNodeValue(XDocument doc , string name)
        {
            var node = doc.Descendants(name);
            if (node.Count() > 0)
            {
                return node.ElementAt(0).Value;
            }
            return "";
        }

        /// <summary>
        /// Handles a prepared directory that holds BukkenWriteIn.xml and Syoukai.xml. It reads
        /// search keys from the XML, finds or creates the bukken through SearchWriteIn, writes the
        /// XML back, imports Syoukai.xml under categoryId, copies the informer files and rezips the
        /// directory into the bukken's TJSData.zip. Returns the bukken ID; a missing input or a
        /// failed step throws, except for zipping.
        /// </summary>
        public string ExecWriteInByTjsService(string categoryId, string targetDir)
        {
            try
            {
                // WriteIn.xml 読込
                string writeInXml = Path.Combine(targetDir, "BukkenWriteIn.xml");
                if (System.IO.File.Exists(writeInXml) == false) throw new Exception("WriteIn.xmlが存在していません");

                var bukkenData = new BukkenData();
                var doc = XDocument.Load(writeInXml);
                // 構造が取れていないのは直打ちで XPathSelectElement の代わりに Descentants で取得
                bukkenData.ChibanOrKaoku         = getNodeValue(doc, "bango");
                bukkenData.FudousanBangou        = getNodeValue(doc, "hdobango");
                // hdobango is preferred; 不動産番号 is read only when hdobango is missing or empty.
                if (string.IsNullOrEmpty(bukkenData.FudousanBangou))
                    bukkenData.FudousanBangou = getNodeValue(doc, "不動産番号");
                bukkenData.IttouTatemonoBangou   = getNodeValue(doc, "一棟建物番号");
                bukkenData.Syozai                = getNodeValue(doc, "syozai");
                bukkenData.TatemonoMeisyou       = getNodeValue(doc, "建物番号");
                bukkenData.TypeJp                = getNodeValue(doc, "type");
                bukkenData.SiteName              = getNodeValue(doc, "houmu");

                // 物件IDの探索（既存or新規）
                var bukkenID = SearchWriteIn(null, bukkenData);

                // 物件XMLに書き込み
                if (string.IsNullOrEmpty(bukkenID))
                    throw new Exception("物件が取得できませんでした");

                // isResetRireki is true, so /ResetRireki=1 is sent as in ImportWriteIn, and a
                // missing ResultWriteIn.xml makes this throw.
                var result = WriteIn(bukkenID, writeInXml, true);
                if (result == false)
                    throw new Exception("書き戻しに失敗しました");

                // データフォルダ(TJS)
                var saveDir = G2DataConnectUtil.GetToukiboDataPath("bukken", bukkenID);
                // The data folder is looked up only after the write-back, so an empty path here
                // fails after the bukken has already been written.
                if (string.IsNullOrEmpty(saveDir)) throw new Exception("保存すべきデータフォルダが取得できませんでした");

                // 物件照会情報
                var shoukaiPath = Path.Combine(targetDir, "Syoukai.xml");
                ShoukaiBangoUtil.ImportShoukaiBangoXml(true, shoukaiPath, bukkenID, categoryId);

                // その他ファイル
                // データ更新情報ファイル（「informerX*」ファイルすべて）
                SetInformer(targetDir, saveDir);

                //ZIP作成
                var zipPath = Path.Combine(saveDir, "TJSData.zip");
                if (System.IO.File.Exists(zipPath + ".tmp")) System.IO.File.Delete(zipPath + ".tmp");
                try
                {
                    // As in NavigateWriteIn, a failed zip is ignored and the old zip is kept.
                    ZipUtil.CreateZipFile932(zipPath + ".tmp", targetDir);
                    if (System.IO.File.Exists(zipPath)) System.IO.File.Delete(zipPath);
                    System.IO.File.Move(zipPath + ".tmp", zipPath);
                }
                catch
                {
                }

                return bukkenID;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
