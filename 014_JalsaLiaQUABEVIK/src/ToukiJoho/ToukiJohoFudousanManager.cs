/*
 * Looks up, creates, edits and deletes real-estate registration records in the "TJFudousan" table
 * of the "ToukiboDB" connection, and opens the dialogs that create or edit them. For imported
 * records, the linked bukken folder's TJSData.zip is unpacked into a temporary work folder and
 * shown in an external viewer. If the viewer leaves a BukkenWriteIn.xml, that file is imported and
 * the archive is repacked. GetBukkenKanri unpacks the archive the same way but maps the loaded
 * BukkenBox into a CommonDataAccessor instead of showing it. NavigateTo locks each selected
 * record, collects login data, writes SeikyuuSession.xml for the navigator program, waits for that
 * program and passes its output to BukkenWriteIn. Edits and launches are guarded by edit locks
 * from G2ResourceLockMgr, and many failures are shown in a message box or logged rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Diagnostics;

using JalsaLia.QUABEVIK.ToukiJoho.Util;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using JalsaLia.QUABEVIK.ToukiJoho.Navigate;

using JalsaLia.ExternalAccess.XmlAccessor;
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;
using Legal.ToukiJouhouBox;
using Legal.ToukiJouhouBox.Bukken;
using JalsaLia.Util.Zip;
using Legal.G2Bridge.G2Storage;
using Legal.G2Bridge.G2ENV;
using JalsaLia.Util;
using Legal.G2Bridge.G2Storage.Provider;
using JalsaLia.Database;
using JalsaLia.Util.Logging;
using Legal.G2Bridge.G2Storage.ResourceLock;

namespace JalsaLia.QUABEVIK.ToukiJoho
{
    /// <summary>
    /// 不動産情報一覧アクセスクラス
    /// </summary>
    public class ToukiJohoFudousanManager
    {
        #region 定数
        //接続名
        private string CONNECTION_NAME = "ToukiboDB";
        //テーブル名
        private string TABLE_NAME = "TJFudousan";
        #endregion

        #region プロパティ
        /// <summary>
        /// Appid
        /// </summary>
        public string AppID { get { return LglTopicsService.Instance.KitManifestAppID; } }
        #endregion

        #region コンストラクタ

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 不動産情報の一覧を取得
        /// </summary>
        /// <returns></returns>
        public ToukiJohoDataListBase GetToukiJohoFudousanList()
        {
            // Passing null adds no filter expressions, so the query returns every row of the
            // table.
            return GetToukiJohoFudousanList(null);
        }

        /// <summary>
        /// 不動産情報の一覧を取得
        /// </summary>
        /// <returns></returns>
        public ToukiJohoDataListBase GetToukiJohoFudousanList(List<QueryExpression> expressions)
        {
            //接続
            IDBProvider p = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            //検索に使用する条件を作成
            QueryCondition condition = new QueryCondition();
            //テーブルを設定
            condition.TableName = TABLE_NAME;
            //パラメータを設定
            if (expressions != null)
            {
                // Expressions are added in list order. A null list leaves the condition holding
                // only the table name.
                foreach (QueryExpression expression in expressions)
                {
                    condition.AddExpression(expression);
                }
            }
            //取得
            IKVBagList retDatas = p.Get(condition);
            //Output
            ToukiJohoFudousanList fudousanList = new ToukiJohoFudousanList();
            // A fresh list object is filled from the provider rows and returned as the base list
            // type.
            fudousanList.FromKVBagList(retDatas);
            return fudousanList;
        }

        /// <summary>
        /// IDごとに登記情報不動産情報を取得
        /// </summary>
        /// <returns></returns>
        public ToukiJohoFudousan GetToukiJohoFudousan(string toukijohoID)
        {
            // Any exception from the connection, query or mapping is swallowed and reported as
            // null, the same as an id with no row. CreateEntry, EditEntry and DeleteEntry all
            // treat that null as not found.
            try
            {
                //接続
                IDBProvider p = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
                //検索に使用する条件を作成
                QueryCondition condition = new QueryCondition();
                //テーブルを設定
                condition.TableName = TABLE_NAME;
                //パラメータを設定
                condition.AddExpression("Id", QueryOperator.NumEqual, toukijohoID);
                //取得
                IKVBagList retDatas = p.Get(condition);
                //Output
                if (retDatas != null && retDatas.Count > 0)
                {
                    // Only the first row is mapped; the break after one pass means further rows
                    // with the same Id are ignored.
                    ToukiJohoFudousan result = new ToukiJohoFudousan();
                    foreach (IKVBag retData in retDatas)
                    {
                        result.FromKVBag(retData);
                        // Empty fields are set to "0" so later code can compare against "0". For
                        // example, an empty Tuusuu becomes "0", which
                        // CreateLToukiboRequestXElement writes as WithSyoukaiBangou false. An
                        // empty Kyoutan becomes "0", which is sent as "No".
                        if (String.IsNullOrEmpty(result.BukkenId)) result.BukkenId = "0";
                        if (String.IsNullOrEmpty(result.Heisa)) result.Heisa = "0";
                        if (String.IsNullOrEmpty(result.Kyoutan)) result.Kyoutan = "0";
                        if (String.IsNullOrEmpty(result.Sintaku)) result.Sintaku = "0";
                        if (String.IsNullOrEmpty(result.Tuusuu)) result.Tuusuu = "0";
                        break;
                    }
                    return result;
                }
            }
            catch
            {
            }
            // Null here covers both a missing row and any swallowed error.
            return null;
        }

        /// <summary>
        /// 同じ不動産の登記情報があるか検索
        /// </summary>
        /// <returns></returns>
        public string FindBukkenIDFromToukiJohoFudousan(ToukiJohoFudousan src)
        {
            // Failures are swallowed and reported the same way as no match, with an empty string.
            try
            {
                //接続
                IDBProvider p = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
                //検索に使用する条件を作成
                QueryCondition condition = new QueryCondition();
                //テーブルを設定
                condition.TableName = TABLE_NAME;
                //パラメータを設定
                condition.AddExpression("FudousanKind", QueryOperator.StringEqual, src.FudousanKind);
                // Kind, Syozai and ChibanOrKaoku are the only fields compared. Id is not part of
                // the search, so the source record itself can be among the results.
                condition.AddExpression("Syozai", QueryOperator.StringEqual, src.Syozai);
                condition.AddExpression("ChibanOrKaoku", QueryOperator.StringEqual, src.ChibanOrKaoku);
                //取得
                IKVBagList retDatas = p.Get(condition);
                //Output
                if (retDatas != null && retDatas.Count > 0)
                {
                    // One ToukiJohoFudousan instance is reused, and FromKVBag overwrites it on
                    // each pass.
                    ToukiJohoFudousan result = new ToukiJohoFudousan();
                    foreach (IKVBag retData in retDatas)
                    {
                        result.FromKVBag(retData);

                        // Rows with an empty BukkenId or "0" are skipped ("0" is the value
                        // GetToukiJohoFudousan and CreateEntry use for no link). The first row
                        // with any other BukkenId is returned.
                        if (!string.IsNullOrEmpty(result.BukkenId) && result.BukkenId != "0")
                        {
                            return result.BukkenId;
                        }
                    }
                }
            }
            catch
            {
            }

            // An empty string means that no row had a linked bukken, or that an error occurred.
            return string.Empty;
        }

        /// <summary>
        /// DB保存
        /// </summary>
        public void SaveFudousanData(ToukiJohoFudousan data)
        {
            // A false result from Set is shown in a message box and not returned or thrown, so
            // MakeCreateEntryResult and EditEntry still go on as if the save succeeded.
            IDBProvider p = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            if (!p.Set(TABLE_NAME, data.ToKVBag()))
            {
                MessageBox.Show("データベースへの登録に失敗しました。");
            }
        }

        /// <summary>
        /// DBに対して特殊なSQLを実行する
        /// </summary>
        /// <param name="sqlString"></param>
        /// <returns></returns>
        public bool ExecuteToukiJohoDB(string sqlString)
        {
            // The SQL text goes to the provider unchanged. DeleteEntry, the caller here, doubles
            // single quotes in the id before building it.
            IDBProvider p = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            return p.Execute(sqlString);
        }

        /// <summary>
        /// 不動産情報データを作成して画面を作成
        /// </summary>
        /// <returns></returns>
        public CreateResultCtx CreateEntry()
        {
            // An empty ToukiJohoID selects the branch that builds a new record from defaults
            // instead of copying a stored one.
            return CreateEntry(new CreateRequestCtx(string.Empty));
        }

        /// <summary>
        /// 不動産情報データを作成して画面を作成
        /// </summary>
        /// <returns></returns>
        public CreateResultCtx CreateEntry(CreateRequestCtx request)
        {
            // Any exception, including one from GetNextIDStr or from window creation, is shown to
            // the user and turned into a null result.
            try
            {
                string id = request.ToukiJohoID;

                //データのもとになるデータ
                ToukiJohoFudousan fudousan = new ToukiJohoFudousan();

                //連続作成の場合のみIDを検索
                if (String.IsNullOrEmpty(id))
                {
                    // A new record starts as "全部事項" and "土地" with empty location fields.
                    // LoadG2InitConfig runs after these defaults are set.
                    fudousan.SyuruiFull = "全部事項";
                    fudousan.FudousanKind = "土地";
                    fudousan.Syozai = "";
                    fudousan.ChibanOrKaoku = "";
                    fudousan.LoadG2InitConfig();
                }
                else
                {
                    // With an id, the stored record serves as a template. A missing record ends
                    // the call with null before any new ID is drawn.
                    fudousan = GetToukiJohoFudousan(id);
                    if (fudousan == null) return null;
                    // The acquisition date is cleared and the bukken link is reset to "0", so the
                    // copy is not tied to the source's stored bukken data.
                    fudousan.AcqDate = string.Empty;
                    fudousan.BukkenId = "0";
                }

                //新規作成データを用意
                fudousan.Id = IDServUtil.GetNextIDStr("TJFUDOUSAN");
                // Both branches get a new Id from the "TJFUDOUSAN" sequence, the current local
                // time and the state "未取得". These replace whatever the template carried, so the
                // copy does not keep the source's Id.
                fudousan.Credate = ToukiJohoFudousan.ToDateTimeStr(DateTime.Now);
                fudousan.State = "未取得";

                //ウィンドウを作成して表示
                ToukiJohoFudousanVM tjfvm = new ToukiJohoFudousanVM(fudousan);
                // The window is built before the IsHidden check, so a hidden request still runs
                // the view model's window setup.
                Window w = tjfvm.CreateWindow(true);

                // A hidden request skips the dialog and saves the prepared record directly. A
                // visible request saves only when DialogResult is true, so cancelling or closing
                // the window returns null.
                if (!request.IsHidden)
                {
                    w.ShowDialog();
                    if (w.DialogResult.HasValue && w.DialogResult.Value)
                    {
                        return MakeCreateEntryResult(tjfvm);
                    }
                }
                else
                {
                    return MakeCreateEntryResult(tjfvm);
                }
            }
            catch (Exception em)
            {
                MessageBox.Show(em.Message);
            }
            // Null here means the dialog was cancelled, the template was not found, or an error
            // was already shown.
            return null;
        }

        /// <summary>
        /// 作成のリザルト作成
        /// </summary>
        /// <param name="tjfvm"></param>
        /// <returns></returns>
        private CreateResultCtx MakeCreateEntryResult(ToukiJohoFudousanVM tjfvm)
        {
            //保存
            SaveFudousanData(tjfvm.SourceData);
            // Saving happens before the result is built. The returned Fudousan is the same
            // SourceData object the view model edited, and IsContinue carries the view model's
            // IsRenzokuSakusei flag.
            return new CreateResultCtx()
            {
                Fudousan = tjfvm.SourceData,
                IsContinue = tjfvm.IsRenzokuSakusei
            };
        }

        /// <summary>
        /// 不動産情報を編集して画面を作成、IDを指定
        /// </summary>
        /// <param name="toukijohoID"></param>
        /// <returns></returns>
        public bool EditEntry(string toukijohoID)
        {
            // ret becomes true only when the dialog is accepted and saved, or when ShowToukibo
            // reports an accepted import.
            bool ret = false;
            try
            {
                // A missing id or failed lookup gives null, and the method returns false without
                // taking a lock.
                ToukiJohoFudousanVM tjfvm = GetToukiJohoFudousanVM(toukijohoID);
                if (tjfvm != null)
                {
                    // The lock key combines Lock_Fudousan, the record id and BukkenId. It is held
                    // for the whole dialog or viewer session and released when the using block
                    // disposes it.
                    string lockId = ToukiJohoLockUtil.GetLockID(LockTarget.Lock_Fudousan, tjfvm.ToukiJohoID, tjfvm.BukkenId);
                    string lockName = lockId;
                    using (IG2ResourceLock lockobj = G2ResourceLockMgr.Instance.GetEditLockObject(lockId, lockName))
                    {
                        // If the lock fails and an error was recorded, that error is thrown into
                        // the catch below, which shows and logs it and returns false.
                        if (!lockobj.LockResource())
                        {
                            Exception ex = lockobj.GetLastError();
                            if (ex != null) throw ex;
                        }

                        //取り込んでいる情報の場合は、Toukibo表示を行う
                        if (tjfvm.ToukiJohoStateKey == enumToukiJohoStatus.WebImported || tjfvm.ToukiJohoStateKey == enumToukiJohoStatus.PDFImported)
                        {
                            // Web- or PDF-imported records open in the external viewer instead of
                            // the edit dialog. ShowToukibo takes its own Lock_Bukken lock while
                            // this Lock_Fudousan lock is still held.
                            ret = ShowToukibo(tjfvm.SourceData);
                        }
                        else
                        {
                            //ウィンドウを作成して表示
                            Window w = tjfvm.CreateWindow();
                            w.ShowDialog();
                            // Only an explicit true DialogResult saves; false or no result leaves
                            // ret false and the table untouched.
                            if (w.DialogResult.HasValue)
                            {
                                if (w.DialogResult.Value)
                                {
                                    SaveFudousanData(tjfvm.SourceData);
                                    ret = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors end as false after being shown and logged. This includes lock errors and
                // any rewrapped viewer error from ShowToukibo that escapes it.
                ret = false;
                MessageBox.Show(ex.Message);
                Log.Write(ex);
            }
            return ret;
        }

        /// <summary>
        /// Yose呼出
        /// </summary>
        /// <returns></returns>
        public bool ShowToukibo(ToukiJohoFudousan data)
        {
            // Returns true only when the viewer left a BukkenWriteIn.xml and ImportWriteIn
            // accepted it; a view with no changes returns false.
            bool ret = false;
            try
            {
                // The lock key uses Lock_Bukken with the record Id and BukkenId. A failed lock
                // throws the exception from GetLastError into the outer catch.
                string lockId = ToukiJohoLockUtil.GetLockID(LockTarget.Lock_Bukken, data.Id, data.BukkenId);
                string lockName = lockId;
                using (IG2ResourceLock lockobj = G2ResourceLockMgr.Instance.GetEditLockObject(lockId, lockName))
                {
                    if (!lockobj.LockResource())
                    {
                        throw lockobj.GetLastError();
                    }

                    //フォルダの取得のみ
                    string syugoDir = G2DataConnectUtil.GetToukiboDataPath("bukken", data.BukkenId);
                    // Both the bukken data folder and its TJSData.zip must exist. If either is
                    // missing, the error ends in a message box, a log entry and false.
                    if (!Directory.Exists(syugoDir))
                    {
                        throw new Exception("データフォルダの取得に失敗しました");
                    }
                    string keyNoszipPath = Path.Combine(syugoDir, "TJSData.zip");
                    if (!File.Exists(keyNoszipPath))
                    {
                        throw new Exception("Zipファイルが見つかりませんでした");
                    }
                    
                    //Zipを解凍
                    using (WorkDirUtil util = new WorkDirUtil())
                    {
                        // The archive is extracted into a "show" folder made by WorkDirUtil, which
                        // is disposed when this using block ends.
                        string input = util.Make("show");
                        //Zipを解凍する
                        try
                        {
                            ZipUtil.ExtractZipAll(keyNoszipPath, input);
                        }
                        catch (Exception ex)
                        {
                            // Extraction errors are rethrown with a prefixed message and reach the
                            // outer catch.
                            throw new Exception("解凍中にエラーが発生しました。\n" + ex.Message);
                        }

                        try
                        {
                            //不要なBukkenWriteIn.xmlがあった場合には消しておく
                            string writeInPath = Path.Combine(input, "BukkenWriteIn.xml");
                            // Failures while copying, including a missing bukken XML, are
                            // swallowed, and the viewer is still launched with whatever the
                            // archive held.
                            try
                            {
                                //物件コピー
                                string copyFrom = Path.Combine(syugoDir, data.BukkenId + ".xml");
                                // The bukken XML kept beside the zip, named BukkenId plus ".xml",
                                // replaces any Bukken.xml taken from the archive.
                                string copyTo = Path.Combine(input, "Bukken.xml");
                                if (File.Exists(copyTo)) File.Delete(copyTo);
                                File.Copy(copyFrom, copyTo);
                                //WriteIn.xmlがあったら消す
                                if (File.Exists(writeInPath)) File.Delete(writeInPath);

                                //一棟情報がある場合はそのパスを取得する
                                try
                                {
                                    // The first "一棟リンク" element's value names an Ittou entry, and
                                    // its XML is copied in as Ittou.xml. For example, the value
                                    // "123" copies "123.xml" from the "Ittou" data folder for
                                    // "123".
                                    XDocument bukkenxml = XDocument.Load(copyTo);
                                    if (bukkenxml != null)
                                    {
                                        string ittouBangou = string.Empty;
                                        foreach (XElement ele in bukkenxml.Descendants("一棟リンク"))
                                        {
                                            ittouBangou = ele.Value;
                                            break;
                                        }

                                        //一棟情報がある場合
                                        if (!string.IsNullOrEmpty(ittouBangou))
                                        {
                                            //ソースのパス作成
                                            string syugoDirIttou = G2DataConnectUtil.GetToukiboDataPath("Ittou", ittouBangou);
                                            string fromIttouPath = Path.Combine(syugoDirIttou, ittouBangou + ".xml");

                                            //ターゲットのパス
                                            string toIttouPath = Path.Combine(input, "Ittou.xml");
                                            if (File.Exists(toIttouPath)) File.Delete(toIttouPath);

                                            //コピー
                                            File.Copy(fromIttouPath, toIttouPath);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                            catch
                            {
                            }

                            //プロセス開始
                            string exePath = GetStartAppPath;
                            // The arguments are built as one string that is later wrapped in /Cmd;
                            // each option starts with a space so the options stay separated.
                            string args = "";

                            //物件管理であることを伝える
                            args += " /boxtype=\"BukkenBox\"";

                            //WORKフォルダを伝える
                            args = args + " /boxdir=\\\"" + input + "\\\"";

                            //初期表示物件画面を設定
                            args = args + " /SelectedMaterial=" + GetSelectedMaterialType(data);

                            // The command line is the profile's "Viewer" arguments, then /Wait,
                            // then a quoted /Cmd holding /boxtype, /boxdir and /SelectedMaterial.
                            // The work folder is wrapped in backslash-escaped quotes because it
                            // sits inside /Cmd: input C:\w\show gives /boxdir=\"C:\w\show\".
                            Process p = Process.Start(exePath, G2DataConnectUtil.GetLoadProfileAppArgs("Viewer") + " /Wait /Cmd=\"" + args + "\"");
                            // The calling thread blocks until the viewer exits, and both the
                            // bukken lock and the work folder stay in place for that time.
                            p.WaitForExit();

                            // The viewer signals changes by leaving BukkenWriteIn.xml in the work
                            // folder. Any earlier copy was removed before launch, unless the copy
                            // step above failed first.
                            if (File.Exists(writeInPath))
                            {
                                // The import receives the bukken id, the work folder holding the
                                // viewer's output, and this manager instance.
                                bool writein = BukkenWriteIn.Instance.ImportWriteIn(data.BukkenId, input, this);
                                if (writein)
                                {
                                    try
                                    {
                                        // The new zip is written to a temporary file first and
                                        // only then replaces the old one, so a failure inside
                                        // CreateZipFile932 keeps the old archive. That failure is
                                        // only logged, and true is still returned.
                                        string tmpZipPath = keyNoszipPath + ".tmp";
                                        if (File.Exists(tmpZipPath)) File.Delete(tmpZipPath);
                                        ZipUtil.CreateZipFile932(tmpZipPath, input, string.Empty);
                                        // File.Replace swaps the finished temporary zip in for
                                        // TJSData.zip; with a null backup path, no backup copy is
                                        // written.
                                        File.Replace(tmpZipPath, keyNoszipPath, null);
                                    }
                                    catch (Exception exSave)
                                    {
                                        Log.Write(exSave);
                                    }
                                    ret = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors from copying, launching or importing are rewrapped with a
                            // prefix, then shown and logged by the outer catch.
                            throw new Exception("表示中にエラーが発生しました。\n" + ex.Message);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Log.Write(ex);
            }
            return ret;
        }

        /// <summary>
        /// ToukiJohoFudousanVMを作成する
        /// </summary>
        /// <param name="toukijohoID"></param>
        public ToukiJohoFudousanVM GetToukiJohoFudousanVM(string toukijohoID)
        {
            // A lookup error and a missing id both give null.
            try
            {
                ToukiJohoFudousan data = GetToukiJohoFudousan(toukijohoID);
                if (data != null)
                {
                    return new ToukiJohoFudousanVM(data);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// 登記情報不動産情報IDから、登記データ(TJSDATA)を取得
        /// </summary>
        /// <param name="toukijohoID"></param>
        /// <returns></returns>
        public ExternalAccess.XmlAccessor.DoCmd.CommonDataAccessor GetToukiboData(string toukijohoID)
        {
            // A missing record gives null. Otherwise, a missing folder or zip raises an exception
            // from GetBukkenKanri to the caller.
            ToukiJohoFudousan data = GetToukiJohoFudousan(toukijohoID);
            if (data == null) return null;
            // A record whose BukkenId is "0" still reaches GetBukkenKanri, where the folder check
            // for that id decides the outcome.
            return GetBukkenKanri(data.BukkenId);
        }


        /// <summary>
        /// 物件管理IDから、登記データ(TJSDATA)を取得
        /// </summary>
        /// <param name="bukkenID"></param>
        /// <returns></returns>
        public ExternalAccess.XmlAccessor.DoCmd.CommonDataAccessor GetBukkenKanri(string bukkenID)
        {
            //フォルダの取得のみ
            string syugoDir = G2DataConnectUtil.GetToukiboDataPath("bukken", bukkenID);
            // Unlike ShowToukibo, a missing folder or zip is thrown to the caller rather than
            // shown.
            if (!Directory.Exists(syugoDir))
            {
                throw new Exception("データフォルダの取得に失敗しました");
            }
            string keyNoszipPath = Path.Combine(syugoDir, "TJSData.zip");
            if (!File.Exists(keyNoszipPath))
            {
                throw new Exception("Zipファイルが見つかりませんでした");
            }

            //Zipを解凍
            using (WorkDirUtil util = new WorkDirUtil())
            {
                // The archive is unpacked into a "get" work folder in the same way ShowToukibo
                // does it.
                string input = util.Make("get");
                //Zipを解凍する
                try
                {
                    ZipUtil.ExtractZipAll(keyNoszipPath, input);
                }
                catch (Exception ex)
                {
                    throw new Exception("解凍中にエラーが発生しました。\n" + ex.Message);
                }

                // These copy steps mirror ShowToukibo but leave any BukkenWriteIn.xml in place.
                // Failures are swallowed, and loading continues with the archive's own files.
                try
                {
                    //物件コピー
                    string copyFrom = Path.Combine(syugoDir, bukkenID + ".xml");
                    string copyTo = Path.Combine(input, "Bukken.xml");
                    if (File.Exists(copyTo)) File.Delete(copyTo);
                    File.Copy(copyFrom, copyTo);

                    //一棟情報がある場合はそのパスを取得する
                    try
                    {
                        XDocument bukkenxml = XDocument.Load(copyTo);
                        if (bukkenxml != null)
                        {
                            string ittouBangou = string.Empty;
                            foreach (XElement ele in bukkenxml.Descendants("一棟リンク"))
                            {
                                ittouBangou = ele.Value;
                                break;
                            }

                            //一棟情報がある場合
                            if (!string.IsNullOrEmpty(ittouBangou))
                            {
                                //ソースのパス作成
                                string syugoDirIttou = G2DataConnectUtil.GetToukiboDataPath("Ittou", ittouBangou);
                                string fromIttouPath = Path.Combine(syugoDirIttou, ittouBangou + ".xml");

                                //ターゲットのパス
                                string toIttouPath = Path.Combine(input, "Ittou.xml");
                                if (File.Exists(toIttouPath)) File.Delete(toIttouPath);

                                //コピー
                                File.Copy(fromIttouPath, toIttouPath);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                catch
                {
                }

                // Any error while loading or mapping is logged and the method returns null.
                // Returning from inside the using block still disposes the work folder object.
                try
                {
                    //アプリケーションデータ
                    BukkenBox tjsdata = new BukkenBox();
                    //XMLをロード
                    tjsdata.Load(input);

                    //登記情報Yose用データ
                    CommonDataAccessor cda = new CommonDataAccessor();
                    //物件情報
                    TkrBukkenData bd = tjsdata.BukkenData;

                    // An unrecognised BukkenType string falls back to Toti, which also makes Bango
                    // use Chiban rather than KaokuBangou.
                    BukkenType bukkenType = BukkenType.Toti;
                    switch (bd.Key.BukkenType)
                    {
                        case "土地":
                            bukkenType = BukkenType.Toti;
                            break;
                        case "建物":
                            bukkenType = BukkenType.Tatemono;
                            break;
                        case "区分":
                            bukkenType = BukkenType.Kubun;
                            break;
                    }

                    //物件情報をYoseにコピー
                    //物件
                    BukkenAccessor acBukken = new BukkenAccessor()
                    {
                        //物件区分
                        Type = bukkenType,
                        //所在
                        Syozai = bd.Hyoudaibu.Syozai,
                        //地番or家屋番号
                        Bango = (bukkenType == BukkenType.Toti) ? bd.Hyoudaibu.Chiban : bd.Hyoudaibu.KaokuBangou,
                        //評価額
                        Hyokagaku = ConvertToMoneyDecimal(bd.Hyoudaibu.Hyoukagaku),
                        //地目
                        Timoku = bd.Hyoudaibu.Chimoku,
                        //地積
                        Tiseki = bd.Hyoudaibu.Chiseki,
                        //種類
                        Syurui = bd.Hyoudaibu.Syurui,
                        //構造
                        Kozo = bd.Hyoudaibu.Kouzou,
                        //床面積
                        Yukamenseki = bd.Hyoudaibu.Yukamenseki,
                        //管轄法務局
                        KankatsuHomukyoku = bd.Key.Houmukyoku,
                        //建物番号
                        TatemonoBango = bd.Hyoudaibu.TatemonoBangou,
                        //不動産番号
                        FudosanBango = bd.Hyoudaibu.FudousanBangou,
                    };

                    //付属建物
                    foreach (TkrFuzokuTatemono fuzoku in tjsdata.BukkenData.Hyoudaibu.FuzokuTatemonoList)
                    {
                        // Each attached building becomes one FuzokuAccessor, and its money text is
                        // parsed by ConvertToMoneyDecimal.
                        acBukken.FuzokuList.Add(new FuzokuAccessor()
                        {
                            Fugo = fuzoku.Fugou,
                            Syurui = fuzoku.Syurui,
                            Kozo = fuzoku.Kouzou,
                            Yukamenseki = fuzoku.Yukamenseki,
                            Hyokagaku = ConvertToMoneyDecimal(fuzoku.Hyoukagaku)
                        });
                    }

                    //敷地権
                    foreach (TkrShikichiken shikichiken in tjsdata.BukkenData.Hyoudaibu.ShikichikenList)
                    {
                        // Each site-right entry is copied field by field, in list order;
                        // unparsable money text becomes 0.
                        acBukken.SikitikenList.Add(new SikitikenAccessor()
                        {
                            Fugo = shikichiken.Fugou,
                            SyozaiTiban = shikichiken.SyozaiChiban,
                            Timoku = shikichiken.Chimoku,
                            Tiseki = shikichiken.Chiseki,
                            Syurui = shikichiken.Syurui,
                            Wariai = shikichiken.Wariai,
                            Hyokagaku = ConvertToMoneyDecimal(shikichiken.Hyoukagaku)
                        });
                    }

                    //付属建物の敷地権
                    foreach (TkrFuzokuShikichiken shikichiken in tjsdata.BukkenData.Hyoudaibu.FuzokuShikichikenList)
                    {
                        // Entries for attached buildings also keep FuzokuFugou, linking each one
                        // to its building's Fugo.
                        acBukken.FuzokuSikitikenList.Add(new FuzokuSikitikenAccessor()
                        {
                            FuzokuFugo = shikichiken.FuzokuFugou,
                            Fugo = shikichiken.Fugou,
                            SyozaiTiban = shikichiken.SyozaiChiban,
                            Timoku = shikichiken.Chimoku,
                            Tiseki = shikichiken.Chiseki,
                            Syurui = shikichiken.Syurui,
                            Wariai = shikichiken.Wariai,
                            Hyokagaku = ConvertToMoneyDecimal(shikichiken.Hyoukagaku)
                        });
                    }

                    //評価額の計算
                    decimal hyokagaku = 0;
                    // Hyokagaku was already set through ConvertToMoneyDecimal. This plain TryParse
                    // overwrites it only when the raw text parses unchanged; text ending in "円"
                    // fails here and keeps the converted value.
                    if (decimal.TryParse(bd.Hyoudaibu.Hyoukagaku, out hyokagaku))
                    {
                        acBukken.Hyokagaku = hyokagaku;
                    }
                    //区分建物の場合は一棟情報を使用
                    if (bukkenType == BukkenType.Kubun)
                    {
                        // Only for Kubun are the Ittou values read from bd.Ittou. A null bd.Ittou
                        // at this point ends in the catch below, and the method returns null.
                        acBukken.Ittou = new IttouAccessor();
                        acBukken.Ittou.Syozai = bd.Ittou.BukkenData.Hyoudaibu.Syozai;
                        acBukken.Ittou.Bango = bd.Ittou.IttouTatemonoBangou;
                        acBukken.Ittou.Kozo = bd.Ittou.IttouKouzou;
                        acBukken.Ittou.Yukamenseki = bd.Ittou.IttouYukamenseki;
                    }

                    // BukkenList receives exactly one bukken per call.
                    cda.BukkenList.Add(acBukken);

                    //甲区の共有者情報をコピー
                    try
                    {
                        // Owners from the 甲区 summary are added first, then the people from each 乙区
                        // entry; the two sets are not checked against each other for duplicates.
                        TkrKoukuSummary koukuSummay = bd.MakeKoukuSummary();
                        foreach (TkrSyoyuusya syoyuusya in koukuSummay.SyoyuusyaTable)
                        {
                            cda.KanyosyaList.Add(new KanyosyaAccessor()
                            {
                                Name = syoyuusya.Name,
                                Address = syoyuusya.Address
                            });
                        }
                    }
                    catch
                    {
                    }

                    //乙区の共有者情報をコピー
                    try
                    {
                        // A failure while building the 乙区 summary drops only those people; the
                        // entries already in the list stay.
                        TkrOtsukuSummary otsukuSummay = bd.MakeOtsukuSummary();
                        foreach (TkrToukiSummary toukiSummay in otsukuSummay.ToukiSummary)
                        {
                            foreach (TkrHitoProxy hito in toukiSummay.HitoList)
                            {
                                cda.KanyosyaList.Add(new KanyosyaAccessor()
                                {
                                    Name = hito.Name,
                                    Address = hito.Address
                                });
                            }
                        }
                    }
                    catch
                    {
                    }

                    //所有者情報があれば設定 これは、Web取り込みの場合に入る
                    try
                    {
                        // A Syoyuusya.xml entry is added only if no existing entry has both the
                        // same Name and the same Address. An element missing Name or Address
                        // throws, which stops the remaining entries but keeps those already added.
                        string stoyuusyaPath = Path.Combine(input, "Syoyuusya.xml");
                        if (File.Exists(stoyuusyaPath))
                        {
                            //所有者情報取得
                            XDocument syoyuusyaxml = XDocument.Load(stoyuusyaPath);
                            foreach (XElement ele in syoyuusyaxml.Descendants("Syoyuusya"))
                            {
                                //内容
                                string name = ele.Element("Name").Value;
                                string jusyo = ele.Element("Address").Value;

                                bool isFind = false;
                                foreach (ExternalAccess.XmlAccessor.DoCmd.KanyosyaAccessor contents in cda.KanyosyaList)
                                {
                                    if (contents.Name.Equals(name) && contents.Address.Equals(jusyo))
                                    {
                                        isFind = true;
                                        break;
                                    }
                                }

                                if (!isFind)
                                {
                                    cda.KanyosyaList.Add(new KanyosyaAccessor()
                                    {
                                        Name = name,
                                        Address = jusyo
                                    });
                                }
                            }
                        }
                    }
                    catch
                    {
                    }

                    // The accessor holds one bukken plus every collected person; the temporary
                    // folder is left behind once the using block ends.
                    return cda;
                }
                catch (Exception ex)
                {
                    Log.Write(ex);
                }
            }
            return null;
        }

        /// <summary>
        /// YoseのMoney形式に変換
        /// </summary>
        /// <param name="val"></param>
        private decimal ConvertToMoneyDecimal(string val)
        {
            // After the width conversion, "円", backslash and "￥" are removed and the rest is
            // parsed. Text that reads "1,200円" after conversion ends as 1200, and unparsable text
            // gives 0.
            decimal result = 0;
            string tmp = StringUtility.ZenkakuToHankaku(val);
            //Money形式の場合の値を除去
            tmp = tmp.Replace("円", string.Empty);
            tmp = tmp.Replace("\\", string.Empty);
            tmp = tmp.Replace("￥", string.Empty);
            if (decimal.TryParse(tmp, out result))
            {
                return result;
            }
            return 0;
        }

        /// <summary>
        /// TJSYoseを使って、法務局に接続を行う
        /// </summary>
        public bool NavigateTo(List<ToukiJohoFudousan> datas)
        {
            // Setting IsDelete to false keeps the navigate work folder after disposal; the finally
            // block below blanks the credentials stored in it.
            using (WorkDirUtil util = new WorkDirUtil())
            {
                //ワーク対策用コード
                util.IsDelete = false;

                //作成するワーク
                string workPath = util.Make("navigate");
                // lockObjs collects only the locks that were acquired. The finally block releases
                // and disposes each of them on every exit path, including early returns.
                List<IG2ResourceLock> lockObjs = new List<IG2ResourceLock>();
                try
                {
                    //ロック対象するもの
                    List<ToukiJohoFudousan> lockTargets = new List<ToukiJohoFudousan>();
                    foreach (ToukiJohoFudousan tjf in datas)
                    {
                        //ロックID
                        string lockId = ToukiJohoLockUtil.GetLockID(LockTarget.Navigator_Fudousan, tjf.Id, tjf.BukkenId);
                        string lockName = lockId;
                        IG2ResourceLock lockObj = G2ResourceLockMgr.Instance.GetEditLockObject(lockId, lockName);
                        // A record whose lock fails is skipped, with a message when an error is
                        // available, and the loop goes on. Only locked records are sent in the
                        // request.
                        if (lockObj.LockResource())
                        {
                            lockObjs.Add(lockObj);
                            lockTargets.Add(tjf);
                        }
                        else
                        {
                            Exception ex = lockObj.GetLastError();
                            if (ex != null)
                            {
                                MessageBox.Show(ex.Message);
                                Log.Write(ex);
                            }
                        }
                    }

                    //対象なし
                    if (lockTargets.Count == 0)
                    {
                        // This return, like the later ones inside the try, still runs the finally
                        // block.
                        return false;
                    }

                    //LToukiboデータ
                    string outputSrc = Path.Combine(workPath, "SeikyuuSession.xml");
                    //VM作成
                    ToukiboKinkoVM kinkovm = ToukiboKinkoVM.Create(lockTargets.ToArray());

                    //認証情報がそろっていない場合はここで取る
                    if (kinkovm == null) return false;

                    //ダイアログ表示が必要な場合
                    if (kinkovm.IsMustShowDialog)
                    {
                        // The dialog appears only when the view model requires it. Accepting saves
                        // the credentials through Save, while cancelling or closing without a
                        // result returns false.
                        ToukiboIDPwdSelectorDialog dlg = kinkovm.CreateWindow();
                        dlg.ShowDialog();
                        if (dlg.DialogResult.HasValue)
                        {
                            if (dlg.DialogResult.Value)
                            {
                                //保存しておく
                                kinkovm.Save();
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    //データのチェック
                    string id = string.Empty;
                    string pwd = string.Empty;
                    // If reading LoginID or Password throws, the value stays empty, and the check
                    // below reports it as missing input.
                    try
                    {
                        id = kinkovm.LoginID;
                        pwd = kinkovm.Password;
                    }
                    catch
                    {
                    }

                    if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(pwd))
                    {
                        MessageBox.Show("ログインIDまたはパスワードが未入力のため、処理を中断しました。");
                        return false;
                    }

                    //TJSYoseが読む込む情報の内容
                    XDocument document = CreateLToukiboXml(lockTargets, kinkovm);
                    // A null document skips the save, but the navigator is still launched, and
                    // NavigateWriteIn later reads the same path.
                    if (document != null)
                    {
                        document.Save(outputSrc);
                    }

                    //プロセス開始
                    string exePath = GetStartAppPath;
                    string args = "";

                    //フォルダを指定
                    args += " /Folder=\\\"" + workPath + "\\\"";

                    //Profileの補正情報があれば適用する
                    IKVBag currentSetting = G2DataConnectUtil.GetLoadProfileSetting();
                    // The profile flag "nogaiji" set to "1" adds /gaiji=no, and "nobukkensearch"
                    // set to "1" adds /bukkensearch="0". Any other value, or a missing setting
                    // bag, adds nothing.
                    if (currentSetting != null)
                    {
                        if (currentSetting["nogaiji"] == "1")
                        {
                            args += " /gaiji=no";
                        }

                        if (currentSetting["nobukkensearch"] == "1")
                        {
                            args += " /bukkensearch=\"0\"";
                        }
                    }

                    // The same /Wait and /Cmd nesting as in ShowToukibo is used, here with the
                    // profile's "Navigator" arguments and /Folder.
                    Process p = Process.Start(exePath, G2DataConnectUtil.GetLoadProfileAppArgs("Navigator") + " /Wait /Cmd=\"" + args + "\"");
                    p.WaitForExit();

                    //BukkenWDataが作成されている場合は書き込みを行います。
                    bool writein = BukkenWriteIn.Instance.NavigateWriteIn(outputSrc, this);
                    // A false write-in result falls through to the final return false after the
                    // finally block has run.
                    if (writein)
                    {
                        return writein;
                    }
                }
                catch (Exception erm)
                {
                    // Exceptions are rethrown to the caller; the finally block still clears the
                    // credentials and releases the locks first.
                    throw erm;
                }
                finally
                {
                    // The kept work folder must not hold the login ID or password.
                    try
                    {
                        string sessionPath = Path.Combine(workPath, "SeikyuuSession.xml");
                        if (File.Exists(sessionPath))
                        {
                            XDocument saved = XDocument.Load(sessionPath);
                            // Every UserID and Password element anywhere in the session file is
                            // emptied and the file is saved again. Errors here are ignored so that
                            // lock release still runs.
                            foreach (XElement ele in saved.Descendants("UserID").Concat(saved.Descendants("Password")))
                            {
                                ele.Value = string.Empty;
                            }
                            saved.Save(sessionPath);
                        }
                    }
                    catch
                    {
                    }

                    //ロックを解除
                    foreach (IG2ResourceLock lockobj in lockObjs)
                    {
                        try
                        {
                            // Each lock is unlocked and disposed in its own try, so a failure on
                            // one does not leave the rest locked.
                            lockobj.UnlockResource();
                            lockobj.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 登記情報XMLを作成
        /// </summary>
        /// <returns></returns>
        private XDocument CreateLToukiboXml(List<ToukiJohoFudousan> datas, ToukiboKinkoVM kinkovm)
        {
            //XMLのひな形を作成
            XDocument document = new XDocument();
            // The skeleton is a SeikyuuSession root with State "Miseikyuu", ServiceKubun
            // "Fudousan" and an empty Requests element to be filled below.
            document.Add(
                new XElement("SeikyuuSession",
                    new XElement("State", "Miseikyuu"),
                    new XElement("ServiceKubun", "Fudousan"),
                    new XElement("Requests")));

            //Requestに情報を突っ込んでいく
            foreach (ToukiJohoFudousan Data in datas)
            {
                // One SeikyuuCtx is appended per record, in list order, to the single Requests
                // element.
                document.Descendants("Requests").ElementAt(0).Add(
                CreateLToukiboRequestXElement(Data, kinkovm));
            }

            return document;
        }

        /// <summary>
        /// 登記情報XMLのRequest
        /// </summary>
        /// <returns></returns>
        private XElement CreateLToukiboRequestXElement(ToukiJohoFudousan data, ToukiboKinkoVM kinkovm)
        {
            // Tuusuu "0" gives WithSyoukaiBangou false and any other value gives true. Heisa "0"
            // gives false, and anything else, including empty text, gives true. TibanCode and
            // ImportDataPath stay empty. The credentials are written as text and later blanked by
            // NavigateTo's finally block.
            XElement element = new XElement(
                    "SeikyuuCtx",
                    new XElement("SeikyuuID", data.Id),
                    new XElement("WithSyoukaiBangou", data.Tuusuu == "0" ? "false" : "true"),
                    new XElement("ServiceKubun", "Fudousan"),
                    new XElement("UserAccount",
                        new XElement("UserAccountType", kinkovm.Kubun),
                        new XElement("UserID", kinkovm.LoginID),
                        new XElement("Password", kinkovm.Password)),
                    new XElement("FudousanJikou",
                        new XElement("Heisa", data.Heisa == "0" ? "false" : "true"),
                        new XElement("Syurui", ToLToukiboReqSyurui(data)),
                        new XElement("FudousanKind", ToLToukiboReqFudousanKind(data)),
                        new XElement("SyozaiCtx",
                            new XElement("SyozaiText", data.Syozai),
                            new XElement("TibanCode", "")),
                        new XElement("ChibanOrKaoku", data.ChibanOrKaoku),
                        new XElement("Kyoutan", ToLToukiboReqKyoutan(data)),
                        new XElement("Shintaku", ToLToukiboReqShintaku(data)),
                        new XElement("Tuusuu", data.Tuusuu)),
                    new XElement("ImportDataPath", ""));
            return element;
        }

        /// <summary>
        /// データの内容を登記情報タイプに変換
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string ToLToukiboReqSyurui(ToukiJohoFudousan data)
        {
            // Six display names map to request codes, and any other value, including empty text,
            // is sent as "ZenbuJikou".
            switch (data.SyuruiFull)
            {
                case "全部事項":
                    return "ZenbuJikou";

                case "所有者事項":
                    return "SyoyuusyaJikou";

                case "地図":
                    return "Chizu";

                case "土地所在図／地積測量図":
                    return "Syozaizu";

                case "地役権図面":
                    return "ChiekikenZumen";

                case "建物図面／各階平面図":
                    return "TatemonoZumen";
            }

            return "ZenbuJikou";
        }

        /// <summary>
        /// データの内容を登記情報タイプに変換
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string ToLToukiboReqFudousanKind(ToukiJohoFudousan data)
        {
            // Anything other than "土地" or "建物" is sent as "Tochi".
            switch (data.FudousanKind)
            {
                case "土地":
                    return "Tochi";
                case "建物":
                    return "Tatemono";
            }

            return "Tochi";
        }

        /// <summary>
        /// データの内容を登記情報タイプに変換
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string ToLToukiboReqKyoutan(ToukiJohoFudousan data)
        {
            // The stored codes "0", "1" and "2" map to No, Yes and Present. Any other value, such
            // as empty text, is sent as "No".
            switch (data.Kyoutan)
            {
                case "0":
                    return "No";
                case "1":
                    return "Yes";
                case "2":
                    return "Present";
            }

            return "No";
        }

        /// <summary>
        /// データの内容を登記情報タイプに変換
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string ToLToukiboReqShintaku(ToukiJohoFudousan data)
        {
            // Uses the same code mapping as ToLToukiboReqKyoutan, applied to Sintaku.
            switch (data.Sintaku)
            {
                case "0":
                    return "No";
                case "1":
                    return "Yes";
                case "2":
                    return "Present";
            }

            return "No";
        }


        /// <summary>
        /// 不動産削除
        /// </summary>
        /// <param name="toukijohoID"></param>
        /// <param name="isForceDelete"></param>
        /// <returns></returns>
        public bool DeleteEntry(string toukijohoID, bool isForceDelete)
        {
            // Any error, including a lookup that finds nothing, is logged and the method returns
            // false without a message.
            try
            {
                //不動産の一覧と物件情報の一覧を取得
                ToukiJohoFudousan data = new ToukiJohoFudousan();
                data = GetToukiJohoFudousan(toukijohoID);
                if (data != null)
                {
                    // Unless forced, an imported record is refused with false before any lock is
                    // attempted.
                    if (!isForceDelete && data.IsImported) return false;
                    //ロック
                    string lockId = ToukiJohoLockUtil.GetLockID(LockTarget.Lock_Fudousan, data.Id, string.Empty);
                    string lockName = lockId;
                    using (IG2ResourceLock lockobj = G2ResourceLockMgr.Instance.GetEditLockObject(lockId, lockName))
                    {
                        if (!lockobj.LockResource())
                        {
                            Exception ex = lockobj.GetLastError();
                            if (ex != null)
                            {
                                MessageBox.Show(ex.Message);
                                throw ex;
                            }
                        }
                    }

                    // Single quotes in the id are doubled for the SQL literal, so the id O'1
                    // becomes 'O''1'. The result of Execute is returned as is.
                    string deleteSql = "DELETE FROM " + TABLE_NAME + " WHERE Id='" + toukijohoID.Replace("'", "''") + "'";
                    return ExecuteToukiJohoDB(deleteSql);
                }
                // Reaching this line means no record was found; the thrown message carries the id
                // into the log.
                throw new Exception("対象となる情報を取得できなかったため、削除を中断します。ID:" + toukijohoID);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
            return false;
        }


        /// <summary>
        /// TJSYose起動パス
        /// </summary>
        /// <returns></returns>
        public string GetStartAppPath
        {
            get
            {
                try
                {
                    // Errors from the profile lookup give an empty string, which ShowToukibo and
                    // NavigateTo then pass to Process.Start as the program path.
                    return G2DataConnectUtil.GetLoadProfileProgramPath();
                }
                catch
                {
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 不動産情報データと比較する際に、初画面表示する画面を合わせる
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string GetSelectedMaterialType(ToukiJohoFudousan data)
        {
            // Maps the record's SyuruiFull to the viewer's initial SelectedMaterial. The two
            // combined names are shortened, and any other value selects "取込PDF".
            switch (data.SyuruiFull)
            {
                case "全部事項": return "全部事項";
                case "所有者事項": return "所有者事項";
                case "地図": return "地図";
                case "土地所在図／地積測量図": return "所在図";
                case "地役権図面": return "地役権図面";
                case "建物図面／各階平面図": return "建物図面";
                default:
                    //取込PDFモード
                    return "取込PDF";
            }
        }
        #endregion

        #region プライベートメソッド

        #endregion

        /// <summary>
        /// One static logger is shared by all instances and used by every method here that logs.
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(ToukiJohoFudousanManager));
    }

}
