/*
 * View model for the application editor screen. It wraps a form-specific IShinseiVM and two
 * ShoruiManagementVM document lists, and exposes the index fields and commands. Check validates
 * the index, saves the inner model, trial-builds a data set in the work folder and then defers to
 * the inner model's own check. enableClose chains Check, the inner model's enableClose and the
 * final data set build in LglShinseiFolder, whose application folder is copied to the local
 * ShinseiFolder. Several commands act only when the inner model is an OtsugouVM.
 * IsEditableNofuFurigana and Exts read XML files once and cache the result.
 */
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.IO;
using JalsaLia.Util.Logging;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    public class ShinseiEditorVM : VMBase, IShinseiEditorVM
    {
        /// <summary>
        /// Used only to record a failed deletion of an existing local data set folder.
        /// </summary>
        private static ILog Log = Logger.GetLog(typeof(ShinseiEditorVM));
        #region コマンド
        /// <summary>
        /// Each command field starts null and is built on the first read of its property, then
        /// reused.
        /// </summary>
        private ICommand _checkCmd;
        private ICommand _saveCmd;
        private ICommand lglBukkenCmd;
        private ICommand lglMeiboCmd;
        private ICommand doBukkenSearchCmd;
        private ICommand loadBukkenSearchCmd;
        private ICommand doHoujinSearchCmd;
        private ICommand loadHoujinSearchCmd;
        private ICommand showCheckCodeCmd;
        private ICommand showPreviewCmd;
        #endregion
        #region コンストラクタ
        /// <summary>
        /// ShinseiVM is not set here. It must be assigned before Save, Check, enableClose or the
        /// tool visibility properties are used, since they call into it without a null check.
        /// </summary>
        public ShinseiEditorVM(ShinseiEditCtx ctx)
        {
            ShinseiCtx = ctx;
            // Both document lists get this view model as parent and differ only in
            // TenpuShoruiType.
            OnlineShoruiVM = new ShoruiManagementVM(this, TenpuShoruiType.TenpuShorui);
            KanrenShoruiVM = new ShoruiManagementVM(this, TenpuShoruiType.KanrenShorui);
        }
        #endregion
        #region プロパティ
        public ShinseiEditCtx ShinseiCtx { get; set; }

        public string AnkenMei { get; set; }

        public string NofuJoho { get; set; }

        /// <summary>
        /// Null means not yet computed. Once set, the getter returns the cached value without
        /// rereading the file.
        /// </summary>
        private bool? isEditableNofuFurigana = null;
        /// <summary>
        /// Reads index.rdf in LglShinseiFolder and looks at the first 納付種別 element only. "手数料なし"
        /// gives false and any other value gives true. A missing context, missing file or missing
        /// element gives true.
        /// </summary>
        public bool IsEditableNofuFurigana
        {
            get
            {
                try
                {
                    if (!isEditableNofuFurigana.HasValue)
                    {
                        // The cache is set to true before the file is read. If loading then
                        // throws, the catch returns true and later calls also get true from the
                        // cache.
                        isEditableNofuFurigana = true;
                        if (ShinseiCtx != null)
                        {
                            string idxpath = Path.Combine(ShinseiCtx.LglShinseiFolder, "index.rdf");
                            if (File.Exists(idxpath))
                            {
                                XDocument xdoc = XDocument.Load(idxpath);
                                if (xdoc != null)
                                {
                                    foreach (XElement e in xdoc.Descendants("納付種別"))
                                    {
                                        string v = e.Value;
                                        switch (v)
                                        {
                                            case "手数料なし":
                                                isEditableNofuFurigana = false;
                                                break;
                                            default:
                                                isEditableNofuFurigana = true;
                                                break;
                                        }
                                        // Leaves the loop after the first element, so any later
                                        // 納付種別 elements are ignored.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    return isEditableNofuFurigana.Value;
                }
                catch
                {
                }
                return true;
            }
        }

        public Visibility NufuJohoVisibility
        {
            get
            {
                // Shows the payment information only while the furigana is editable, so "手数料なし"
                // hides it.
                if (IsEditableNofuFurigana)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        public string Kanyosha { get; set; }

        public string AnkenMemo { get; set; }

        public string TetsudukiMei { get; set; }

        public AnkenStatus AnkenState { get; set; }

        public string AnkenStateStr
        {
            get
            {
                switch (AnkenState)
                {
                    case AnkenStatus.SakuseiChuu:
                        return "作成中";
                    case AnkenStatus.SakuseiZumi:
                        return "作成済み";
                }
                // Any state other than the two handled ones shows as blank.
                return string.Empty;
            }
        }

        public Color AnkenStateColor
        {
            get
            {
                switch (AnkenState)
                {
                    // Only the finished state is highlighted. Every other state has no colour.
                    case AnkenStatus.SakuseiZumi:
                        return Colors.Red;
                }
                return Colors.Transparent;
            }
        }

        /// <summary>
        /// Forwards to the inner model. With no inner model the getter yields an empty string and
        /// the setter drops the value.
        /// </summary>
        public string ToukishoMei
        {
            get
            {
                if (ShinseiVM == null)
                {
                    return string.Empty;
                }
                return ShinseiVM.ToukishoMei;
            }
            set
            {
                if (ShinseiVM != null)
                {
                    ShinseiVM.ToukishoMei = value;
                }
            }
        }

        /// <summary>
        /// Same forwarding and null handling as ToukishoMei.
        /// </summary>
        public string ToukishoCode
        {
            get
            {
                if (ShinseiVM == null)
                {
                    return string.Empty;
                }
                return ShinseiVM.ToukishoCode;
            }
            set
            {
                if (ShinseiVM != null)
                {
                    ShinseiVM.ToukishoCode = value;
                }
            }
        }

        public IShinseiVM ShinseiVM { get; set; }

        public ShoruiManagementVM OnlineShoruiVM { get; set; }

        public ShoruiManagementVM KanrenShoruiVM { get; set; }

        public bool IsViewMode { get; set; }

        public bool IsIndexInfEditable
        {
            get
            {
                // Index fields are editable exactly when the editor is not in view mode.
                return !IsViewMode;
            }
        }


        public int TabControlIndex { get; set; }
        #endregion
        #region 処理
        /// <summary>
        /// Runs the checks in order and stops at the first failure. Any exception is swallowed and
        /// reported as false.
        /// </summary>
        public bool Check()
        {
            // Switches back to the first tab and raises the change so the view shows it while
            // checking.
            if (TabControlIndex != 0)
            {
                TabControlIndex = 0;
                OnPropertyChanged("TabControlIndex");
            }
            try
            {
                string msg = string.Empty;
                // When the index check fails, its message is shown and nothing is saved.
                if (!ShinseiEditorUtility.Instance.CheckIndex(this, out msg))
                {
                    MessageBox.Show(msg);
                    return false;
                }
                // Passing false writes the inner model's data only, leaving the case record
                // untouched.
                Save(false);
                if (CheckShinseiDataSet())
                {
                    // The inner model's own check runs only after the work-folder data set builds
                    // without problems.
                    return ShinseiVM.Check();
                }
            }
            catch
            {
            }
            return false;
        }

        public ICommand CheckCmd
        {
            get
            {
                if (_checkCmd == null)
                {
                    _checkCmd = new RelayCommand(OnCheck);
                }
                return _checkCmd;
            }
        }

        private void OnCheck(object parameter)
        {
            Check();
        }

        /// <summary>
        /// Always saves the inner model, and exceptions from that part propagate. With isUpdate, it
        /// also loads the case record from AnkenFolder, overwrites name, furigana and memo, and
        /// saves it back. Failures in that second part are silently ignored.
        /// </summary>
        public void Save(bool isUpdate)
        {
            ShinseiVM.Save(isUpdate);
            if (isUpdate)
            {
                try
                {
                    var actx = new AnkenCtx();
                    actx.Load(ShinseiCtx.AnkenFolder);
                    actx.AnkenMei = AnkenMei;
                    actx.NofuFurigana = NofuJoho;
                    actx.Memo = AnkenMemo;
                    actx.Save(ShinseiCtx.AnkenFolder);
                }
                catch
                {
                }
            }
        }

        public ICommand SaveCmd
        {
            get
            {
                if (_saveCmd == null)
                {
                    _saveCmd = new RelayCommand(OnSave);
                }
                return _saveCmd;
            }
        }

        private void OnSave(object parameter)
        {
            try
            {
                // Exceptions from the inner save reach the catch below and are shown with their
                // message.
                Save(true);
                MessageBox.Show("一時保存しました。");
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存に失敗しました。\n" + ex.Message);
            }
        }

        /// <summary>
        /// False only when the inner model's exact runtime type is SKoukenVM; a subclass would
        /// still give true. The value is passed into the final data set build.
        /// </summary>
        public bool IsFenrobexValidateCheck
        {
            get
            {
                if (ShinseiVM.GetType() == typeof(SKoukenVM))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Each step runs only if the previous one returned true. An exception from
        /// CreateShinseiDataSet is not caught here, since it is outside Check's try.
        /// </summary>
        public bool enableClose()
        {
            var ret = Check();
            if (ret)
            {
                ret = ShinseiVM.enableClose();
            }
            if (ret)
            {
                ret = CreateShinseiDataSet();
            }
            return ret;
        }


        public Visibility BukkenToolVisibility
        {
            get
            {
                // Visible only when the inner model's exact type is OtsugouVM and TetsudukiId
                // starts with "HM05", ignoring case. For example, "hm05..." qualifies.
                if (ShinseiVM.GetType() == typeof(OtsugouVM) && ShinseiCtx.TetsudukiId.StartsWith("HM05", StringComparison.OrdinalIgnoreCase))
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public ICommand LglBukkenCmd
        {
            get
            {
                if (lglBukkenCmd == null)
                {
                    lglBukkenCmd = new RelayCommand(OnLglBukkenCmd);
                }
                return lglBukkenCmd;
            }
        }

        private void OnLglBukkenCmd(object parameter)
        {
            // The pattern match also accepts subclasses of OtsugouVM, unlike the exact type test
            // in the visibility property.
            if (ShinseiVM is OtsugouVM vm)
            {
                vm.ShowLglBukkenTool();
            }
        }

        public Visibility MeiboToolVisibility
        {
            get
            {
                // Same rule as BukkenToolVisibility, but the prefix is "HM06".
                if (ShinseiVM.GetType() == typeof(OtsugouVM) && ShinseiCtx.TetsudukiId.StartsWith("HM06", StringComparison.OrdinalIgnoreCase))
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public ICommand LglMeiboCmd
        {
            get
            {
                if (lglMeiboCmd == null)
                {
                    lglMeiboCmd = new RelayCommand(OnLglMeiboCmd);
                }
                return lglMeiboCmd;
            }
        }

        /// <summary>
        /// Saves the inner model, lets the user pick rows in the tool and appends each one to the
        /// inner model. A null list from the tool does nothing.
        /// </summary>
        private void OnLglMeiboCmd(object parameter)
        {
            try
            {
                Save(false);
                IList il = ShinseiEditorUtility.Instance.ShowLglMeiboTool();
                if (il != null)
                {
                    if (ShinseiVM is OtsugouVM vm)
                    {
                        // The foreach casts every item to MeiboVM. An item of another type throws,
                        // and the catch below reports it.
                        foreach (MeiboVM row in il)
                        {
                            if (!vm.AppendMeiboNode(row))
                            {
                                // The first row that cannot be appended stops the loop, skipping
                                // Refresh and the completion message.
                                throw new Exception("ノードの追加に失敗しました");
                            }
                        }
                        ShinseiVM.Refresh();
                        MessageBox.Show("名簿選択が完了しました。");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("名簿選択に失敗しました\n" + ex.Message);
            }
        }

        /// <summary>
        /// Trial build into WorkFolder with the fourth Create argument false. Only problems are
        /// shown; success returns true silently. The data set object is disposed either way.
        /// </summary>
        public bool CheckShinseiDataSet()
        {
            using (var sds = new ShinseiDataSet())
            {
                string msg = string.Empty;
                if (sds.Create(ShinseiCtx.WorkFolder, this, true, false, out msg))
                {
                    return true;
                }
                else
                {
                    MessageBox.Show("問題が発見されました。\n\n" + msg, "チェック");
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the final data set into LglShinseiFolder and then copies its application folder
        /// to the local ShinseiFolder. Returns true only after that copy. It returns false when the
        /// build fails, when ShinseiDir is empty or missing, when the user declines to rebuild, or
        /// when deleting the old folder fails.
        /// </summary>
        public bool CreateShinseiDataSet()
        {
            using (var sds = new ShinseiDataSet())
            {
                string msg = string.Empty;
                if (sds.Create(ShinseiCtx.LglShinseiFolder, this, true, IsFenrobexValidateCheck, out msg))
                {
                    //申請フォルダをローカルにコピー
                    string securedShinseiDir = sds.ShinseiDir;
                    if (!string.IsNullOrEmpty(securedShinseiDir))
                    {
                        try
                        {
                            //申請データセット内に申請フォルダがあるか？
                            if (Directory.Exists(securedShinseiDir))
                            {
                                //ローカルに申請フォルダがあるか？
                                if (Directory.Exists(ShinseiCtx.ShinseiFolder))
                                {
                                    // An existing local folder is replaced only after the user
                                    // answers Yes; No returns false and leaves it as is.
                                    if (MessageBox.Show("既にデータセットが作成されています。改めて作成しますか？", "確認", 
                                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                    {
                                        try
                                        {
                                            // Deleting recursively first means the copy lands in a
                                            // folder without leftovers from the previous data set.
                                            Directory.Delete(ShinseiCtx.ShinseiFolder, true);
                                        }
                                        catch (Exception ex)
                                        {
                                            Log.Write(ex);
                                            MessageBox.Show("既存のデータセットの削除に失敗しました。\nフォルダを開く等していないかを確認した上で、改めて処理してください。");
                                            // The delete failure is handled here, so it never
                                            // reaches the outer catch.
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                IOUtils.CopyDirectory(securedShinseiDir, ShinseiCtx.ShinseiFolder);
                                return true;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Copy errors are rethrown as a new exception carrying only the
                            // prefixed message text.
                            throw new Exception("申請フォルダのコピーに失敗\n" + ex.Message);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("データセットの作成中に問題が発生しました。\n\n" + msg);
                }
            }
            return false;
        }

        public ICommand DoBukkenSearchCmd
        {
            get
            {
                if (doBukkenSearchCmd == null)
                {
                    doBukkenSearchCmd = new RelayCommand(OnDoBukkenSearchCmd);
                }
                return doBukkenSearchCmd;
            }
        }

        private void OnDoBukkenSearchCmd(object parameter)
        {
            if (ShinseiVM is OtsugouVM vm)
            {
                // Passes empty strings for both arguments, and the command parameter is not used.
                vm.OnDoBukkenSearchCmd(string.Empty, string.Empty);
            }
        }

        public ICommand LoadBukkenSearchCmd
        {
            get
            {
                if (loadBukkenSearchCmd == null)
                {
                    loadBukkenSearchCmd = new RelayCommand(OnLoadBukkenSearchCmd);
                }
                return loadBukkenSearchCmd;
            }
        }

        private void OnLoadBukkenSearchCmd(object parameter)
        {
            if (ShinseiVM is OtsugouVM vm)
            {
                vm.OnLoadBukkenSearchCmd(string.Empty, string.Empty);
            }
        }

        public ICommand DoHoujinSearchCmd
        {
            get
            {
                if (doHoujinSearchCmd == null)
                {
                    doHoujinSearchCmd = new RelayCommand(OnDoHoujinSearchCmd);
                }
                return doHoujinSearchCmd;
            }
        }

        private void OnDoHoujinSearchCmd(object parameter)
        {
            if (ShinseiVM is OtsugouVM vm)
            {
                // The literal "o" is passed unchanged to the inner model.
                vm.OnDoHoujinSearchCmd("o");
            }
        }

        public ICommand LoadHoujinSearchCmd
        {
            get
            {
                if (loadHoujinSearchCmd == null)
                {
                    loadHoujinSearchCmd = new RelayCommand(OnLoadHoujinSearchCmd);
                }
                return loadHoujinSearchCmd;
            }
        }

        private void OnLoadHoujinSearchCmd(object parameter)
        {
            if (ShinseiVM is OtsugouVM vm)
            {
                vm.OnLoadHoujinSearchCmd();
            }
        }

        /// <summary>
        /// Loads the form XML named after TetsudukiId from LglShinseiFolder, collects the text
        /// containing codes flagged by CheckCode, and shows them in a dialog. If the user confirms,
        /// each flagged code's bitmap is copied to ExtFontsFolder, the code is replaced in its
        /// element, and the file is saved. Returns true whenever something was flagged, whatever
        /// the dialog answer. Returns false when nothing was found or on any exception.
        /// </summary>
        private bool DoJis2004CodeCheck()
        {
            try
            {
                string xmlPath = Path.Combine(ShinseiCtx.LglShinseiFolder, ShinseiCtx.TetsudukiId + ".xml");
                var xdoc = XDocument.Load(xmlPath);
                if (xdoc != null)
                {
                    XElement Inf = xdoc.Root;
                    if (Inf != null)
                    {
                        var grps = new List<CodeCheckCollection>();
                        DoCodeCheckByNode(grps, string.Empty, Inf);

                        if (grps.Count > 0)
                        {
                            var ccdlg = new CheckCode();
                            bool? ret = ccdlg.ShowCodeCheck(grps.ToArray());
                            if (ret.HasValue && ret.Value)
                            {
                                foreach (CodeCheckCollection c in grps)
                                {
                                    string xpath = c.XPath;
                                    foreach (CodeCheckItem ci in c.Codes)
                                    {
                                        ccdlg.CopyCodeBMP(ci.Code, ShinseiCtx.ExtFontsFolder);
                                        // The path holds element names only, with no positions, so
                                        // it selects the first element along that name chain.
                                        XElement target = xdoc.XPathSelectElement(xpath);
                                        // Only the first character of Letter is passed, together
                                        // with the code and the bitmap file name built from the
                                        // code.
                                        AnkenUtility.Instance.replaceGaijiNode(target, ci.Letter[0], ci.Code, ci.Code + ".bmp");
                                    }
                                }
                                xdoc.Save(xmlPath);
                            }
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Walks the tree depth first and extends the path with each local name. For example, root
        /// "申請" with child "申請人" gives "/申請/申請人". All flagged text directly inside one element
        /// merges into one collection. A child's collection is added before its parent's, so deeper
        /// elements come first in the group.
        /// </summary>
        private void DoCodeCheckByNode(List<CodeCheckCollection> group, string xpath, XElement element)
        {
            CodeCheckCollection ccollection = null;
            string name = element.Name.LocalName;
            xpath = xpath + "/" + name;
            //物件特定にはチェック対象なし
            if (name.StartsWith("物件特定情報", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            //会社法人にはチェック対象なし
            if (name.StartsWith("会社法人情報", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            foreach (XNode node in element.Nodes())
            {
                if (node is XText txt)
                {
                    string t = txt.ToString();
                    // A fresh checker is made for every text node.
                    var chk = new CheckCode();
                    CodeCheckItem[] ret = chk.Check(t);
                    if (ret != null && ret.Count() > 0)
                    {
                        if (ccollection == null)
                        {
                            // The first hit in this element creates the collection; later text
                            // nodes in the same element append to its Codes array.
                            ccollection = new CodeCheckCollection(xpath, ret);
                        }
                        else
                        {
                            List<CodeCheckItem> codes = ccollection.Codes.ToList();
                            foreach (CodeCheckItem ci in ret)
                            {
                                codes.Add(ci);
                            }
                            ccollection.Codes = codes.ToArray();
                        }
                    }
                }
                else
                {
                    // Non-text child nodes are searched with the extended path.
                    DoCodeCheckByNode(group, xpath, node as XElement);
                }
            }
            if (ccollection != null)
            {
                group.Add(ccollection);
            }
        }

        public ICommand ShowCheckCodeCmd
        {
            get
            {
                if (showCheckCodeCmd == null)
                {
                    showCheckCodeCmd = new RelayCommand(OnShowCheckCodeCmd);
                }
                return showCheckCodeCmd;
            }
        }

        private void OnShowCheckCodeCmd(object parameter)
        {
            DoJis2004CodeCheck();
        }

        public ICommand ShowPreviewCmd
        {
            get
            {
                if (showPreviewCmd == null)
                {
                    showPreviewCmd = new RelayCommand(OnShowPreviewCmd);
                }
                return showPreviewCmd;
            }
        }

        /// <summary>
        /// Saves the inner model without updating the case record, copies the external font folder
        /// into WorkFolder when it exists, and opens the preview on WorkFolder. Exceptions are not
        /// caught here.
        /// </summary>
        private void OnShowPreviewCmd(object parameter)
        {
            Save(false);
            string ext = ShinseiCtx.ExtFontsFolder;
            if (Directory.Exists(ext))
            {
                IOUtils.CopyDirectory(ext, ShinseiCtx.WorkFolder);
            }
            PreviewManager.Instance.ShowTantaiPreview(ShinseiCtx.TetsudukiId, ShinseiCtx.WorkFolder);
        }

        private string[] _exts;

        /// <summary>
        /// Built once from Yoshiki\AnnexCheck.xml under AppResourcePath. It finds the first List
        /// whose Id equals the first four characters of TetsudukiId (for example "HM05...", which
        /// gives "HM05") and collects each child element's text. TetsudukiId must have at least
        /// four characters. A missing file or no matching List yields an empty array, which is
        /// cached and never reread.
        /// </summary>
        public string[] Exts
        {
            get
            {
                if (_exts == null)
                {
                    var exts = new List<string>();
                    XDocument ExtCheck = null;
                    string path = Path.Combine(AnkenUtility.Instance.AppResourcePath, @"Yoshiki\AnnexCheck.xml");
                    if (File.Exists(path))
                    {
                        ExtCheck = XDocument.Load(path);
                        string id = ShinseiCtx.TetsudukiId.Substring(0, 4);
                        foreach (var l in ExtCheck.Descendants("List"))
                        {
                            if (l.Attribute("Id").Value == id)
                            {
                                foreach (var e in l.Elements())
                                {
                                    exts.Add(e.Value);
                                }
                                break;
                            }
                        }
                    }
                    _exts = exts.ToArray();
                }
                return _exts;
            }
        }

        #endregion
    }
}
