/*
 * Imports cases from an exchange zip produced by AnkenExporter. Run extracts the archive,
 * unwrapping one nested zip level, and reads export.xml into candidate items. It then runs
 * AnkenItemImporter for each candidate whose TetsuzukiID matches the YoshikiID loaded from the
 * session file. Load must be called before Run for CategoryID and YoshikiID to take effect;
 * without them every candidate is imported with a null CategoryID. Imported items go into the
 * context, from which Save writes a Results section back into the session file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Legal.Tokinet.Exchanger.DataModel.Util;
using System.Windows;
using System.IO;
namespace Legal.Tokinet.Exchanger.DataModel.Exchange
{
    public class AnkenImporter
    {
        #region properties
        internal AnkenImportCtx Ctx
        {
            get { return _ctx; }
        }
        public string InputZipPath
        {
            get { return Ctx.InputZipPath; }
            set { Ctx.InputZipPath = value; }
        }
        public string SessionFile { get; set; }
        /// <summary>
        /// Parent folder under which each imported case gets its own GUID-named subfolder; if it is
        /// left empty, Path.Combine yields a folder relative to the current directory.
        /// </summary>
        public string WorkDir
        {
            get { return _workdir; }
            set { _workdir = value; }
        }
        /// <summary>
        /// Set by Load from the session file; this and YoshikiID stay null when the file has no
        /// such element.
        /// </summary>
        private string CategoryID{ get; set; }
        private string YoshikiID { get; set; }
        #endregion
        #region メソッド
        #region Run
        /// <summary>
        /// Throws if InputZipPath is empty, and returns without importing anything when extraction
        /// yields no folder.
        /// </summary>
        public void Run()
        {
            Ctx.Prepare();
            using (ZipWorkDirTransaction zipWk = new ZipWorkDirTransaction())
            {
                string workDir = string.Empty;
                string expXmlPath = string.Empty;

                // 更に同じ拡張子のzipを開く
                string zipPath = Ctx.InputZipPath;
                int i, n;
                i = 0;
                // Extraction runs at most twice, which covers the password-wrapped layout
                // AnkenExporter writes: an outer zip whose only file is another zip. zipPath
                // changes only when the extracted folder holds exactly one file ending in .zip,
                // checked without regard to case. A lone non-zip file stops the loop, and a folder
                // with several files leaves zipPath unchanged for the second pass.
                n = 2; // 最大で解凍を行う深さ
                while (i < n)
                {
                    // zipの解凍
                    try
                    {
                        workDir = zipWk.ExtractZip(zipPath);
                    }
                    catch (JalsaLia.Util.Zip.ZipUtil.MyBadPasswordException)
                    {
                        // On a wrong password the user is asked through a dialog that receives the
                        // work-folder transaction and the original input path. Its DstZipPath
                        // becomes the extraction folder only when the dialog returns true.
                        UnZipPasswordDummy zipdlg = new UnZipPasswordDummy();
                        zipdlg.ZipWkdir = zipWk;
                        zipdlg.SrcZipPath = Ctx.InputZipPath;
                        zipdlg.DataContext = new ZipPasswordVM();
                        zipdlg.ShowDialog();
                        if (zipdlg.DialogResult != null)
                        {
                            if (zipdlg.DialogResult.Value != false)
                            {
                                workDir = zipdlg.DstZipPath;
                            }
                        }
                    }
                    catch { }

                    // Other extraction errors are swallowed and leave workDir as it was. On the
                    // first pass that value is empty, so the loop ends here.
                    if (string.IsNullOrEmpty(workDir))
                    {
                        break;
                    }

                    // export.xmlの検索
                    expXmlPath = Path.Combine(workDir, "export.xml");
                    // フォルダ内のファイル数
                    if (Directory.GetFiles(workDir).Count() == 1)
                    {
                        // 拡張子を検証
                        if (Path.GetExtension(Directory.GetFiles(workDir).ElementAt<string>(0)).ToLower().Equals(".zip"))
                        {
                            zipPath = Directory.GetFiles(workDir).ElementAt<string>(0);
                        }
                        else
                        {
                            break;
                        }
                    }
                    i++;
                }

                if (string.IsNullOrEmpty(workDir))
                {
                    return;
                }
                
                #region Exportの情報（XML）
                // Both arguments come from the last pass, so the export.xml read is the one in the
                // innermost extracted folder; if that file is missing, XElement.Load throws out of
                // Run.
                LoadExportXML(workDir, expXmlPath);
                #endregion
                #region AnkenImportItemの作成
                long GetCount = 0;

                // A candidate is imported only when no YoshikiID was loaded or IsEquealYoshikiID
                // matches it against the candidate's TetsuzukiID. GetCount tracks how many were
                // imported, so the user can be told when none matched.
                foreach (ImportAnkenItem item in _items)
                {
                    //1.5.0対応
                    //依頼区分が無い場合や、依頼区分が一致する場合
                    if (String.IsNullOrEmpty(YoshikiID) || IsEquealYoshikiID (YoshikiID,item.TetsuzukiID))
                    {
                        // A GUID in N format (32 hex digits, no hyphens) gives each candidate a
                        // fresh folder, so no two imported items share one.
                        string itemWorkDir = Path.Combine(_workdir, System.Guid.NewGuid().ToString("N"));
                        Directory.CreateDirectory(itemWorkDir);
                        AnkenItemImporter importer = new AnkenItemImporter();
                        importer.AnkenItem = item;
                        importer.WorkDir = itemWorkDir;
                        importer.CategoryID = CategoryID;
                        importer.Run();
                        // importer.AnkenItem is read back after Run, so whatever that property
                        // holds then is what Save will write.
                        Ctx.addItem(importer.AnkenItem);
                        GetCount++;
                    }
                }
                if (GetCount == 0)
                {
                    MessageBox.Show("選択されたファイルでは取り込み候補が見つかりませんでした。\n再度ご確認ください。", "データ取込", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                #endregion
            }
        }
        #endregion

        /// <summary>
        /// IDs whose first four characters are HM06, in any case, must equal the candidate's ID
        /// exactly. Other IDs are compared on characters 1 to 7 only, ignoring the first character
        /// and anything after the eighth, so X1234567 and Y1234567Z match.
        /// </summary>
        private Boolean IsEquealYoshikiID(String strYoshikiID1, String strYoshikiID2)
        {
            if (IsShogyoYoshiki(strYoshikiID1))
            {
                //省令様式番号の場合
                if (strYoshikiID1.Equals(strYoshikiID2))
                {
                    //省令様式番号が一致
                    return true;
                }
            }
            else
            {
                //様式⑮系の場合
                //様式番号は、M,4桁,CDV2桁
                string strComparison1 = strYoshikiID1.Substring(1, 7);
                // Both IDs need at least eight characters here; Substring(1, 7) throws otherwise,
                // and nothing in Run catches it.
                string strComparison2 = strYoshikiID2.Substring(1, 7);
                if (strComparison1.Equals(strComparison2))
                {
                    //M,4桁,CDV2桁が一致
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the first four characters, upper-cased, equal HM06. A null string, or
        /// one shorter than four characters, throws inside the try and yields false, which sends
        /// IsEquealYoshikiID to the seven-character comparison.
        /// </summary>
        private Boolean IsShogyoYoshiki(String strYoshikiID)
        {

            try
            {
                if (strYoshikiID.Substring(0, 4).ToUpper().CompareTo("HM06") == 0)
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        #region Load
        /// <summary>
        /// Reads the first CategoryID and YoshikiID elements found anywhere under SessionFile's
        /// root; an absent element leaves its property unchanged. Returns 0, or -1 when loading or
        /// parsing throws.
        /// </summary>
        public int Load()
        {
            try
            {
                XElement xeSession = XElement.Load(SessionFile);
                if (xeSession.Descendants("CategoryID").Count() > 0)
                {
                    XElement xeCategory = null;
                    xeCategory = xeSession.Descendants("CategoryID").ElementAt<XElement>(0);
                    CategoryID = xeCategory.Value;
                }
                //1.5.0対応
                if (xeSession.Descendants("YoshikiID").Count() > 0)
                {
                    XElement xeYoshikiID = null;
                    xeYoshikiID = xeSession.Descendants("YoshikiID").ElementAt<XElement>(0);
                    YoshikiID = xeYoshikiID.Value;
                }
                return 0;
            }
            catch
            {
                return -1;
            }
        }
        #endregion
        #region Save
        /// <summary>
        /// Keeps an existing session file's content, or starts a new ExportSession root. The first
        /// Results element found is removed and replaced by a fresh Results section, so repeated
        /// saves do not stack them. The new section holds one Result per imported item plus a State
        /// of 0. Any failure is shown in a message box and returns -1.
        /// </summary>
        public int Save()
        {
            try
            {
                XElement xeSession = null;
                if (!string.IsNullOrEmpty(SessionFile) && System.IO.File.Exists(SessionFile))
                {
                    xeSession = XElement.Load(SessionFile);
                }
                else
                {
                    xeSession = new XElement("ExportSession");
                }
                XElement xeResults = null;
                if (xeSession.Descendants("Results").Count() > 0)
                {
                    xeResults = xeSession.Descendants("Results").ElementAt<XElement>(0);
                    xeResults.Remove();
                }
                xeResults = new XElement("Results");
                foreach (ImportAnkenItem item in Ctx.GetImportAnkenItems())
                {
                    XElement xeResult = new XElement("Result");
                    xeResult.Add(new XElement("ShinseiFolder", item.ShinseiFolderPath));
                    xeResult.Add(new XElement("TempuFolder", item.TempuFolderPath));
                    xeResult.Add(new XElement("OshiraseFolder", item.OshiraseFolderPath));
                    xeResult.Add(new XElement("KobunshoFolder", item.KobunshoFolderPath));
                    xeResult.Add(new XElement("ToushikiFilePath", item.ToushikiZipFilePath));
                    xeResult.Add(new XElement("ShintakuFilePath", item.ShintakuZipFilePath));
                    xeResult.Add(new XElement("Kemmei", item.Kemmei));
                    // AnkenMei receives the same Kemmei value.
                    xeResult.Add(new XElement("AnkenMei", item.Kemmei));
                    xeResult.Add(new XElement("TetsudukiID", item.TetsuzukiID));
                    xeResult.Add(new XElement("ShoriJokyoKubun", item.ShoriJokyoKubun));
                    xeResult.Add(new XElement("Nofusya", item.Nofusya));
                    xeResult.Add(new XElement("NofuGaku", item.NofuGaku));
                    xeResult.Add(new XElement("ShinseiBangou", item.ShinseiBango));
                    xeResult.Add(new XElement("ShokaiShinseiBangou", item.ShokaiShinseiBango));
                    xeResult.Add(new XElement("SyomeiSuu", item.ShomeiSuu));
                    xeResult.Add(new XElement("TempuKobunshoFolder", item.TempuKobunshoPath));

                    xeResults.Add(xeResult);
                }
                xeResults.Add(new XElement("State", "0"));
                xeSession.Add(xeResults);
                ExchangeUtil.Instance.CreateToFile(xeSession, SessionFile);
                return 0;
            }
            catch (Exception exp)
            {
                MessageBox.Show("保存エラー:" + exp.Message + "\n" + SessionFile);
                return -1;
            }
        }
        #endregion

        #region IsCompleted
        /// <summary>
        /// True once the context holds at least one imported item; candidates read from export.xml
        /// alone do not count.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                if (Ctx.GetImportAnkenItems().Count() <= 0)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion
        #region LoadExportXML
        /// <summary>
        /// Builds one candidate per 申請データ element. ファイル名 is joined to the extraction folder, and
        /// the entry is skipped if the result resolves outside that folder, as ..\other.zip would.
        /// The stored ZipFileName is the full joined path. A missing child element makes .Value
        /// throw on null.
        /// </summary>
        private void LoadExportXML(string workDir, string expXmlPath)
        {
            XElement xeExport = XElement.Load(expXmlPath);
            foreach (XElement xeShinSeiData in xeExport.Descendants("申請データ"))
            {
                string zipFilePath = System.IO.Path.Combine(workDir, xeShinSeiData.Element("ファイル名").Value);
                if (!IsInsideDirectory(workDir, zipFilePath))
                {
                    continue;
                }
                ImportAnkenItem item = new ImportAnkenItem();
                item.ZipFileName = zipFilePath;
                item.ShinseiBango = xeShinSeiData.Element("申請番号").Value;
                item.TetsuzukiID = xeShinSeiData.Element("手続ID").Value;
                _items.Add(item);
            }
        }

        private static bool IsInsideDirectory(string baseDir, string path)
        {
            // Both paths are made absolute, and the base gets exactly one trailing separator so
            // that C:\work2\a.zip is not taken as inside C:\work. The comparison ignores case.
            string basePath = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
        #endregion

        #region fields
        private AnkenImportCtx _ctx = new AnkenImportCtx();
        private string _workdir = string.Empty;
        /// <summary>
        /// Candidates read from export.xml, kept apart from the context's list of imported results.
        /// </summary>
        private List<ImportAnkenItem> _items = new List<ImportAnkenItem>();
        #endregion
    }
}
