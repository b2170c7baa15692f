/*
 * Keeps a WPF-bound list of document entries that mirrors the files of one folder, picked by
 * document type (attached or related), and exposes commands that add, open, open once, rename,
 * delete, export and hand over those files. The constructor stores the parent editor and type,
 * then Init reads the folder from parentVM.ShinseiCtx and fills the collection. Later changes
 * touch the file on disk first and then update the collection and raise a ShoruiList change.
 * Adding goes through OnAddShorui, which for attached documents checks the extension against rules
 * from parentVM.Exts or PackageRule.xml, and refuses a name already in the folder. Handing a
 * document to the online document list calls parentVM.OnlineShoruiVM.OnAddShorui, so that other
 * instance does the copy. Names containing "dpx" are opened from a GUID-named temp copy with their
 * stylesheet placed beside it.
 */
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.Util.Zip;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using System.Xml.Linq;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// 書類管理VM
    /// </summary>
    public class ShoruiManagementVM : ObservableCollection<ShoruiVM>
    {
        /// <summary>
        /// 書類XMLファイル名
        /// </summary>
        public string ShoruiKanriXml
        {
            get
            {
                // Falls back to the fixed name whenever there is no parent editor or it has no
                // context yet.
                if (parentVM != null && 
                    parentVM.ShinseiCtx != null)
                {
                    return parentVM.ShinseiCtx.ShoruiKanriXml;
                }
                else
                    return string.Format("ShoruiKanri.xml");
            }
        }

        /// <summary>
        /// 書類管理フォルダ
        /// </summary>
        string shoruiKanriPath = string.Empty;

        /// <summary>
        /// 親VM
        /// </summary>
        ShinseiEditorVM parentVM = null;

        /// <summary>
        /// 書類種別
        /// </summary>
        TenpuShoruiType shoruiType;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentvm">親VM</param>
        /// <param name="shoruiType">書類種別</param>
        public ShoruiManagementVM(ShinseiEditorVM parentvm, TenpuShoruiType shoruiType)
        {
            // parentVM must be set before Init, because Init reads parentVM.ShinseiCtx; a null
            // parent makes Init throw NullReferenceException and construction fails.
            this.parentVM = parentvm;
            this.shoruiType = shoruiType;

            // The list is filled here, so a new instance already reflects the folder contents.
            Init();

        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        void Init()
        {
            string shoruiFolder = string.Empty;

            // Any type other than the two handled leaves shoruiFolder empty, and
            // Directory.GetFiles then throws ArgumentException for the empty path.
            switch (shoruiType)
            {
                // 添付書類フォルダ
                case TenpuShoruiType.TenpuShorui:
                    shoruiFolder = parentVM.ShinseiCtx.TenpuShoruiFolder;
                    break;
                // 関連書類フォルダ
                case TenpuShoruiType.KanrenShorui:
                    shoruiFolder = parentVM.ShinseiCtx.KanrenShoruiFolder;
                    break;
            }

            // 書類管理パスの保持
            this.shoruiKanriPath = shoruiFolder;

            // Only files directly in the folder are listed, not subfolders; a missing folder
            // throws DirectoryNotFoundException out of the constructor.
            var shoruiFileNames = Directory.GetFiles(this.shoruiKanriPath);
            

            foreach (var filepath in shoruiFileNames)
            {
                var fileName = Path.GetFileName(filepath);
                // The management XML is skipped by its fixed name here, not through the
                // ShoruiKanriXml property; files whose names start with "~$" (ordinal match) are
                // skipped too.
                if (fileName == "ShoruiKanri.xml" || fileName.StartsWith("~$", StringComparison.Ordinal))
                {
                    continue;
                }
                // Each entry gets a back reference to this collection, the bare file name for
                // display and the full path for file operations.
                ShoruiVM shoruiVM = new ShoruiVM();

                shoruiVM.ParentVM = this;
                shoruiVM.Name = fileName;
                shoruiVM.Path = filepath;
                this.Add(shoruiVM);
            }
            // ShoruiList returns a fresh read-only wrapper on each get, so this notification makes
            // bindings fetch it again.
            OnPropertyChanged(new PropertyChangedEventArgs("ShoruiList"));
        }

        /// <summary>
        /// 保存先へコピーする
        /// </summary>
        public void SaveAs()
        {
        }

        /// <summary>
        /// 委任状追加ボタンの表示
        /// </summary>
        public Visibility IninjouVisibility
        {
            get
            {
                // The power-of-attorney button is hidden for the attached-document folder and
                // shown for any other type.
                if (shoruiType == TenpuShoruiType.TenpuShorui)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 委任状追加コマンド
        /// </summary>
        ICommand appendIninjouCmd = null;

        /// <summary>
        /// 委任状追加コマンド
        /// </summary>
        public ICommand AppendIninjouCmd
        {
            get
            {
                // The command is created on first read and the same instance is returned
                // afterwards.
                if (appendIninjouCmd == null)
                {
                    appendIninjouCmd = new RelayCommand(this.OnAppendIninjou);
                }
                return appendIninjouCmd;
            }
        }

        /// <summary>
        /// 委任状追加用テンプレートXMLから手続IDに合う委任状を探し、
        /// 書類管理フォルダに追加して起動します
        /// </summary>
        /// <param name="parameter">追加する時に指定されたパラメータ</param>
        public void OnAppendIninjou(object parameter)
        {

            // bOk turns true as soon as a template matches, even if copying fails later, so the
            // "none available" message appears only when no template matched.
            bool bOk = false;

            // XDocument.Load throws if Template.xml is missing or malformed, and nothing in this
            // method catches that.
            string tempXMLPath = System.IO.Path.Combine(AnkenUtility.Instance.AppResourcePath, @"IninTemplate\Template.xml");
            XDocument teppen = XDocument.Load(tempXMLPath);
            if (teppen != null)
            {

                foreach (XElement element in teppen.Descendants("Template"))
                {
                    // A template matches when the current TetsudukiId starts with its TetsudukiId
                    // attribute, ignoring case; e.g. attribute "AB" matches "ab123". Templates are
                    // tried in document order and only the first match is used.
                    if (parentVM.ShinseiCtx.TetsudukiId.StartsWith(element.Attribute("TetsudukiId").Value, StringComparison.OrdinalIgnoreCase))
                    {
                        // The template files are extracted from IninFiles.zip once; if the
                        // IninFiles folder already exists, extraction is skipped and its current
                        // contents are used.
                        string IninRootFolder = System.IO.Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), @"IninFiles");

                        if (!System.IO.Directory.Exists(IninRootFolder))
                        {
                            string zipPath = System.IO.Path.Combine(AnkenUtility.Instance.AppResourcePath, @"IninTemplate\IninFiles.zip");
                            ZipUtil.ExtractZipAll(zipPath, IninRootFolder);
                        }

                        // The Path attribute is relative to the extracted root folder.
                        string relativePath = element.Attribute("Path").Value;
                        string absulutePath = System.IO.Path.Combine(IninRootFolder, relativePath);

                        bOk = true;

                        // OnAddShorui copies the template into this folder and shows its own
                        // messages, returning an empty string on failure; only a non-empty result
                        // is opened.
                        try
                        {
                            //書類振り分けで管理フォルダに振り分け
                            string result = this.OnAddShorui(absulutePath);
                            if (!string.IsNullOrEmpty(result))
                            {
                                this.ExecShorui(result);
                            }
                            // Both success and an exception end the loop, so no later matching
                            // template is tried.
                            break;
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }
            if (!bOk)
            {
                MessageBox.Show("追加できる委任状はありませんでした。");
            }
        }

        /// <summary>
        /// 書類追加クラス
        /// </summary>
        ICommand addShoruiCmd = null;
        /// <summary>
        /// 書類追加クラス用のメソッド
        /// </summary>
        public ICommand AddShoruiCmd
        {
            get
            {
                if (addShoruiCmd == null)
                {
                    addShoruiCmd = new RelayCommand(this.OnAddShoruiCmd);
                }
                return addShoruiCmd;
            }
        }

        /// <summary>
        /// 書類追加時処理
        /// </summary>
        /// <param name="parameter"></param>
        public void OnAddShoruiCmd(object parameter)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            // All files are offered; extension rules are applied afterwards in OnAddShorui.
            openFileDialog.Filter = "(*.*)|*.*";

            bool? result = openFileDialog.ShowDialog();
            if (result != null && (bool)result)
            {
                string srcPath = openFileDialog.FileName;

                // The returned path is not needed here, since OnAddShorui already reports failures
                // itself.
                OnAddShorui(srcPath);
            }
        }

        /// <summary>
        /// 申請用XML作成クラスから付属書類の受け付け可能種類一覧を取得する
        /// </summary>
        /// <returns></returns>
        public string[] GetPackageAnnexRule()
        {

            // The rule list is read once and cached in annexRule; even an empty array counts as
            // loaded, so the sources are not read again.
            if (this.annexRule == null)
            {
                // Extensions supplied by the parent editor take precedence over PackageRule.xml
                // whenever there is at least one.
                if (parentVM.Exts != null && parentVM.Exts.Count() > 0)
                {
                    this.annexRule = parentVM.Exts;
                }
                else
                {

                    List<string> ruleList = new List<string>();
                    try
                    {

                        // PackageRule.xml is taken from the latest form folder for the current
                        // TetsudukiId; the value of each child of AnnexMarkCheck is one allowed
                        // extension, written without a dot.
                        string path = System.IO.Path.Combine(ResourceUpdateManager.Instance.GetLastestYoshikiFolder(this.parentVM.ShinseiCtx.TetsudukiId), "PackageRule.xml");


                        XElement root = XDocument.Load(path).Root;
                        foreach (XElement annexExt in root.Element("AnnexMarkCheck").Elements())
                        {
                            ruleList.Add(annexExt.Value);
                        }
                    }
                    catch { }
                    // Any failure while loading is swallowed, so the extensions read so far,
                    // possibly none, become the rule; an empty rule switches the extension check
                    // off.
                    this.annexRule = ruleList.ToArray();
                }
            }
            return annexRule;
        }

        /// <summary>
        /// Cache for GetPackageAnnexRule; null means not yet loaded.
        /// </summary>
        string[] annexRule = null;

        /// <summary>
        /// 書類登録処理
        /// </summary>
        /// <param name="path">登録する書類の存在するパス</param>
        /// <returns>登録した書類のパス</returns>
        public string OnAddShorui(string path)
        {

            // Only the attached-document folder limits file types; other types accept any file.
            if (this.shoruiType == TenpuShoruiType.TenpuShorui)
            {
                //拡張子制御
                string[] exts = this.GetPackageAnnexRule();
                if (exts.Count() > 0)
                {
                    bool bExt = false;
                    foreach (string ext in exts)
                    {
                        string pathExt = Path.GetExtension(path);
                        // The check is a prefix match on the extension, ignoring case: rule "pdf"
                        // accepts ".pdf" and ".PDF" and also ".pdfx". A file with no extension
                        // gets an empty string and fails every rule.
                        if (pathExt.StartsWith("." + ext, StringComparison.OrdinalIgnoreCase))
                        {
                            bExt = true;
                            break;
                        }
                    }
                    if (!bExt)
                    {
                        MessageBox.Show("選択されたファイルは取り込むことのできない種類のファイルです");
                        return string.Empty;
                    }
                }
            }


            string fileName = string.Empty;
            string addFilePath = string.Empty;
            try
            {
                //ファイル名のみ取得
                fileName = Path.GetFileName(path);
                //書類管理フォルダにファイルコピー
                addFilePath = Path.Combine(this.shoruiKanriPath, fileName);

                // A file of the same name in the folder is never overwritten; the user must rename
                // the source first.
                if (System.IO.File.Exists(addFilePath))
                {
                    MessageBox.Show("同じ名前の書類が既に存在しています。\n書類名を変更してから、再度追加（取込）してください。");
                    return string.Empty;
                }
                // Copy without overwrite, since the existence check above has already ruled out a
                // clash.
                File.Copy(path, addFilePath);
            }
            catch (Exception ex)
            {
                // Any failure, such as a bad path or denied access, is reported and yields an
                // empty string, which every caller treats as failure.
                MessageBox.Show("書類の追加に失敗しました\n" + ex.Message);
                return string.Empty;
            }

            //書類管理リストに登録
            ShoruiVM addshorui = new ShoruiVM();
            
            // A file with this path would already have returned above, so a matching entry can
            // exist only when its file was gone from disk; it is dropped so the list keeps one
            // entry per path.
            ShoruiVM addoverWriteShorui = null; 
            foreach(ShoruiVM check in this)
            {
                if(check.Path == addFilePath)
                {
                    addoverWriteShorui = check; 
                    break;
                }
            }
            if(addoverWriteShorui != null)
            {
                this.Remove(addoverWriteShorui); 
            }

            addshorui.ParentVM = this;
            addshorui.Name = fileName;
            addshorui.Path = addFilePath;
            // The new entry is appended at the end; the list is not sorted.
            this.Add(addshorui);

            OnPropertyChanged(new PropertyChangedEventArgs("ShoruiList"));

            // 保存先へコピー
            SaveAs();
            // The full path in this folder is returned so callers can open the copy.
            return addFilePath;
        }

        /// <summary>
        /// ビューワ起動コマンド
        /// </summary>
        ICommand editShoruiCmd = null;
        /// <summary>
        /// ビューワ起動コマンド
        /// </summary>
        public ICommand EditShoruiCmd
        {
            get
            {
                if (editShoruiCmd == null)
                {
                    editShoruiCmd = new RelayCommand(this.OnEditShoruiCmd);
                }
                return editShoruiCmd;
            }
        }

        /// <summary>
        /// 書類を編集するコマンド
        /// </summary>
        /// <param name="parameter"></param>
        public void OnEditShoruiCmd(object parameter)
        {
            //該当書類を引数で指定された場合は直接パスを指定
            ShoruiVM shorui = parameter as ShoruiVM;
            if (shorui != null)
            {
                // The match is case-sensitive and looks anywhere in the name, so both "a.dpx" and
                // "dpxnote.pdf" take this branch.
                if (shorui.Name.Contains("dpx"))
                {
                    //dpxの場合は一時フォルダにいったん格納して表示
                    string sorg = shorui.Path;
                    // Each view gets its own GUID-named subfolder (format "N", 32 hex digits with
                    // no hyphens), so the stylesheet copied next to the file cannot clash with
                    // another view.
                    string sdir = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), Guid.NewGuid().ToString("N"));
                    System.IO.Directory.CreateDirectory(sdir);

                    // The copy takes a GUID name but keeps the original extension, so the shell
                    // still picks the right program.
                    string sfile = Path.Combine(sdir, Guid.NewGuid().ToString("N") + Path.GetExtension(sorg));

                    try
                    {
                        // Any failure here, including malformed XML in convDpxStylesheet, is
                        // swallowed without a message, and nothing opens.
                        File.Copy(sorg, sfile, true);
                        //スタイルシート対策 スタイルシートのフォルダにあわせて置く
                        convDpxStylesheet(sdir, sfile);

                        ExecShorui(sfile);
                    }
                    catch { }
                }
                else
                {
                    // Other documents open in place, so edits made in the external program change
                    // the stored file itself.
                    ExecShorui(shorui.Path);
                }

            }
        }

        /// <summary>
        /// 書類プログラムを起動する
        /// </summary>
        /// <param name="path">起動ファイルパス</param>
        private void ExecShorui(string path)
        {
            try
            {
                // Process.Start with a file path opens it in the program associated with its type;
                // any failure, such as no associated program, is shown to the user.
                System.Diagnostics.Process.Start(path);
            }
            catch(Exception ex)
            {
                MessageBox.Show("書類の編集に失敗しました\n" + ex.Message);
            }
        }

        /// <summary>
        /// 一度開くだけのコマンド
        /// </summary>
        ICommand openOnceCmd = null;
        /// <summary>
        /// 一度開くだけのコマンド
        /// </summary>
        public ICommand OpenOnceCmd
        {
            get
            {
                if (openOnceCmd == null)
                {
                    openOnceCmd = new RelayCommand(this.OnOpenOnceCmd);
                }
                return openOnceCmd;
            }
        }

        /// <summary>
        /// 一度開いて終らせるメソッド
        /// </summary>
        /// <param name="parameter"></param>
        public void OnOpenOnceCmd(object parameter)
        {
            //該当書類を引数で指定された場合は直接パスを指定
            ShoruiVM shorui = parameter as ShoruiVM;
            if (shorui != null)
            {
                // .dpx handling is the same as in OnEditShoruiCmd, without the notice, since those
                // are always opened from a temp copy.
                if (shorui.Name.Contains("dpx"))
                {
                    //dpxの場合は一時フォルダにいったん格納
                    string sorg = shorui.Path;
                    string sdir = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), Guid.NewGuid().ToString("N"));
                    System.IO.Directory.CreateDirectory(sdir);
                    
                    string sfile = Path.Combine(sdir, Guid.NewGuid().ToString("N") + Path.GetExtension(sorg));

                    try
                    {
                        File.Copy(sorg, sfile, true);
                        convDpxStylesheet(sdir, sfile);

                        ExecShorui(sfile);
                    }
                    catch { }
                }
                else
                {
                    //一時フォルダにコピーして表示
                    string srcPath = shorui.Path;
                    // Other documents are copied to a GUID-named file directly in the temp folder,
                    // keeping their extension, so edits never reach the stored file.
                    string tmpPath = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), Guid.NewGuid().ToString("N"));
                    tmpPath += Path.GetExtension(srcPath);

                    try
                    {
                        File.Copy(srcPath, tmpPath, true);
                        // The user is warned before opening that edits are not written back and
                        // that Export is the way to keep an edited copy.
                        MessageBox.Show("表示されるアプリケーション内で編集した内容は書き戻しません。\n編集する必要がある場合は、「外部出力」で別の場所に保存した上で編集してください。", "注意", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        ExecShorui(tmpPath);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Makes a .dpx working copy display its stylesheet: the KBetten stylesheet set is
        /// extracted from the resource zip into the temp folder once, only if the zip exists. If
        /// the document begins with a processing instruction, its href is cut to a bare name, the
        /// named stylesheet is copied beside the working file and the href rewritten. Only the
        /// working copy is saved, never the stored original.
        /// </summary>
        private void convDpxStylesheet(string workDir,string workFile)
        {

            //スタイルシート対策
            string dir = System.IO.Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), @"KBetten");

            if (!System.IO.Directory.Exists(dir))
            {
                string path = System.IO.Path.Combine(AnkenUtility.Instance.AppResourcePath, @"Data\KBetten_stylesheet.zip");
                if (File.Exists(path))
                {
                    ZipUtil.ExtractZipAll(path, dir);
                }
            }



            //スタイルシート対策
            XDocument doc = XDocument.Load(workFile);
            // Only a processing instruction that is the document's very first node is examined;
            // otherwise the file is left as it is.
            XProcessingInstruction pi = doc.FirstNode as XProcessingInstruction;
            if (pi != null)
            {
                // Trace: Data `type="text/xsl" href="I:/stylesheet/a.xsl"` gives href
                // `href="I:/stylesheet/a.xsl"`, strhref `href="a.xsl"`, then text after the first
                // quote `a.xsl"`, and removing the last character yields `a.xsl`. With no "href="
                // present, IndexOf returns -1 and Substring throws, which the caller swallows.
                string href = pi.Data.Substring(pi.Data.IndexOf("href="));

                string strhref = href;
                strhref = strhref.Replace(@"I:/stylesheet/", string.Empty);

                string styleSheetFile = strhref.Substring(strhref.IndexOf('"')+1);
                styleSheetFile = styleSheetFile.Substring(0, styleSheetFile.Length - 1);

                string srcStyleSheetFile = Path.Combine(dir, styleSheetFile);

                // Nothing is changed when the extracted set has no stylesheet of that name.
                if (System.IO.File.Exists(srcStyleSheetFile))
                {
                    string styleSheetPath = Path.Combine(workDir,styleSheetFile);
                    // A stylesheet already in the work folder is left as it is, and in that case
                    // the href is not rewritten.
                    if(!System.IO.File.Exists(styleSheetPath))
                    {
                        System.IO.File.Copy(srcStyleSheetFile, styleSheetPath,true);

                        // Replacing the whole href text turns the absolute reference into one
                        // relative to the work folder, where the stylesheet now sits.
                        pi.Data = pi.Data.Replace(href, strhref);
                        doc.Save(workFile);
                    }
                }
            }
        }


        /// <summary>
        /// 削除コマンド
        /// </summary>
        ICommand deleteShoruiCmd = null;

        /// <summary>
        /// 削除コマンド
        /// </summary>
        public ICommand DeleteShoruiCmd
        {
            get
            {
                if (deleteShoruiCmd == null)
                {
                    deleteShoruiCmd = new RelayCommand(this.OnDeleteShoruiCmd);
                }
                return deleteShoruiCmd;
            }
        }

        /// <summary>
        /// 書類を削除するコマンド
        /// </summary>
        /// <param name="parameter"></param>
        public void OnDeleteShoruiCmd(object parameter)
        {
            ShoruiVM shorui = parameter as ShoruiVM;
            // Only entries in this collection can be deleted, and only after the user answers Yes.
            if (shorui != null && this.Contains(shorui))
            {
                if (System.Windows.MessageBox.Show("選択された書類を削除してもよろしいですか？", "確認", System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {
                    try
                    {
                        // A failed delete is ignored and the entry is still removed, so a file
                        // that could not be deleted leaves the list until it is filled again from
                        // the folder.
                        System.IO.File.Delete(shorui.Path);
                    }
                    catch { }
                    this.Remove(shorui);
                    OnPropertyChanged(new PropertyChangedEventArgs("ShoruiList"));
                    // 保存先へコピー
                    SaveAs();
                }
            }
        }

        /// <summary>
        /// 外部出力
        /// </summary>
        ICommand exportCmd = null;
        /// <summary>
        /// 外部出力
        /// </summary>
        public ICommand ExportCmd
        {
            get
            {
                if (exportCmd == null)
                {
                    exportCmd = new RelayCommand(this.OnExportCmd);
                }
                return exportCmd;
            }
        }

        public void OnExportCmd(object parameter)
        {
            // A null parameter, or one that is not a ShoruiVM, does nothing.
            if (parameter == null)
            {
                return;
            }

            ShoruiVM shorui = parameter as ShoruiVM;
            if (shorui != null)
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.DefaultExt = System.IO.Path.GetExtension(shorui.Extension);
                saveFileDialog.FileName = shorui.Name;
                // The dialog starts in the user's Documents folder.
                saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // The entry's own type is offered first, then all files; e.g. ".pdf" gives
                // "(*.pdf)|*.pdf|(*.*)|*.*".
                saveFileDialog.Filter = "(*" + shorui.Extension + ")|*" + shorui.Extension + "|(*.*)|*.*";

                bool? result = saveFileDialog.ShowDialog();
                if (result != null && (bool)result)
                {
                    string outPath = saveFileDialog.FileName;
                    try
                    {
                        // Copy with overwrite, so an existing file at the chosen path is replaced.
                        File.Copy(shorui.Path, outPath, true);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("外部出力に失敗しました\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// 書類名変更コマンド
        /// </summary>
        ICommand renameShoruiCmd = null;

        /// <summary>
        /// 書類名変更コマンド
        /// </summary>
        public ICommand RenameShoruiCmd
        {
            get
            {
                if (renameShoruiCmd == null)
                {
                    renameShoruiCmd = new RelayCommand(this.OnRenameShoruiCmd);
                }
                return renameShoruiCmd;
            }
        }

        /// <summary>
        /// 書類名を変更します
        /// </summary>
        /// <param name="parameter"></param>
        public void OnRenameShoruiCmd(object parameter)
        {
            try
            {
                //実行したい書類が存在しているなら
                ShoruiVM shorui = parameter as ShoruiVM;
                if (shorui != null && this.Contains(shorui))
                {
                    //変更前の書類名
                    string nextShoruiName = shorui.Name;

                    //書類名変更ダイアログ表示
                    Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool.ShoruiMeiHenkouDialog shoruimeipchange = new Tool.ShoruiMeiHenkouDialog();

                    // The dialog is owned by the main window unless the main window is itself this
                    // dialog type; in that case it is centred on the screen instead.
                    if (System.Windows.Application.Current.MainWindow != null && System.Windows.Application.Current.MainWindow.GetType() != shoruimeipchange.GetType())
                    {
                        shoruimeipchange.Owner = System.Windows.Application.Current.MainWindow;
                    }
                    else
                    {
                        shoruimeipchange.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }

                    //ファイル拡張子を除いたファイル名を設定
                    shoruimeipchange.ShoruiMei = Path.GetFileNameWithoutExtension(nextShoruiName);

                    if (shoruimeipchange.ShowDialog().Value)
                    {

                        //新しい書類名設定
                        string shoruimei = Path.GetFileNameWithoutExtension(shoruimeipchange.ShoruiMei);

                        shoruimei = shoruimei + Path.GetExtension(shorui.Name);

                        //新しいパスを作成

                        string nextpath = Path.Combine(Path.GetDirectoryName(shorui.Path), shoruimei);

                        string nextname = Path.GetFileName(nextpath);

                        //書類名が変更されていたら、表示書類名、パスを変更
                        if (nextname != nextShoruiName)
                        {
                            //同じ書類名の書類が存在するなら、書類名を変更できない
                            if (File.Exists(nextpath))
                            {
                                MessageBox.Show("同じ名前の書類が既に存在しているため、書類名を変更できません。\n書類名をご確認の上で、改めて変更してください。");
                                return;
                            }

                            // The file is moved first; if the move throws, the catch below
                            // swallows it and the entry keeps its old name and path.
                            File.Move(shorui.Path, nextpath);

                            shorui.Name = nextname;
                            // String.Replace changes every occurrence of the old name anywhere in
                            // the path text, not only the last segment; e.g. "C:\t\a.pdf" with
                            // "a.pdf" to "b.pdf" gives "C:\t\b.pdf".
                            shorui.Path = shorui.Path.Replace(nextShoruiName, nextname);

                            OnPropertyChanged(new PropertyChangedEventArgs("ShoruiList"));

                            //保存先へコピー
                            SaveAs();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 関連書類取込コマンド
        /// </summary>
        ICommand fromKankenCmd = null;

        /// <summary>
        /// 関連書類取込コマンド
        /// </summary>
        public ICommand FromKankenCmd
        {
            get
            {
                if (fromKankenCmd == null)
                {
                    fromKankenCmd = new RelayCommand(this.OnFromKankenCmd);
                }
                return fromKankenCmd;
            }
        }

        /// <summary>
        /// 関連書類取込
        /// </summary>
        /// <param name="parameter"></param>
        public void OnFromKankenCmd(object parameter)
        {
            try
            {
                //選択画面を表示
                Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool.ShoruiSentakuDialog torikomiDialog = new Tool.ShoruiSentakuDialog();

                Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool.ShoruiSentakuCollectionVM viewVM = new Tool.ShoruiSentakuCollectionVM();

                // The choices come from the parent editor's related-document list.
                viewVM.Load(parentVM.KanrenShoruiVM);

                if (viewVM.Count == 0)
                {
                    System.Windows.MessageBox.Show("取り込み可能な関連書類はありません。");
                    return;
                }

                torikomiDialog.DataContext = viewVM;

                if (System.Windows.Application.Current.MainWindow != null && System.Windows.Application.Current.MainWindow.GetType() != torikomiDialog.GetType())
                {
                    torikomiDialog.Owner = System.Windows.Application.Current.MainWindow;
                }
                else
                {
                    torikomiDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }


                if (torikomiDialog.ShowDialog().Value)
                {
                    //選択された項目を取り出し
                    if (viewVM.SelectedItem != null)
                    {
                        //取込
                        string kankenpath = viewVM.SelectedItem.GetShoruiVM().Path;

                        //Online連絡書類に取り込む
                        string ret = parentVM.OnlineShoruiVM.OnAddShorui(kankenpath);

                        if (!string.IsNullOrEmpty(ret))
                        {
                            TopMostMessageBox orm = new TopMostMessageBox();
                            orm.Title = "取込";
                            orm.Message = "取り込みに成功しました";
                            orm.IsOkOnly = true;
                            orm.ShowDialog();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 書類変換コマンド
        /// </summary>
        ICommand shoruiConvertCmd = null;

        /// <summary>
        /// 書類変換コマンド
        /// </summary>
        public ICommand ShoruiConvertCmd
        {
            get
            {
                if (shoruiConvertCmd == null)
                {
                    shoruiConvertCmd = new RelayCommand(this.OnShoruiConvertCmd);
                }
                return shoruiConvertCmd;
            }
        }

        /// <summary>
        /// 書類変換メソッド
        /// </summary>
        /// <param name="parameter"></param>
        public void OnShoruiConvertCmd(object parameter)
        {
            //押された書類
            ShoruiVM shoruivm = parameter as ShoruiVM;

            if (shoruivm != null)
            {
                // Prefix match ignoring case, so ".doc", ".docx" and ".docm" are all refused
                // before any copy.
                if (shoruivm.Extension.StartsWith(".doc", StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("Wordファイルはそのままでは取り込みできません。\nAdobe Acrobat等のＰＤＦ変換ソフトで変換した上で取り込んでください。");
                    return;
                }

                    // On failure the user may see two messages: the one OnAddShorui shows itself
                    // and the one below.
                    if (!string.IsNullOrEmpty(parentVM.OnlineShoruiVM.OnAddShorui(shoruivm.Path)))
                    {
                        TopMostMessageBox orm = new TopMostMessageBox();
                        orm.Title = "取込";
                        orm.Message = "取り込みに成功しました";
                        orm.IsOkOnly = true;
                        orm.ShowDialog();
                    }
                    else
                    { 

                        TopMostMessageBox orm = new TopMostMessageBox();
                        orm.Title = "取込";
                        orm.Message = "取り込みに失敗しました";
                        orm.IsOkOnly = true;
                        orm.ShowDialog();

                    }
            }
        }

        /// <summary>
        /// Docファイルから変換したPDFのパスを返す
        /// </summary>
        /// <param name="shoruivm"></param>
        /// <returns></returns>
        string CreatePDFFromDoc(ShoruiVM shoruivm)
        {
            // The conversion service takes key="value" arguments: title, d_src and d_dst.
            List<string> cmd = new List<string>();

            //書類名
            cmd.Add(string.Format(@"title=""{0}""", Path.GetFileName(shoruivm.Name)));

            //変換前
            //ファイル名替わりにGUIDを使用してみる＋拡張子
            string srcpath = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), Guid.NewGuid().ToString("N") + shoruivm.Extension);
            // The source is copied to a GUID-named temp file with its original extension, so the
            // conversion works on a copy.
            File.Copy(shoruivm.Path, srcpath);

            cmd.Add(string.Format(@"d_src=""{0}""", srcpath));

            string dstpath = Path.Combine(OLShinseiIchiranUtility.GetOLShinseiTempFolder(), Guid.NewGuid().ToString("N") + ".pdf");

            if (File.Exists(dstpath))
            {
                File.Delete(dstpath);
            }

            //変換後
            cmd.Add(string.Format(@"d_dst=""{0}""", dstpath));


            //変換処理実行
            LShinseiUtility.Instance.LglTopicsDoCmdService(Path.Combine(@"touki", "createPDFFromExApp"), cmd.ToArray(), "PDFへ変換中...");


            //PDF変換できているか確認

            if (File.Exists(dstpath))
            {

                //書類名と同じファイル名に変更
                string tmpstring = Path.Combine(Path.GetDirectoryName(dstpath), shoruivm.Name);

                //存在するなら削除して、リネーム
                if (File.Exists(tmpstring))
                {
                    File.Delete(tmpstring);
                }

                File.Move(dstpath, tmpstring);

                return tmpstring;
            }
            return string.Empty;

        }

    /// <summary>
    /// 書類一覧リスト
    /// </summary>
    public ReadOnlyObservableCollection<ShoruiVM> ShoruiList
    {
        get
        {
            // The wrapper is a live read-only view of this collection, so later adds and removals
            // show through it.
            return new ReadOnlyObservableCollection<ShoruiVM>(this);
        }
    }

    /// <summary>
    /// 参照モードでない場合のタグを表示
    /// </summary>
    public Visibility DefaultModeVisibility
    {
        get
        {
            // In view mode the attached-document folder hides the normal tags;
            // DefaultModeVisibility and ViewModeVisibility are always opposite.
            if (this.parentVM.IsViewMode && this.shoruiType == TenpuShoruiType.TenpuShorui)
            {
                return Visibility.Collapsed;
            }
            return Visibility.Visible;
        }
    }
    /// <summary>
    /// 参照モードのタグを表示
    /// </summary>
    public Visibility ViewModeVisibility
    {
        get
        {
            if (this.parentVM.IsViewMode && this.shoruiType == TenpuShoruiType.TenpuShorui)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }
    }

    /// <summary>
    /// オンライン書類集のタグを表示
    /// </summary>
    public Visibility ToOLShoruiVisibility
    {
        get
        {
            // Hidden in view mode; otherwise it follows IninjouVisibility, so it shows for every
            // type except attached documents.
            if (this.parentVM.IsViewMode)
            {
                return Visibility.Collapsed;
            }
            return IninjouVisibility; 
        }
    }

    /// <summary>
    /// オンライン書類管理フォルダ
    /// </summary>
    public Visibility OnlineShoruiModeVisibility
    {
        get
        {
            // Shown only for the attached-document folder.
            if(this.shoruiType == TenpuShoruiType.TenpuShorui)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }
    }
    }
}
