/*
 * Builds an export ZIP from a list of source files and manages the temporary work directories used
 * to create and extract ZIPs. ShikibetsuExporter.Run registers each path in ShikibetsuExportCtx
 * and numbers the paths with Prepare. It then groups them by the 14-character time in the file
 * name and by KankeiYoshikiKubun into ShikibetsuItemExporter objects. Each group writes its files,
 * a stylesheet and info.xml into its own ZipWorkDirTransaction and zips them into the outer work
 * directory. The outer run adds export.xml listing every group and zips that whole directory to
 * OutputZipPath; each work directory is deleted when its transaction is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.Util.Zip;
using Legal.FENROBEX.Tokinet.DataModel;
using System.IO;
using Legal.Sikibetu.Util;
using Legal.Sikibetu.ExportData.Model;
using System.Windows;
using JalsaLia.UI.Core.Util;


namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    /// <summary>
    /// 出力ZIP生成時のディレクトリ管理クラス
    /// </summary>
    public class ZipWorkDirTransaction : IDisposable
    {
        private HashSet<string> _WorkDirs = new HashSet<string>();

        /// <summary>
        /// Once set, WorkDirPath returns an empty string and any later Dispose call does nothing.
        /// </summary>
        private bool disposed = false;

        private static JalsaLia.Util.Logging.ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(ZipWorkDirTransaction));


        /// <summary>
        /// デストラクター
        /// </summary>
        ~ZipWorkDirTransaction()
        {
            // Runs with disposing false, so finalization only marks the instance disposed; the
            // directory is deleted only through an explicit Dispose call.
            Dispose(false);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Only the explicit Dispose path removes the directory.
                if (disposing)
                {
                    RemoveWorkDir();
                }
                disposed = true;
            }
        }

        /// <summary>
        /// 作業ディレクト
        /// </summary>
        private string _workDirPath = string.Empty;
        public string WorkDirPath
        {
            get
            {
                if (disposed)
                {
                    return String.Empty;
                }
                // Created lazily on first read: each instance gets its own folder under the user
                // temp path, named by a GUID without hyphens, so nested transactions such as the
                // group and outer ones in ShikibetsuExporter do not share a directory.
                if (string.IsNullOrEmpty(this._workDirPath))
                {
                    string path = Path.Combine(Path.GetTempPath(), "Legal", "LTApps", "ExchangerWork", Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(path);
                    _workDirPath = path;
                }
                return this._workDirPath;
            }
        }

        /// <summary>
        /// ワークディレクトリ削除
        /// </summary>
        private void RemoveWorkDir()
        {
            // Nothing to delete if WorkDirPath was never read.
            if (!string.IsNullOrEmpty(this._workDirPath))
            {
                try
                {
                    if (Directory.Exists(this._workDirPath))
                    {
                        Directory.Delete(this._workDirPath, true);
                    }
                }
                catch (Exception exp)
                {
                    // A failed recursive delete, for example when a file is still open, is logged
                    // rather than rethrown; the path is cleared either way.
                    Log.Write(exp);
                }
                this._workDirPath = string.Empty;
            }
        }

        /// <summary>
        /// ワークディレクトリからZIPファイル作成
        /// </summary>
        /// <param name="zipFilePath">出力先ZIPファイル</param>
        public void ToZipFile(string zipFilePath)
        {
            if (string.IsNullOrEmpty(zipFilePath))
            {
                throw new ArgumentNullException("ZipFileパスが設定されていません");
            }
            // An existing target is rejected rather than overwritten, which is why
            // ShikibetsuExporter.Run deletes the old output first. WorkDirPath is read only after
            // these checks, and that read creates an empty work directory if none exists yet.
            if (File.Exists(zipFilePath))
            {
                throw new ArgumentException(zipFilePath + "は既に存在します");
            }

            // ZIPファイル作成
            ZipUtil.CreateZipFile932(zipFilePath, this.WorkDirPath,null);
        }

        /// <summary>
        /// ワークディレクトリからZIPファイル作成
        /// </summary>
        /// <param name="zipFilePath">出力先ZIPファイル</param>
        /// <param name="password">パスワード</param>
        public void ToZipFile(string zipFilePath, string password)
        {
            if (string.IsNullOrEmpty(zipFilePath))
            {
                throw new ArgumentNullException("ZipFileパスが設定されていません");
            }
            if (File.Exists(zipFilePath))
            {
                throw new ArgumentException(zipFilePath + "は既に存在します");
            }

            // ZIPファイル作成
            ZipToolCreateParam param = ZipUtil.GetCreateParam932();
            // Same checks as the overload above; the password is set on the parameter object from
            // GetCreateParam932 and passed to the create call.
            param.Password = password;
            ZipUtil.CreateZipFile932(zipFilePath, this.WorkDirPath,null,param);
        }

        /// <summary>
        /// Extracts into a new GUID-named subfolder of the work directory and returns that folder's
        /// path, so several archives can be extracted in one transaction without colliding. A
        /// missing source file returns an empty string instead of throwing. Extracted files are
        /// removed with the work directory on Dispose.
        /// </summary>
        public string ExtractZip(string zipFilePath)
        {
            if (string.IsNullOrEmpty(zipFilePath))
            {
                throw new ArgumentNullException("ZipFileパスが設定されていません");
            }
            if (File.Exists(zipFilePath))
            {
                var dstPath = Path.Combine(this.WorkDirPath, Guid.NewGuid().ToString("N"));
                ZipUtil.ExtractZipAll(zipFilePath, dstPath);
                return dstPath;
            }
            return String.Empty;
        }

        /// <summary>
        /// Same as above, with the password passed through the parameter object; UnZipPasswordDummy
        /// catches ZipUtil.MyBadPasswordException from this call to retry.
        /// </summary>
        public string ExtractZip(string zipFilePath,string password)
        {
            if (string.IsNullOrEmpty(zipFilePath))
            {
                throw new ArgumentNullException("ZipFileパスが設定されていません");
            }
            if (File.Exists(zipFilePath))
            {
                var dstPath = Path.Combine(this.WorkDirPath, Guid.NewGuid().ToString("N"));
                ZipToolCreateParam param = ZipUtil.GetCreateParam932();
                param.Password = password;
                ZipUtil.ExtractZipAll(zipFilePath, dstPath, param);
                return dstPath;
            }
            return String.Empty;
        }

        /// <summary>
        /// Deletes the work directory and suppresses the finalizer, which would have nothing left
        /// to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// One queued source file: its position number, the ZIP name derived from it, a kind taken from
    /// the file name, and an optional link to another item's number.
    /// </summary>
    class ExportShikibetsuItem
    {
        /// <summary>
        /// Stays -1 until Prepare assigns the 1-based position.
        /// </summary>
        private int _no = -1;
        private String _zfname = String.Empty;
        private string _srcfile = string.Empty;

        public void SetNoAndZipFileName(int no)
        {
            var username = "Export";
            this._no = no;
            // No 12 gives Tuuban "012" and ZipFileName "012Export.zip". Numbers above 999 just
            // widen, so 1234 gives "1234".
            this._zfname = string.Format("{0:D3}{1:0,60}.zip", no, username);
        }

        public int No { get { return this._no; } }

        /// <summary>
        /// This is also the value another item stores in its KanrenTuuban when the two are linked.
        /// </summary>
        public string Tuuban { get { return string.Format("{0:D3}", this._no);} }

        public string KanrenTuuban { get; set; }

        public string ZipFileName { get { return this._zfname; } }

        public string KankeiYoshikiKubun { get; set; }

        public string SrcFileName
        {
            get { return this._srcfile; }
            set {
                // Matching ignores case and scans the whole path in the order offerform,
                // claimform, rightspecific, so the first match wins:
                // "a_claimform_rightspecific.xml" gets "2". A name with none of them leaves
                // KankeiYoshikiKubun unchanged (null for a new item). A null value throws
                // NullReferenceException at ToLower.
                var name = value;
                if (name.ToLower().Contains("offerform"))
                {
                    KankeiYoshikiKubun = "1";
                }
                else if (name.ToLower().Contains("claimform"))
                {
                    KankeiYoshikiKubun = "2";
                }
                else if (name.ToLower().Contains("rightspecific"))
                {
                    KankeiYoshikiKubun = "3";
                }
                this._srcfile = name;
            }
        }

        public string TimeByFileName
        {
            get { 
                // Only the file name part is used, so underscores in folder names do not affect
                // the result.
                var name = Path.GetFileName(SrcFileName);
                // Takes the 14 characters after the file name's first underscore, e.g. "x_12345678901234.xml"
                // gives "12345678901234". With no underscore, IndexOf returns -1, so counting
                // starts at the beginning. Fewer than 14 characters left throws
                // ArgumentOutOfRangeException.
                name = name.Substring(name.IndexOf("_")+1);
                name = name.Substring(0,14);
                return name;
            }
        }


    }

    /// <summary>
    /// Holds the queued items in insertion order together with the output path. Prepare must run
    /// after all AddItem calls, because it fixes each item's number and ZIP name from its list
    /// position.
    /// </summary>
    class ShikibetsuExportCtx
    {
        public int ExportShikibetsuItemCount { get { return _items.Count; } }

        private List<ExportShikibetsuItem> _items = new List<ExportShikibetsuItem>();

        public ExportShikibetsuItem AddItem(string filepath)
        {
            var item = new ExportShikibetsuItem();
            // Setting SrcFileName also sets KankeiYoshikiKubun from the path.
            item.SrcFileName = filepath;
            this._items.Add(item);
            return item;
        }

        public ExportShikibetsuItem[] GetExportShikibetsuItems()
        {
            // Returns an array copy, so a loop over it is not disturbed by later AddItem calls.
            return this._items.ToArray();
        }

        /// <summary>
        /// 出力ZIPファイルパス
        /// </summary>
        public string OutputZipPath { get; set; }

        /// <summary>
        /// 出力準備
        /// ・ファイル名決定
        /// </summary>
        public void Prepare()
        {
            if (string.IsNullOrEmpty(this.OutputZipPath))
            {
                throw new ArgumentNullException("出力ZIPファイルが指定されていません");
            }

            // Both checks throw before any number is assigned, so Run fails before any work
            // directory is created.
            if (this.ExportShikibetsuItemCount < 1)
            {
                throw new ArgumentException("Exportする登識が指定されていません");
            }

            // Numbering starts at 1: three items get "001", "002" and "003".
            int no = 0;
            foreach (var item in this._items)
            {
                no++;
                item.SetNoAndZipFileName(no);
            }
        }
    }

    public class ShikibetsuExporter
    {
        private ShikibetsuExportCtx _ctx = new ShikibetsuExportCtx();
        private List<String> _shikibetsuList = new List<string>();
        /// <summary>
        /// One exporter per output group. Run fills it and SaveExportXml reads it to write
        /// export.xml.
        /// </summary>
        private List<ShikibetsuItemExporter> _sList = new List<ShikibetsuItemExporter>();
        public ShikibetsuExporter()
        {
        }

        private ShikibetsuExportCtx Ctx { get { return _ctx; } }

        public List<string> ShikibetsuList
        {
            get { return _shikibetsuList; }
            set { _shikibetsuList = value; }
        }

        /// <summary>
        /// Passed to each group and used there when loading its export info.
        /// </summary>
        public string CategoryID { get; set; }

        public string OutputZipPath { get { return Ctx.OutputZipPath; } set { Ctx.OutputZipPath = value; } }
        /// <summary>
        /// When set, item file names are combined with this folder before being checked or copied;
        /// when empty they are used as given.
        /// </summary>
        public string ShinseiFolder { get; set; }

        public ShoriJokyoKubunStyle KubunStyle { get; set; }


        public void Run()
        {
            foreach (var item in ShikibetsuList)
            {
                _ctx.AddItem(item);
            }
            Ctx.Prepare();
            // The outer work directory collects every group ZIP plus export.xml and is deleted
            // once the final ZIP has been written.
            using (var wd = new ZipWorkDirTransaction())
            {
                foreach (var item in Ctx.GetExportShikibetsuItems())
                {
                    // Stays true unless the item joins an existing group, in which case no new
                    // group is made for it.
                    bool iflag = true;
                    foreach (var exporter in _sList)
                    {
                        // An item whose non-empty file-name time and KankeiYoshikiKubun both equal
                        // a group's is added to that group. For example, two offerform files with
                        // the same 14-character time end up in one ZIP.
                        if (!string.IsNullOrEmpty(exporter.TimeByFileName)
                            && !string.IsNullOrEmpty(item.TimeByFileName) && exporter.TimeByFileName == item.TimeByFileName)
                        {
                            if (exporter.KankeiYoshikiKubun == item.KankeiYoshikiKubun)
                            {
                                var fname = string.IsNullOrEmpty(ShinseiFolder) ? item.SrcFileName : Path.Combine(ShinseiFolder, item.SrcFileName);
                                if (!File.Exists(fname))
                                {
                                    // A missing file is not added to this group; continue moves to
                                    // the next group, and if no group takes the item, a new group
                                    // is made for it.
                                    continue;
                                }
                                exporter.FileList.Add(fname);
                                iflag = false;
                                break;

                            }
                            else
                            {
                                //claim <-> right サポート
                                if (string.IsNullOrEmpty(item.KanrenTuuban) && string.IsNullOrEmpty(exporter.KanrenTuuban))
                                {
                                    // A claimform ("2") item and a rightspecific ("3") group with
                                    // the same time, or the reverse, record each other's numbers
                                    // if neither is linked yet. The item still gets its own group,
                                    // which copies the link below. Example: group 001 of kind "3"
                                    // and item 002 of kind "2" give the group KanrenTuuban "002"
                                    // and the item "001".
                                    if ((item.KankeiYoshikiKubun == "2" && exporter.KankeiYoshikiKubun == "3")
                                        || (item.KankeiYoshikiKubun == "3" && exporter.KankeiYoshikiKubun == "2"))
                                    {
                                        exporter.KanrenTuuban = item.Tuuban;
                                        item.KanrenTuuban = exporter.Tuuban;
                                    }
                                }
                            }
                        }
                    }
                    if (iflag)
                    {
                        // The new group is seeded from this item: its ZIP goes into the outer work
                        // directory under the item's numbered name, and this file is its first
                        // entry.
                        var exec = new ShikibetsuItemExporter();
                        exec.CategoryID = CategoryID;
                        exec.ZipFilePath = Path.Combine(wd.WorkDirPath, item.ZipFileName);
                        exec.ZipFileName = item.ZipFileName;
                        exec.TimeByFileName = item.TimeByFileName;
                        exec.KankeiYoshikiKubun = item.KankeiYoshikiKubun;
                        exec.Tuuban = item.Tuuban;
                        if (!string.IsNullOrEmpty(item.KanrenTuuban))
                        {
                            exec.KanrenTuuban = item.KanrenTuuban;
                        }
                        if (!string.IsNullOrEmpty(ShinseiFolder))
                        {
                            exec.FileList.Add(Path.Combine(ShinseiFolder, item.SrcFileName));
                        }
                        else
                        {
                            exec.FileList.Add(item.SrcFileName);
                        }
                        _sList.Add(exec);
                    }
                }
                // Groups run only after every item is assigned, so each one sees its full file
                // list; KubunStyle is copied to each group just before it runs.
                foreach (var exec in _sList)
                {
                    exec.KubunStyle = KubunStyle;
                    exec.Run();
                }

                // Writing export.xml into the same directory as the group ZIPs packs it with them.
                var xmlPath = Path.Combine(wd.WorkDirPath, "export.xml");
                SaveExportXml(xmlPath);
                if (File.Exists(Ctx.OutputZipPath)) File.Delete(Ctx.OutputZipPath);
                wd.ToZipFile(Ctx.OutputZipPath);
            }
        }
        /// <summary>
        /// Writes one entry per group in creation order, with the group's ZIP name and kind, plus
        /// the linked number only when one was set. The version element is left empty.
        /// </summary>
        private void SaveExportXml(string expXmlPath)
        {
            var xExport = new XElement("export");
            xExport.Add(new XElement("バージョン"));
            xExport.Add(new XElement("データ種類","登記識別関係様式"));

            foreach (var item in _sList)
            {
                var xe = new XElement("登記識別関係様式");
                xe.Add(new XElement("ファイル名", item.ZipFileName));
                xe.Add(new XElement("関係様式区分", item.KankeiYoshikiKubun));
                if (!string.IsNullOrEmpty(item.KanrenTuuban))
                {
                    xe.Add(new XElement("関連通番", item.KanrenTuuban));
                }

                xExport.Add(xe);
            }

            Legal.Tokinet.Exchanger.DataModel.Util.ExchangeUtil.Instance.CreateToFile(xExport, expXmlPath);
        }
    }

    /// <summary>
    /// Builds one group ZIP from FileList inside its own temporary work directory.
    /// </summary>
    class ShikibetsuItemExporter
    {
        IExportInfo info;
        private List<string> _fileList = new List<string>();

        private static JalsaLia.Util.Logging.ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(ShikibetsuItemExporter));

        public string ZipFilePath { get; set; }

        public string ZipFileName { get; set; }

        public string KankeiYoshikiKubun { get; set; }

        public List<string> FileList { get { return _fileList; } }

        public string TimeByFileName { get; set; }

        public string CategoryID { get; set; }

        public string Tuuban { get; set; }
        public string KanrenTuuban { get; set; }

        /// <summary>
        /// 処理状況区分
        /// </summary>
        public ShoriJokyoKubunStyle KubunStyle { get; set; }

        public void Run()
        {
            if (string.IsNullOrEmpty(this.ZipFilePath))
            {
                throw new ArgumentNullException("出力ZIPファイルが指定されていません");
            }

            using (var wd = new ZipWorkDirTransaction())
            {
                foreach (var fnamepath in _fileList)
                {
                    // Files are copied flat by name, so two sources with the same file name make
                    // File.Copy throw because the target already exists.
                    File.Copy(fnamepath, Path.Combine(wd.WorkDirPath, Path.GetFileName(fnamepath)));
                }
                // Export info is loaded from the first file only; an empty FileList throws here.
                var fnamepath1 = _fileList.ElementAt(0);
                info = SikibetuUtility.LoadShikibetsuExportInfo(CategoryID,Path.Combine(wd.WorkDirPath, Path.GetFileName(fnamepath1)));
                // When the loaded info's kind is "1", the count is the number of files in the
                // group; for example, three files give "3".
                if (info.KankeiYoshikiKubun == "1")
                {
                    info.BukkenKensu = this._fileList.Count.ToString();
                }
                var ysuname = info.StyleSheetFileName;
                // The stylesheet named by the info is copied from the latest resource folder so
                // that it is included in the ZIP.
                File.Copy(Path.Combine(SikibetuYousikiFolder(), ysuname), Path.Combine(wd.WorkDirPath, ysuname));
                var saveInfoXml = Path.Combine(wd.WorkDirPath, "info.xml");
                // SaveInfoXml reads the info field set above, so it must run after
                // LoadShikibetsuExportInfo.
                SaveInfoXml(saveInfoXml);
                wd.ToZipFile(this.ZipFilePath);
            }
        }
        private string SikibetuYousikiFolder()
        {
            return Path.Combine(TokinetResources.Resources.YoshikiManager.GetLastestResouceFolder(),@"様式\登識");
        }

        private void SaveInfoXml(string savePath)
        {
            var xInfo = new XElement("info"); //ルートノード
            var xTokiInfo = new XElement("TokiShikibetsuJohoKankeiYoshiki");
            xInfo.Add(xTokiInfo);

            var xKeyPair = new XElement("KeyPair");
            // KeyPair is always written, but its keys are filled in only when the kind is not "1".
            if (info.KankeiYoshikiKubun != "1")
            {
                xKeyPair.Add(new XElement("PublicKey", info.KeyPairPublicKey));
                xKeyPair.Add(new XElement("PrivateKey", info.KeyPairPrivateKey));
            }
            xTokiInfo.Add(xKeyPair);

            xTokiInfo.Add(new XElement("KankeiYoshikiKubun", info.KankeiYoshikiKubun));
            
            //処理状況が必要

            switch (this.KubunStyle)
            {

                // SakuseiZumi and TenpuZumi force the written value to "2" and "4"; any other
                // style keeps the value from the loaded info.
                case ShoriJokyoKubunStyle.SakuseiZumi:
                    xTokiInfo.Add(new XElement("ShoriJokyoKubun", "2"));
                    break;
                case ShoriJokyoKubunStyle.TenpuZumi:
                    xTokiInfo.Add(new XElement("ShoriJokyoKubun", "4"));
                    break;
                default:
                    xTokiInfo.Add(new XElement("ShoriJokyoKubun", info.ShoriJokyoKubun));
                    break;
            }

            xTokiInfo.Add(new XElement("Kemmei", info.Kemmei));
            xTokiInfo.Add(new XElement("ShomeiUmuFlag", info.ShomeiUmuFlag));
            xTokiInfo.Add(new XElement("SakuseiNichiji", info.SakuseiNichiji));
            xTokiInfo.Add(new XElement("SaishuKoshinNichiji", info.SaishuKoshinNichiji));
            xTokiInfo.Add(new XElement("ShinseishaShimei", info.ShinseishaShimei));
            xTokiInfo.Add(new XElement("ShinseishaJusho", info.ShinseishaJusho));
            xTokiInfo.Add(new XElement("BukkenKensu", info.BukkenKensu));

            Legal.Tokinet.Exchanger.DataModel.Util.ExchangeUtil.Instance.CreateToFile(xInfo, savePath);
        }
    }
}
