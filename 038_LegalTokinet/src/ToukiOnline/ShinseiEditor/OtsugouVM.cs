/*
 * Drives an editor for a registry application form that is shown as generated HTML in a hosted
 * WebControl. Refresh renders the form from Ctx into convertEdit.html in the work folder and
 * rewrites some script calls so the page's add, delete and copy buttons call back into .NET.
 * Validation and value transfer run through page scripts: "validate", "getLglInputValue" and
 * "setLglInputValue". Save reads the browser's current DOM back into Ctx and can copy the work
 * folder to LglShinseiFolder. The 申請物件, 申請対象 and 委任者 methods each load
 * Ctx.WorkFolder/Ctx.DataFile, edit it with LINQ to XML and save it back. The search commands
 * start LTokiGWApp.exe with a session XML in a temporary folder and import the informer files it
 * produces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using HtmlAgilityPack;
using Legal.G2Bridge.Tokinet.DataModel;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using Legal.Tokinet.ToukiOnline.ShinseiEditor.Tool;
using Legal.UI.Controls;
using Microsoft.Win32;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Windows.Interop;
using System.Windows;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// Editor view model for one form. The browser control, the Ctx data file and the lazily built
    /// templates and option objects are shared by all of its methods.
    /// </summary>
    public class OtsugouVM : VMBase, IShinseiVM
    {
        #region プロパティ
        /// <summary>
        /// Every script call made by this class goes through this control. Check, SaveTokishoInfo
        /// and the refresh helpers all depend on the page loaded into it.
        /// </summary>
        private Legal.UI.Controls.WebControl browser;

        public ShinseiEditCtx Ctx { get; set; }
        /// <summary>
        /// Set only by a successful Refresh, which then raises PropertyChanged so bindings pick up
        /// the regenerated page.
        /// </summary>
        public Uri TemporaryPath { get; set; }
        public IObjHandler HandlerHost { get; set; }
        /// <summary>
        /// Set by SaveTokishoInfo, and only when the page's atesakiToukizyoName input has a
        /// non-empty value.
        /// </summary>
        public String ToukishoMei { get; set; }
        /// <summary>
        /// Set by SaveTokishoInfo from the atesakiToukizyoCode input, and only when that input has
        /// a non-empty value.
        /// </summary>
        public String ToukishoCode { get; set; }

        /// <summary>
        /// Passes the call straight to the page and returns whatever the script returns. That may
        /// be null or a non-string, and Check tests for both.
        /// </summary>
        public object InvokeScript(string scriptName, object[] args)
        {
            return browser.InvokeScript(scriptName, args);
        }
        #endregion

        #region コンストラクタ
        public OtsugouVM(Legal.UI.Controls.WebControl browser, ShinseiEditCtx ctx)
        {
            // The handler is built before Refresh is called. The page is therefore generated while
            // the handler object already refers to this view model.
            this.browser = browser;
            this.Ctx = ctx;

            this.HandlerHost = new OtsugouHandler(this);
            
            // Refresh runs in the constructor, so TemporaryPath is already set when the view first
            // binds to it.
            this.Refresh();

        }
        #endregion


        #region メソッド

        #region 最新化
        public void Refresh()
        {
            // The catch is empty. On any failure TemporaryPath keeps its old value and no change
            // notification is raised.
            try
            {
                // HTML文書を作成
                string path = Path.Combine(Ctx.WorkFolder, "convertEdit.html");
                // The old page is deleted first, so the file always reflects a fresh render from
                // Ctx.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                HtmlDocument doc = ShinseiEditorUtility.Instance.CreateInputHtml(Ctx);
                doc.Save(path);

                // The saved HTML is read back as text so that plain string replacements can be
                // applied to the whole document before it is rewritten.
                string src = string.Empty;
                using (TextReader sr = new StreamReader(path))
                {
                    src = sr.ReadToEnd();
                    // Both replacements apply to every occurrence in the page, not only the first.
                    src = src.Replace("xmlvalue", "xmlValue");
                    src = src.Replace("celling=\"0\"", "celling=\"1\"");
                    //HM05以外ならボタンを置き換える。
                    if (!Ctx.TetsudukiId.StartsWith("HM05", StringComparison.OrdinalIgnoreCase))
                    {
                        src = src.Replace("addSeikyuTaisho(true);", "window.external.addNewMeiboTouroku();");
                        src = src.Replace("sikyuInfoInputAreaDelete(this);", "sikyuInfoInputAreaDelete(this); window.external.removeMeiboTouroku(getSygOtuSerialNumber(getBaseDiv(this)));");
                        src = src.Replace("addDouitsuSeikyuTaisho(this,true);", "LglcopyMeiboTouroku(getBaseDiv(this));");
                    }
                }
                // If the text read back is empty, the file is left exactly as HtmlDocument.Save
                // wrote it.
                if (!string.IsNullOrEmpty(src))
                {
                    using (TextWriter sw = new StreamWriter(path))
                    {
                        sw.Write(src);
                    }
                }

                // The Uri is built from the local path, so it becomes a file: URI for the browser.
                TemporaryPath = new Uri(path);
                this.OnPropertyChanged("TemporaryPath");
            }
            catch
            {
            }
        }

        private ICommand _refreshCmd;
        /// <summary>
        /// Created on first access, so every later get returns the same command instance.
        /// </summary>
        public ICommand RefreshCmd
        {
            get
            {
                if (_refreshCmd == null)
                    _refreshCmd = new RelayCommand(this.OnRefresh);
                return _refreshCmd;
            }
        }
        private void OnRefresh(object parameter)
        {
            this.Refresh();
        }
        #endregion
        #region チェック
        /// <summary>
        /// Convenience overload that validates and shows the completion box on success.
        /// </summary>
        public bool Check()
        {
            return Check(true);
        }
        /// <summary>
        /// Succeeds only when the page's "validate" returns a string whose first character is "0".
        /// For example, "0" or "0ok" returns true. A result such as "1..." fetches the "error"
        /// value through getLglInputValue, shows it and returns false. A null or non-string result
        /// returns false and shows no message at all.
        /// </summary>
        public bool Check(bool isShowCompleteMessage)
        {
            object obj = this.InvokeScript("validate", null);
            if (obj != null && obj.GetType() == typeof(string))
            {
                string txt = (string)obj;
                // An empty string fails the emptiness test and takes the error branch, so it is
                // treated as a failure.
                if (!string.IsNullOrEmpty(txt) && txt.Substring(0, 1) == "0")
                {
                    if (isShowCompleteMessage)
                    {
                        #region 簡素化の為変更
                        TopMostMessageBox msgBox = new TopMostMessageBox();
                        msgBox.Title = "データチェック";
                        msgBox.Message = "チェックが完了しました。";
                        msgBox.IsOkOnly = true;
                        msgBox.ShowDialog();
                        #endregion
                    }
                    return true;
                }
                else
                {
                    List<string> args = new List<string>();
                    args.Add("error");
                    // The script receives a single argument, "error". The value it returns is
                    // shown as the message text.
                    obj = this.InvokeScript("getLglInputValue", args.ToArray());
                    if (obj != null)
                    {
                        #region 簡素化の為変更
                        TopMostMessageBox msgBox = new TopMostMessageBox();
                        msgBox.Title = "データチェック";
                        msgBox.Message = obj.ToString();
                        msgBox.IsOkOnly = true;
                        msgBox.ShowDialog();
                        #endregion
                    }
                }
            }
            return false;
        }

        private ICommand _checkCmd;
        public ICommand CheckCmd
        {
            get
            {
                if (_checkCmd == null)
                    _checkCmd = new RelayCommand(this.OnCheck);
                return _checkCmd;
            }
        }
        /// <summary>
        /// The return value of Check is ignored here. The command only shows the result to the
        /// user.
        /// </summary>
        private void OnCheck(object parameter)
        {
            // バリデーション前にHTML文書を登記申請書情報.xmlに保存する。
            this.Save(false);

            this.Check();
        }
        #endregion
        #region 保存
        /// <summary>
        /// Copies the destination office and receiving-place inputs from the browser's live DOM
        /// into Ctx. It reads the DOM, not the generated file, because values typed by the user
        /// exist only in the browser.
        /// </summary>
        private void SaveTokishoInfo()
        {
            try
            {
                string html = browser.GetCurrentHtmlDocument();
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(html);

                // The body check only gates the loop. "//input" is an absolute XPath, so inputs
                // anywhere in the document are scanned. If no input matches, HtmlAgilityPack
                // returns null, the foreach throws, and the catch ends the method with nothing
                // further written.
                HtmlNode bodynode = doc.DocumentNode.SelectSingleNode("//body");
                if (bodynode != null)
                {
                    string id = string.Empty;
                    string name = string.Empty;
                    string value = string.Empty;
                    foreach (HtmlNode n in bodynode.SelectNodes("//input"))
                    {
                        id = (n.Attributes["id"] != null) ? n.Attributes["id"].Value : string.Empty;
                        // Inputs without an id, or with an empty value, are skipped. Clearing one
                        // of these fields in the page therefore leaves the old value in Ctx.
                        if (!string.IsNullOrEmpty(id))
                        {
                            name = (n.Attributes["name"] != null) ? n.Attributes["name"].Value : string.Empty;
                            value = (n.Attributes["value"] != null) ? n.Attributes["value"].Value : string.Empty;
                            if (!string.IsNullOrEmpty(value))
                            {
                                // For most ids the input's own name attribute is the XPath handed
                                // to setNodeValue. The three seigyo ids write to fixed 制御情報 paths
                                // instead.
                                switch (id)
                                {
                                    case "KankatsuTokizyoName":
                                        ShinseiEditorUtility.Instance.setNodeValue(Ctx, name, value);
                                        break;
                                    case "KankatsuTokizyoCode":
                                        ShinseiEditorUtility.Instance.setNodeValue(Ctx, name, value);
                                        break;
                                    case "KankatsuTokizyoId":
                                        ShinseiEditorUtility.Instance.setNodeValue(Ctx, name, value);
                                        break;
                                    case "atesakiToukizyoName":
                                        ShinseiEditorUtility.Instance.setNodeValue(Ctx, name, value);
                                        ToukishoMei = value;
                                        // This test reads 受取場所区分 as it currently stands in Ctx. If
                                        // the uketoriBashoKubun input comes later in the page, the
                                        // value written during an earlier Save decides the
                                        // outcome.
                                        if (ShinseiEditorUtility.Instance.getNodeValue(Ctx, "//受取場所区分").Equals("登記所"))
                                        {
                                            //受取場所が登記所の場合
                                            ShinseiEditorUtility.Instance.setNodeValue(Ctx, "//サービスセンター/サービスセンター名", string.Empty);
                                            ShinseiEditorUtility.Instance.setNodeValue(Ctx, "//サービスセンター/サービスセンターコード", string.Empty);
                                        }
                                        break;
                                    case "atesakiToukizyoCode":
                                        ShinseiEditorUtility.Instance.setNodeValue(Ctx, name, value);
                                        ToukishoCode = value;
                                        break;
                                    case "seigyoTeisyutuSakiShikibetu":
                                        ShinseiEditorUtility.Instance.setNodeValue(Ctx, "//制御情報/提出先情報識別", value);
                                        break;
                                    case "seigyoTeisyutuSakiCode":
                                        ShinseiEditorUtility.Instance.setNodeValue(Ctx, "//制御情報/提出先コード", value);
                                        break;
                                    case "seigyoTeisyutuSakiName":
                                        ShinseiEditorUtility.Instance.setNodeValue(Ctx, "//制御情報/提出先名称", value);
                                        break;
                                    case "uketoriBashoKubun":
                                        ShinseiEditorUtility.Instance.setNodeValue(Ctx, name, value);
                                        break;
                                    case "uketoriBashoName":
                                        // The service-center name is kept only when Ctx already
                                        // says サービスセンター. Any other value blanks it. The same
                                        // input-order dependence applies as for the destination
                                        // office.
                                        if (ShinseiEditorUtility.Instance.getNodeValue(Ctx, "//受取場所区分").Equals("サービスセンター"))
                                        {
                                            ShinseiEditorUtility.Instance.setNodeValue(Ctx, "//サービスセンター/サービスセンター名", value);
                                        }
                                        else
                                        {
                                            ShinseiEditorUtility.Instance.setNodeValue(Ctx, "//サービスセンター/サービスセンター名", string.Empty);
                                        }
                                        break;
                                    case "uketoriBashoCode":
                                        // Mirrors the name case. The code survives only when
                                        // 受取場所区分 is サービスセンター.
                                        if (ShinseiEditorUtility.Instance.getNodeValue(Ctx, "//受取場所区分").Equals("サービスセンター"))
                                        {
                                            ShinseiEditorUtility.Instance.setNodeValue(Ctx, "//サービスセンター/サービスセンターコード", value);
                                        }
                                        else
                                        {
                                            ShinseiEditorUtility.Instance.setNodeValue(Ctx, "//サービスセンター/サービスセンターコード", string.Empty);
                                        }
                                        break;

                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Order matters. The visible office inputs go into Ctx first, then the hidden-area values.
        /// Only after both steps is the work folder copied when isUpdate is true, so the copy
        /// contains the freshest data.
        /// </summary>
        public void Save(bool isUpdate)
        {
            #region 宛先登記所情報の保存
            this.SaveTokishoInfo();
            #endregion
            #region Hiddenエリアの値をXmlに登記
            ShinseiEditorUtility.Instance.SaveHiddenNodeValue(browser, Ctx);
            #endregion
            #region 最新化する場合
            if (isUpdate)
            {
                // HTML文書を保存
                try
                {
                    string target = null;
                    string copy = null;
                    // Only top-level files are copied. Subfolders of the work folder are not. An
                    // exception on any file stops the remaining copies silently.
                    foreach (string file in Directory.GetFiles(Ctx.WorkFolder))
                    {
                        target = Path.GetFileName(file);

                        copy = Path.Combine(Ctx.WorkFolder, target);
                        target = Path.Combine(Ctx.LglShinseiFolder, target);

                        // File.Copy without the overwrite flag throws when the target exists, so
                        // the old copy is deleted first.
                        if (File.Exists(target))
                        {
                            File.Delete(target);
                        }

                        File.Copy(copy, target);
                    }
                }
                catch
                {
                }
            }
            #endregion
        }

        private ICommand _saveCmd;
        public ICommand SaveCmd
        {
            get
            {
                if (_saveCmd == null)
                    _saveCmd = new RelayCommand(this.OnSave);
                return _saveCmd;
            }
        }
        private void OnSave(object parameter)
        {
            this.Save(true);
        }

        /// <summary>
        /// Closing is allowed only after a silent validation passes. On failure nothing is saved
        /// and false is returned. On success the full save, including the folder copy, runs before
        /// true is returned.
        /// </summary>
        public bool enableClose()
        {
            if (!this.Check(false))
            {
                return false;
            }

            this.Save(true);

            return true;
        }
        #endregion

        #region 物件選択

        /// <summary>
        /// Created on first use and then shared by AddBukkenNode, copyBukkenTouroku,
        /// AppendMeiboNode and copyMeiboTouroku. All of them read their default 請求事項, 共同担保 and 請求種類
        /// values from it.
        /// </summary>
        private LOtsugouOption _OtsugouOption;

        /// <summary>
        /// Cached first 申請物件 from the latest template XML for this procedure. If loading fails it
        /// stays null, and each later call tries to load it again.
        /// </summary>
        private XElement _bukkenNode;
        //物件新規ノードを作成
        private XElement NewBukkenNode()
        {
            if (_bukkenNode == null)
            {
                try
                {
                    string yosikiFolder = ResourceUpdateManager.Instance.GetLastestYoshikiFolder(Ctx.TetsudukiId);
                    XDocument doc = XDocument.Load(Path.Combine(yosikiFolder, Ctx.TetsudukiId + ".xml"));
                    // ElementAt(0) throws when the template has no 申請物件. The catch leaves the
                    // cache null, and the built-in node below is used.
                    _bukkenNode = doc.Descendants("申請物件").ElementAt(0);
                }
                catch
                {
                }
            }
            // Callers get a deep copy, so editing the returned node never alters the cached
            // template.
            XElement newNode = (_bukkenNode != null) ? new XElement(_bukkenNode) : null;
            if (_bukkenNode == null)
            {
                // The fallback node has the same element names that AddBukkenNode and
                // copyBukkenTouroku write to. Without those elements their Element(...) calls
                // would throw.
                newNode = new XElement("申請物件"
                        , new XElement("物件特定情報"
                            , new XElement("物件種別", "土地")
                            , new XElement("物件指定", "所在")
                            , new XElement("地番区域情報", "")
                            , new XElement("地番家屋番号情報", "")
                            , new XElement("不動産番号", "")
                        )
                        , new XElement("通数", "1")
                        , new XElement("請求種類", "登記事項")
                        , new XElement("請求事項", "全部事項")
                        , new XElement("登記年月日", "")
                        , new XElement("事件情報", "")
                        , new XElement("図面請求事項"
                            , new XElement("土地図面要否"
                                , new XElement("土地所在図", "否")
                                , new XElement("地役権図", "否")
                            )
                        )
                        , new XElement("共同担保", "除く")
                        , new XElement("信託目録請求項目", "除く")
                        , new XElement("閉鎖年月日", "")
                        , new XElement("管轄登記所"
                            , new XElement("管轄登記所名", "")
                            , new XElement("管轄登記所コード", "")
                            , new XElement("管轄情報識別", "01")
                        )
                   );
            }
            return newNode;
        }
        //指定順序の物件ノードを取得
        private XElement GetBukkenNode(XDocument doc, string index)
        {
            // An empty index means "first blank 申請物件", found through GetBukkenNewNode. Otherwise
            // the string is placed in a positional XPath predicate, so "2" selects the second 申請物件
            // among its siblings. A non-numeric index makes the XPath throw to the caller.
            if (doc == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(index))
            {
                return GetBukkenNewNode(doc);
            }
            else
            {
                return doc.FirstNode.XPathSelectElement("//申請物件[" + index + "]");
            }
        }
        //空き物件ノードを取得
        private XElement GetBukkenNewNode(XDocument doc)
        {
            // Probes positions 1, 2, 3 and so on until no node is found, and returns the first
            // node that is still blank. Example: if node 1 has a 地番区域情報 and node 2 has 物件指定 所在
            // with both number fields empty, node 2 is returned. It returns null when every node
            // is filled. A missing child element also ends the search with null.
            XElement emptyNode = null;
            int i = 1;
            while (true)
            {
                try
                {
                    XElement node = GetBukkenNode(doc, i.ToString());
                    if (node != null)
                    {
                        XElement bken = node.Element("物件特定情報");
                        // Nodes without 物件特定情報 are skipped rather than treated as blank.
                        if (bken != null)
                        {
                            string syozai = bken.Element("物件指定").Value;
                            // For 所在-type nodes, blank means both the district and the lot or
                            // house number are empty. For any other 物件指定, blank means 不動産番号 is
                            // empty.
                            if (syozai.StartsWith("所在", StringComparison.OrdinalIgnoreCase))
                            {
                                string chiban = bken.Element("地番区域情報").Value;
                                string kaoku = bken.Element("地番家屋番号情報").Value;
                                if (string.IsNullOrEmpty(chiban) && string.IsNullOrEmpty(kaoku))
                                {
                                    emptyNode = node;
                                    break;
                                }
                            }
                            else 
                            {
                                string bango = bken.Element("不動産番号").Value;
                                if (string.IsNullOrEmpty(bango))
                                {
                                    emptyNode = node;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                catch
                {
                    break;
                }
                i++;
            }
            return emptyNode;
        }
        /// <summary>
        /// Passing a null node makes AddBukkenNode build a new node and insert it. The empty index
        /// makes it apply the option defaults. The file is saved only on success.
        /// </summary>
        public bool AppendNewBukkenNode(Tool.BukkenVM bukkenvm, FudousanInformer fi)
        {
            try
            {
                string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
                XDocument doc = XDocument.Load(file);
                if (this.AddBukkenNode(doc, string.Empty, null, bukkenvm, fi))
                {
                    doc.Save(file);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// A null or empty index reuses the first blank 申請物件. A numeric index past the end yields
        /// null, so a new node is appended instead.
        /// </summary>
        public bool UpdateBukkenNode(string index, Tool.BukkenVM bukkenvm, FudousanInformer fi)
        {
            try
            {
                string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
                XDocument doc = XDocument.Load(file);
                XElement bukkenNode = GetBukkenNode(doc, index);

                if (this.AddBukkenNode(doc, index, bukkenNode, bukkenvm, fi))
                {
                    doc.Save(file);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Fills one 申请物件 in the loaded document from either an informer or a BukkenVM. Returns
        /// false if any step throws, and callers then skip saving.
        /// </summary>
        private bool AddBukkenNode(XDocument doc, string index, XElement bukkenNode, Tool.BukkenVM bukkenvm, FudousanInformer finf)
        {
            try
            {
                bool pAdd = false;
                #region bukkenNodeがNullなら新規に作る。
                // pAdd records that the node is new and must still be attached to the document at
                // the end.
                if (bukkenNode == null)
                {
                    bukkenNode = this.NewBukkenNode();
                    pAdd = true;
                }
                #endregion

                if (bukkenNode != null)
                {
                    #region インデックスが指定されていなかったり＝０なら
                    // Option defaults are applied only for an unspecified index or "0". That
                    // includes the blank-node reuse path taken when the index is null, so a reused
                    // blank node also receives them.
                    if (string.IsNullOrEmpty(index) || index == "0")
                    {
                        if (_OtsugouOption == null)
                        {
                            _OtsugouOption = new LOtsugouOption();
                        }
                        string shikyuTaishou = _OtsugouOption.SeikyuTaishou;
                        if (!string.IsNullOrEmpty(shikyuTaishou))
                        {
                            bukkenNode.Element("請求事項").Value = shikyuTaishou;
                        }
                        string kyoutan = _OtsugouOption.Kyoutan;
                        if (!string.IsNullOrEmpty(kyoutan))
                        {
                            bukkenNode.Element("共同担保").Value = kyoutan;
                        }
                    }
                    #endregion
                }
                #region 物件情報ノード
                // With a null BukkenVM, only the option defaults and the insertion happen. This is
                // why callers that import informers pass new BukkenVM() instead of null.
                if (bukkenvm != null)
                {
                    XElement bukkenInfo = bukkenNode.Element("物件特定情報");
                    if (bukkenInfo != null)
                    {
                        string OLbukkenKind = string.Empty;
                        XElement OLShozai = null;
                        string OLChiban = string.Empty;
                        #region FudousanInformer
                        // Informer data takes precedence. The BukkenVM's own fields are then
                        // ignored except for its null check.
                        if (finf != null)
                        {
                            OLbukkenKind = finf.BukkenKind;
                            OLShozai = finf.OLShozai;
                            OLChiban = finf.Chiban;

                            // The informer's bitmaps are written to ExtFontsFolder before the node
                            // is filled in.
                            finf.SaveBitmap(this.Ctx.ExtFontsFolder);
                            #region 2014/1/17 sim不完全修正対応
                            try
                            {
                                // A building informer is recorded as 土地 when this node's 請求種類 is
                                // 地図. Any exception in the test leaves the kind unchanged.
                                if (OLbukkenKind.Equals("建物") && GetNodeValue(bukkenNode.Element("請求種類")).Equals("地図"))
                                {
                                    OLbukkenKind = "土地";
                                }
                            }
                            catch
                            {
                            }
                            #endregion

                            #region 2013/6/19　管轄登記所情報を改修
                            // The office is updated only when the informer carries one. Otherwise
                            // the node keeps its existing 管轄登記所.
                            if (finf.Toukisho != null)
                            {
                                UpdateToukishoInfo(doc, bukkenNode, finf.Toukisho.ToukisyoName, finf.Toukisho.ToukisyoCode);
                            }
                            #endregion
                        }
                        else
                        {
                            // Any Type other than "土地" becomes 建物. The address is wrapped in a
                            // throwaway element so RegulerSyozai can rewrite its value in place.
                            OLbukkenKind = (bukkenvm.Type == "土地") ? "土地" : "建物";
                            OLShozai = RegulerSyozai(OLbukkenKind, new XElement("aaa", bukkenvm.Syozai));
                            OLChiban = RegulerChibanOrKaoku(bukkenvm.Chiban);

                            #region 2013/6/19　管轄登記所情報を改修
                            UpdateToukishoInfo(doc, bukkenNode, bukkenvm.OLToukishoMei, bukkenvm.OLToukishoCode);
                            #endregion

                        }
                        #endregion
                        bukkenInfo.Element("物件種別").Value = OLbukkenKind;
                        bukkenInfo.Element("物件指定").Value = "所在";
                        #region 2014/1/22 LglShozaiUtility修正対応

                        // The district is emptied and then filled node by node. Inline child
                        // elements, such as the external-character elements that
                        // OnDoBukkenSearchCmd later shows as ■, survive instead of being flattened
                        // to text. A null OLShozai throws here and makes the method return false.
                        bukkenInfo.Element("地番区域情報").Value = string.Empty;

                        foreach (XNode n in OLShozai.Nodes()) 
                        {
                            bukkenInfo.Element("地番区域情報").Add(n);
                        }
                        #endregion
                        bukkenInfo.Element("地番家屋番号情報").Value = OLChiban;
                    }
                }
                #endregion
                #region 新規ノードの登記
                // A new node is inserted just before the first 交付方法. If the document has none, the
                // node is never attached, yet the method still returns true and the caller saves
                // the unchanged document.
                if (pAdd)
                {
                    foreach (XElement node in doc.Descendants("交付方法"))
                    {
                        node.AddBeforeSelf(bukkenNode);
                        break;
                    }
                }
                #endregion

                return true;
            }
            catch
            {
            }
            return false;
        }
        
        /// <summary>
        /// 物件ノードの管轄登記所情報を更新する
        /// </summary>
        private void UpdateToukishoInfo(XDocument doc, XElement bukkenNode, string toukishoMei , string toukishoCode)
        {
            // 管轄情報識別 is derived from 請求種類. 登記事項 gives "01". 地図 gives "02" when the node's office
            // code equals the 宛先登記所 code and "03" otherwise. 図面 gives "03". Any other value keeps
            // "01". Example: 地図 with code "0100" and 宛先 code "0100" gives "02".
            try
            {
                XElement ElmKankatsu = bukkenNode.Element("管轄登記所");
                ElmKankatsu.Element("管轄登記所名").Value = toukishoMei;
                ElmKankatsu.Element("管轄登記所コード").Value = toukishoCode;

                //請求種類で識別情報を決める

                string seikyuSyurui = bukkenNode.Element("請求種類").Value;
                string tgtTkshCode = toukishoCode;
                //情報識別
                string kanTouKankatu = "01";
                try
                {
                    // The 宛先 code is read before the switch. If any element on that path is
                    // missing, the inner catch leaves "01" even for 地図 or 図面.
                    string AtesakiCode = doc.Root.Element("申請書情報").Element("宛先登記所").Element("登記所コード").Value;
                    switch (seikyuSyurui)
                    {
                        case "登記事項":
                            {
                                kanTouKankatu = "01";
                                break;
                            }
                        case "地図":
                            {
                                kanTouKankatu = tgtTkshCode == AtesakiCode ? "02" : "03";
                                break;
                            }
                        case "図面":
                            {
                                kanTouKankatu = "03";
                                break;
                            }
                    }
                }
                catch { };
                ElmKankatsu.Element("管轄情報識別").Value = kanTouKankatu;

            }
            catch { };
        }

        private XElement RegulerSyozai(string kind, XElement value)
        {
            // Only 建物 addresses go through the external split service. A 土地 address is returned
            // untouched. Because result is the same element that was passed in, the caller's
            // element is modified in place.
            XElement result = value;
            if (kind == "建物")
            {
                //city-syozai
                XDocument reqDoc = new XDocument();
                XElement reqSes = new XElement("CmdSession",
                                        new XElement("Request",
                                            new XElement("Addr", result.Value)));
                reqDoc.Add(reqSes);

                string tempDir = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
                string reqPath = Path.Combine(tempDir, Guid.NewGuid().ToString("N") + ".xml");

                // The request is written to a GUID-named file in the shared temp folder. The
                // command service receives the path, and the result is read back from that same
                // file.
                reqDoc.Save(reqPath);

                List<string> args = new List<string>();
                args.Add("/Session=\"" + reqPath + "\"");
                LShinseiUtility.Instance.LglTopicsDoCmdService("tkjouhou\\SplitBukkenStr", args.ToArray(), "データ変換中..."); 

                //XML Parse
                reqDoc = XDocument.Load(reqPath);
                if (reqDoc != null)
                {
                    XElement roo = reqDoc.Root.Element("Result");
                    // The address is replaced only when Result/Status is "0" and Values/tsyozai
                    // exists. Otherwise the original address is returned.
                    if (roo != null && roo.Element("Status") != null && roo.Element("Status").Value == "0")
                    {
                        XElement resEle = roo.Element("Values");
                        if (resEle != null && resEle.Element("tsyozai") != null)
                        {
                            // Setting Value replaces all of the element's children with plain
                            // text.
                            result.Value = resEle.Element("tsyozai").Value;
                        }
                    }
                }
            }
            return result;

        }

        private string RegulerChibanOrKaoku(string value)
        {
            // Replacement order matters. "番地" and "番の" are handled before "番", so "１２番地" becomes
            // "１２－" rather than "１２－地", and a single trailing dash is then removed.
            string result =value.Replace("番地", "－");
            result = result.Replace("番の", "－");
            result = result.Replace("番", "－");
            result = result.Replace("の", "－");
            if (result.Length > 1 && result.Substring(result.Length - 1) == "－")
            {
                result = result.Substring(0, result.Length - 1);
            }
            char[] chars = result.ToCharArray();
            string kukaku = string.Empty;
            bool isBreak = false;

            // Scans backwards, keeping full-width digits, dashes and 甲乙丙丁, and stops at the first
            // other character. Example: "中央１丁目５番３" becomes "中央１丁目５－３". The scan keeps "３", "－" and
            // "５", then stops at "目", giving "５－３". Half-width digits are not in the list, so they
            // end the scan.
            for (int i = chars.Length - 1; i >= 0; i--)
            {
                switch (chars[i])
                {
                    //下記の文字は切り抜きフラグを立てない
                    case '－':
                    case '丁':
                    case '丙':
                    case '乙':
                    case '甲':
                    case '０':
                    case '１':
                    case '２':
                    case '３':
                    case '４':
                    case '５':
                    case '６':
                    case '７':
                    case '８':
                    case '９':
                        kukaku = kukaku.Insert(0, chars[i].ToString());
                        
                        break;
                    //切り抜き、スペースが見つかったら切り抜きフラグを立てる
                    default:
                        // The stopping character is kept only when it is the first character and
                        // not an ideographic space (U+3000), or when the character before it is an
                        // ideographic space.
                        if (i == 0)
                        {
                            if (chars[i] != (char)12288)
                            {
                                kukaku = kukaku.Insert(0, chars[i].ToString());
                            }
                        }
                        //一つ前が全角スペースなら、その文字までを切り抜く
                        else if ((chars[i] != (char)12288) && (chars[i - 1] == (char)12288))
                        {
                            kukaku = kukaku.Insert(0, chars[i].ToString());
                        }
                        isBreak = true;
                        break;
                }
                if (isBreak) break;
            }
            return kukaku;
            
        }

        public bool RemoveBukkenNode(string index)
        {
            // The index is 1-based over all 申請物件 in document order. A non-numeric index returns
            // false without saving. A number with no match still saves the file and returns true.
            try
            {
                string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
                XDocument doc = XDocument.Load(file);
                int idx = 0;
                if (!int.TryParse(index, out idx))
                {
                    return false;
                }
                int i = 1;
                XElement removeElement = null;
                foreach (XElement node in doc.Descendants("申請物件"))
                {
                    if (idx == i)
                    {
                        removeElement = node;
                        break;
                    }
                    i++;
                }
                if (removeElement != null)
                {
                    removeElement.Remove();
                }
                doc.Save(file);
                return true;
            }
            catch
            {
            }
            return false;
        }
        public bool copyBukkenTouroku(string index)
        {
            // Clones the indexed 申請物件 into a fresh template node and inserts it directly after the
            // source. Only 物件特定情報 and 管轄登記所 are carried over. The other fields take the template
            // defaults and the option defaults.
            try
            {
                string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
                XDocument doc = XDocument.Load(file);
                int idx = 0;
                if (!int.TryParse(index, out idx))
                {
                    return false;
                }
                int i = 1;
                XElement target = null;
                foreach (XElement node in doc.Descendants("申請物件"))
                {
                    if (idx == i)
                    {
                        target = node;
                        break;
                    }
                    i++;
                }
                if (target != null)
                {
                    XElement newNode = this.NewBukkenNode();

                    if (_OtsugouOption == null)
                    {
                        _OtsugouOption = new LOtsugouOption();
                    }
                    string shikyuTaishou = _OtsugouOption.SeikyuTaishou;
                    if (!string.IsNullOrEmpty(shikyuTaishou))
                    {
                        newNode.Element("請求事項").Value = shikyuTaishou;
                    }
                    string kyoutan = _OtsugouOption.Kyoutan;
                    if (!string.IsNullOrEmpty(kyoutan))
                    {
                        newNode.Element("共同担保").Value = kyoutan;
                    }

                    // ReplaceAll is given elements that already have a parent. LINQ to XML copies
                    // such nodes, so the source node keeps its children.
                    newNode.Element("物件特定情報").ReplaceAll(target.Element("物件特定情報").Elements());
                    newNode.Element("管轄登記所").ReplaceAll(target.Element("管轄登記所").Elements());

                    target.AddAfterSelf(newNode);
                }
                doc.Save(file);
                return true;
            }
            catch
            {
            }
            return false;
        }
        #endregion
        #region 申請対象

        /// <summary>
        /// Cached first 申請対象 from the template, loaded once. It is retried on later calls while it
        /// remains null.
        /// </summary>
        private XElement _meiboNode;
        public XElement NewMeiboNode()
        {
            if (_meiboNode == null)
            {
                try
                {
                    string yosikiFolder = ResourceUpdateManager.Instance.GetLastestYoshikiFolder(Ctx.TetsudukiId);
                    XDocument doc = XDocument.Load(Path.Combine(yosikiFolder, Ctx.TetsudukiId + ".xml"));
                    _meiboNode = doc.Descendants("申請対象").ElementAt(0);
                    // An empty 通数 in the template is set to "1" in the cache itself, so every copy
                    // starts with one copy requested. The built-in fallback below leaves 通数 empty.
                    if (_meiboNode.Element("通数") != null && string.IsNullOrEmpty(_meiboNode.Element("通数").Value) ) 
                    {
                        _meiboNode.Element("通数").Value = "1";
                    }
                }
                catch
                {
                }
            }
            // Callers get a deep copy, so the cached template stays unchanged.
            XElement newNode = (_meiboNode != null) ? new XElement(_meiboNode) : null;
            if (_meiboNode == null)
            {
                newNode = new XElement("申請対象"   
                        , new XElement("会社法人情報"
                            , new XElement("会社法人等番号情報"
                                , new XElement("会社法人区分", "")
                                , new XElement("会社順序番号", "")
                            )
                            , new XElement("商号", "")
                            , new XElement("本店", "")
                            , new XElement("状態", "")
                        )
                        , new XElement("管轄登記所"
                            , new XElement("管轄登記所名", "")
                            , new XElement("管轄登記所コード", "")
                        )
                        , new XElement("請求事項", "全部事項")
                        , new XElement("請求種類", "現在事項")
                        , new XElement("請求事項区要否"
                            , new XElement("株式資本区", "否")
                            , new XElement("目的区", "否")
                            , new XElement("役員区", "否")
                            , new XElement("支店従たる事務所区", "否")
                            , new XElement("支配人代理人区", "否")
                            , new XElement("その他", "否")
                        )
                        , new XElement("対象支配人氏名", "")
                        , new XElement("その他の事項", "")
                        , new XElement("対象代表者氏名", "")
                        , new XElement("通数", "")
                   );
            }
            return newNode;
        }
        private XElement GetMeiboNode(XDocument doc, string index)
        {
            // Unlike GetBukkenNode, an empty index returns null here instead of searching for a
            // blank node.
            if (doc == null)
            {
                return null;
            }
            if (string.IsNullOrEmpty(index))
            {
                return null;
            }
            else
            {
                return doc.FirstNode.XPathSelectElement("//申請対象[" + index + "]");
            }
        }
        public bool AppendMeiboNode(Tool.MeiboVM meibovm)
        {
            // An empty index means "reuse the first blank 申請対象, or append".
            return this.AppendMeiboNode(string.Empty, meibovm);
        }
        public bool AppendMeiboNode(string index, Tool.MeiboVM meibovm) 
        {
            // Loads the data file, chooses a target 申請対象, fills it from meibovm and saves. Index
            // selection works as follows. Empty reuses the first node whose 商号 and 本店 are both
            // empty. "0" always creates a new node. Any other value picks that 1-based node in
            // document order, or appends a new one when it does not exist.
            try
            {
                string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
                XDocument doc = XDocument.Load(file);
                bool pAdd = true;                
                XElement meiboNode = null;
                #region 指定順序の対象追加済みノードを取得する。
                #region インデックス指定なし
                if (string.IsNullOrEmpty(index)) // インデックス指定なし
                {
                    foreach (XElement node in doc.Descendants("申請対象"))
                    {
                        // ElementAt(0) throws if a 申請対象 lacks 商号 or 本店. The outer catch then
                        // returns false without saving.
                        string name= node.Descendants("商号").ElementAt(0).Value;
                        string juusho = node.Descendants("本店").ElementAt(0).Value;
                        if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(juusho))
                        {
                            meiboNode = node;
                            pAdd = false;
                            break;
                        }
                    }
                }
                #endregion
                #region インデックス指定あり
                else if (index != "0") // インデックス指定あり
                {
                    int i = 1;
                    foreach (XElement node in doc.Descendants("申請対象"))
                    {
                        if(i.ToString() == index) {
                            meiboNode = node;
                            pAdd = false;
                            break;
                        }
                        i++;
                    }
                }
                #endregion
                #endregion

                #region meiboNodeがNullなら新規に作る。
                if (meiboNode == null)
                {
                    meiboNode = this.NewMeiboNode();
                }
                #endregion

                if (meiboNode != null)
                {
                    #region 2013/07/17 狭い版対応の為追加
                    // For procedure HM0600000200001, the option defaults are skipped for the first
                    // 申請対象. That means index "1", a reused node that is the first under its
                    // parent, or a new node when the document has no 申請対象 yet. Example: an empty
                    // index on an empty document produces a new, unattached node, the count is 0,
                    // and isNarrow becomes true.
                    bool isNarrow = false;
                    if (Ctx.TetsudukiId == "HM0600000200001")
                    {
                        if (index == "1")
                        {
                            isNarrow = true;
                        }
                        else if (meiboNode.Parent != null)
                        {
                            if (meiboNode.Parent.Elements("申請対象").First() == meiboNode)
                            {
                                isNarrow = true;
                            }
                        }
                        else if (doc.Descendants("申請対象").Count() == 0)
                        {
                            isNarrow = true;
                        }
                    }
                    #endregion
                    if (!isNarrow)
                    {
                        #region インデックスが指定されていなかったり＝０なら
                        if (string.IsNullOrEmpty(index) || index == "0")
                        {
                            if (_OtsugouOption == null)
                            {
                                _OtsugouOption = new LOtsugouOption();
                            }
                            string seigenJikou = _OtsugouOption.SeikyuJikou;
                            if (!string.IsNullOrEmpty(seigenJikou))
                            {
                                meiboNode.Element("請求事項").Value = seigenJikou;
                            }
                            string shikyuSyurui = _OtsugouOption.SeikyuShurui;
                            if (!string.IsNullOrEmpty(shikyuSyurui))
                            {
                                meiboNode.Element("請求種類").Value = shikyuSyurui;
                            }

                        }
                        #endregion
                    }
                }
                #region 会社情報ノード
                // 商号 and 本店 are cleared and refilled node by node, so inline elements inside the
                // informer's names are preserved.
                if (meibovm != null)
                {
                    XElement busShaNode = meiboNode.Element("会社法人情報");
                    if (busShaNode != null)
                    {
                        if (meibovm.Name != null)
                        {
                            busShaNode.Element("商号").Value = string.Empty;
                            foreach (XNode n in meibovm.Name.Nodes())
                            {
                                busShaNode.Element("商号").Add(n);
                            }
                        }
                        if (meibovm.Juusho != null)
                        {
                            busShaNode.Element("本店").Value = string.Empty;
                            foreach (XNode n in meibovm.Juusho.Nodes())
                            {
                                busShaNode.Element("本店").Add(n);
                            }
                        }
                    }
                    // The variable now points at 会社法人等番号情報. A missing 会社法人情報 makes this call
                    // throw, and the method returns false.
                    busShaNode = busShaNode.Element("会社法人等番号情報");
                    if (busShaNode != null)
                    {
                        if (!string.IsNullOrEmpty(meibovm.KaishaKubun))
                        {
                            busShaNode.Element("会社法人区分").Value = KaishaKubunValue(meibovm.KaishaKubun);
                        }
                        else
                        {
                            // Without an explicit type, the type is inferred from Name's XML
                            // string. A null Name here throws and is absorbed by the outer catch.
                            busShaNode.Element("会社法人区分").Value = KaishaKubunValueFromName(meibovm.Name.ToString());
                        }
                        busShaNode.Element("会社順序番号").Value = HankakuSuuchiValue(meibovm.KaishaBango);
                    }
                    XElement kanhatsu = meiboNode.Element("管轄登記所");
                    // The office is overwritten only when both name and code are non-empty, so a
                    // partial office never replaces a complete one.
                    if (kanhatsu != null && !string.IsNullOrEmpty(meibovm.ToukishoMei)
                        && !string.IsNullOrEmpty(meibovm.ToukishoCode))
                    {
                        kanhatsu.Element("管轄登記所名").Value = meibovm.ToukishoMei;
                        kanhatsu.Element("管轄登記所コード").Value = meibovm.ToukishoCode;
                    }
                }
                #endregion
                #region 新規ノードの登記
                // New nodes go before the first 交付方法. The file is saved whether or not such a node
                // existed.
                if (pAdd)
                {
                    foreach (XElement node in doc.Descendants("交付方法"))
                    {
                        node.AddBeforeSelf(meiboNode);
                        break;
                    }
                }
                #endregion
                doc.Save(file);
                return true;
            }
            catch
            {
            }
            return false;
        }
        private string KaishaKubunValue(string value)
        {
            // Maps an informer company type to the form's values. 合同, 合資 and 合名 collapse into
            // その他会社, and any unknown text maps to an empty string.
            string tgtVal = value;
            switch (tgtVal)
            {
                case "株式会社":
                    return "株式会社";
                case "有限会社":
                    return "有限会社";
                case "合同会社":
                case "合資会社":
                case "合名会社":
                case "その他会社":
                    return "その他会社";
                case "個人商人":
                    return "個人商人";
                case "法人":
                    return "法人";
                default:
                    return string.Empty;
            }
        }
        private string KaishaKubunValueFromName(string name)
        {
            // The first matching check wins. "株式会社" is tested before "法人", so a name containing
            // both becomes 株式会社. A name with none of the markers gives an empty string.
            if (name.Contains("株式会社"))
            {
                return "株式会社";
            }
            else if (name.Contains("有限会社"))
            {
                return "有限会社";
            }
            else if (name.Contains("合名会社") || name.Contains("合同会社") || name.Contains("合資会社"))
            {
                return "その他会社";
            }
            else if (name.Contains("法人"))
            {
                return "法人";
            }
            else
            {
                return string.Empty;
            }
        }
        private string HankakuSuuchiValue(string value)
        {
            // Keeps only ASCII and full-width digits, in their original order, then passes the
            // result through ZenkakuToHankaku. Example: "第１２３号" keeps "１２３" before that call. A
            // null value throws.
            string result = string.Empty;
            string tgt = "0123456789０１２３４５６７８９";
            foreach (char c in value)
            {
                if (tgt.Contains(c))
                {
                    result += c;
                }
            }
            return result.ZenkakuToHankaku();
        }
        public bool RemoveMeiboNode(string index)
        {
            // Same 1-based document-order lookup as RemoveBukkenNode. Here, however, a missing
            // index returns false and the file is not saved.
            try
            {
                string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
                XDocument doc = XDocument.Load(file);
                int idx = 0;
                if (!int.TryParse(index, out idx))
                {
                    return false;
                }
                int i = 1;
                XElement removeElement = null;
                foreach (XElement node in doc.Descendants("申請対象"))
                {
                    if (idx == i)
                    {
                        removeElement = node;
                        break;
                    }
                    i++;
                }
                if (removeElement != null)
                {
                    removeElement.Remove();
                    doc.Save(file);
                    return true;
                }
                return false;
            }
            catch
            {
            }
            return false;
        }
        public bool copyMeiboTouroku(string index)
        {
            // Works like copyBukkenTouroku, but carries over 会社法人情報 and 管轄登記所 and applies the 請求事項
            // and 請求種類 option defaults.
            try
            {
                string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
                XDocument doc = XDocument.Load(file);
                int idx = 0;
                if (!int.TryParse(index, out idx))
                {
                    return false;
                }
                int i = 1;
                XElement target = null;
                foreach (XElement node in doc.Descendants("申請対象"))
                {
                    if (idx == i)
                    {
                        target = node;
                        break;
                    }
                    i++;
                }
                if (target != null)
                {
                    XElement newNode = this.NewMeiboNode();

                    if (_OtsugouOption == null)
                    {
                        _OtsugouOption = new LOtsugouOption();
                    }
                    string seigenJikou = _OtsugouOption.SeikyuJikou;
                    if (!string.IsNullOrEmpty(seigenJikou))
                    {
                        newNode.Element("請求事項").Value = seigenJikou;
                    }
                    string shikyuSyurui = _OtsugouOption.SeikyuShurui;
                    if (!string.IsNullOrEmpty(shikyuSyurui))
                    {
                        newNode.Element("請求種類").Value = shikyuSyurui;
                    }


                    newNode.Element("会社法人情報").ReplaceAll(target.Element("会社法人情報").Elements());
                    newNode.Element("管轄登記所").ReplaceAll(target.Element("管轄登記所").Elements());
                    
                    target.AddAfterSelf(newNode);
                }
                doc.Save(file);
                return true;
            }
            catch
            {
            }
            return false;
        }
        #endregion

        #region 物件検索、商業登記検索

        public void ShowLglBukkenTool()
        {
            try
            {
                // Each item is written into the document file through UpdateBukkenNode with a null
                // index. It either fills the first blank 申請物件 or appends a new one.
                this.Save(false); // バリデーションの為、暫定データを保存
                IList ol = ShinseiEditorUtility.Instance.ShowLglBukkenTool();
                if (ol != null)
                {
                    OtsugouVM gouvm = this;
                    if (gouvm != null)
                    {
                        foreach (Tool.BukkenVM bukkenvm in ol)
                        {
                            // Items with informer text are loaded through FudousanInformer, so the
                            // informer branch of AddBukkenNode is used. Other items use the
                            // BukkenVM's typed fields.
                            if (!string.IsNullOrEmpty(bukkenvm.Informer))
                            {
                                FudousanInformer finf = new FudousanInformer();
                                finf.Load(bukkenvm.Informer);

                                if (!gouvm.UpdateBukkenNode(null, bukkenvm, finf))
                                {
                                    // The first failure aborts the loop. Items already processed
                                    // stay saved in the data file, but the page is not refreshed.
                                    throw new Exception("ノードの追加に失敗しました");
                                }
                            }
                            else
                            {
                                if (!gouvm.UpdateBukkenNode(null, bukkenvm, null))
                                {
                                    throw new Exception("ノードの追加に失敗しました");
                                }
                            }
                        }
                        // The page is regenerated so the newly written nodes appear in the form.
                        gouvm.Refresh();
                        MessageBox.Show("物件選択が完了しました。");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("物件選択に失敗しました\n" + ex.Message);
            }
        }

        /// <summary>
        /// 物件検索処理
        /// </summary>
        /// <param name="index">通数</param>
        /// <param name="aplKouOtsu">表示区分</param>
        public void OnDoBukkenSearchCmd(string index, string aplKouOtsu)
        {
            // Each search gets its own GUID-named folder. The folder holds the session XML and
            // whatever files LTokiGWApp.exe produces.
            string tempDir = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
            string tempName = Guid.NewGuid().ToString("N");
            string dirPath = Path.Combine(tempDir, tempName);

            try
            {

                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                string spec = "any";
                // "o" requests a specific match with "true". Every other value sends "any". kind
                // becomes "f" plus the code, so "o" gives "fo".
                if (aplKouOtsu == "o")
                {
                    //土地/区分建物
                    spec = "true";
                }
                var kind = "f" + aplKouOtsu;



                // メインウィンドウのハンドルをAppCtxに設定する
                HwndSource source = PresentationSource.FromVisual(Application.Current.MainWindow) as HwndSource;
                var handle = source.Handle;
                var strHandle = handle.ToString();

                // Ｘｍｌ作成
                var reqDoc = new XDocument();
                var tkiSes = new XElement("TokiGWSession");
                reqDoc.Add(tkiSes);
                var reqSes = new XElement("Request",
                                new XElement("ActionType", "Auto"),
                                new XElement("Kind", "PROPERTY"),
                                new XElement("Specific", spec),
                                new XElement("AppCtx", new XElement("Handle", strHandle))
                            );
                tkiSes.Add(reqSes);

                //リクエストだけヒントありのほうが良かったので申請情報のうろたえない部分を抜き出してひっつける
                #region hint
                if (!string.IsNullOrEmpty(index))
                {
                    // The office inputs are saved to Ctx first, and the hint is then built from
                    // the indexed 申請物件 in the data file. A missing node throws, and the outer
                    // catch ends the search silently.
                    this.SaveTokishoInfo();
                    string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
                    XElement tgtElm = GetBukkenNode(XDocument.Load(file), index) as XElement;

                    string syozaiCodeValue = tgtElm.Element("管轄登記所").Element("管轄登記所コード").Value;
                    // The sitecode hint element is sent with an empty value.
                    syozaiCodeValue = string.Empty;

                    string srcDistrict = string.Empty;
                    //地番区域情報を文字列化し、外字要素は■に置き換える
                    foreach (XNode n in tgtElm.Element("物件特定情報").Element("地番区域情報").Nodes())
                    {
                        if (n is XElement)
                        {
                            srcDistrict += "■";
                        }
                        else
                        {
                            // Text nodes are appended through ToString, which yields the
                            // XML-escaped form, so "&" is sent as "&amp;".
                            srcDistrict += n.ToString();
                        }
                    }

                    var hint = new XElement("propertySearch",
                                    new XElement("gyoumuSyubetsu", new XAttribute("kind", kind)),
                                    new XElement("propertykind",   new XAttribute("kind", tgtElm.Element("物件特定情報").Element("物件種別").Value)),
                                    new XElement("whereabouts",
                                        new XElement("district", srcDistrict),
                                        new XElement("number", tgtElm.Element("物件特定情報").Element("地番家屋番号情報").Value)
                                    ),
                                    new XElement("hint",
                                        new XElement("sitecode", syozaiCodeValue)
                                    )
                                );
                    reqSes.Add(hint);
                }

                #endregion

                var reqPath = Path.Combine(dirPath, "TokiGWSession.xml");
                reqDoc.Save(reqPath);

                // Blocks until the tool exits. The tool is expected to write its Results section
                // back into the same TokiGWSession.xml.
                using (var process = Process.Start(Path.Combine(AnkenUtility.Instance.StartupDirPath, "LTokiGWApp.exe"), "/Folder=\"" + dirPath + "\""))
                {
                    process.WaitForExit();
                }

                // 結果を取得し、informerファイルを取得する。
                try
                {
                    reqDoc = XDocument.Load(reqPath);
                    var roo = reqDoc.Root;
                    var resEle = roo.Element("Results");
                    // InformerFile is a name relative to the session folder. A missing Results or
                    // InformerFile throws and is ignored by the inner catch.
                    var inmPath = Path.Combine(dirPath, resEle.Element("InformerFile").Value);

                    // informerファイルを取り込む。
                    
                    if (!string.IsNullOrEmpty(inmPath) && File.Exists(inmPath))
                    {
                        OnLoadBukkenSearchCmd(index, inmPath);
                    }
                    
                }
                catch { };


            }
            catch { };
        }

        public void OnLoadBukkenSearchCmd(string index, string file)
        {

            // ファイル未指定ならinformerファイルを指定させる
            if (string.IsNullOrEmpty(file))
            {
                // Without a file, the user picks one. Cancelling leaves file empty, and the method
                // does nothing more.
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.CheckFileExists = true;
                dlg.Multiselect = false;
                dlg.Title = "取り込むファイルを指定してください";
                dlg.Filter = "Informerファイル(*.tmp)|*.tmp|すべてのファイル(*.*)|*.*";
                bool? isSelected = dlg.ShowDialog();
                if (isSelected.GetValueOrDefault() && isSelected.HasValue)
                {
                    file = dlg.FileName;
                }
            }
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                FudousanInformerCollection fimn = new FudousanInformerCollection(file);
                // Informer files flagged as pre-JIS2004 are refused before any data is written.
                if (!fimn.IsJis2004Informer)
                {
                    MessageBox.Show("Jis2004対応以前に取得したファイルであるために、取り込みできません。");
                    return;
                }

                // With an index, exactly one informer updates that 申請物件. The user chooses only
                // when the file holds more than one, and cancelling the chooser writes nothing.
                if (!string.IsNullOrEmpty(index))
                {
                    if (fimn.Count > 1)
                    {
                        // 選択画面を表示
                        TkjFInfDialog ds = new TkjFInfDialog();
                        TkjFInfCollectionVM dsvm = new TkjFInfCollectionVM();
                        dsvm.Load(fimn);
                        ds.DataContext = dsvm;
                        bool? isSelected = ds.ShowDialog();
                        if (isSelected.HasValue && isSelected.Value)
                        {
                            // An empty BukkenVM is passed only so AddBukkenNode takes its informer
                            // branch.
                            this.UpdateBukkenNode(index, new BukkenVM(), dsvm.SelectedItem.GetFudousanInformer());
                            return;
                        }
                    }
                    else
                    {
                        this.UpdateBukkenNode(index, new BukkenVM(), fimn.ElementAt(0));
                        return;
                    }
                }
                else
                {
                    // Without an index, every chosen informer fills the first blank 申請物件 or is
                    // appended. The page is not re-rendered here.
                    ArrayList workList = new ArrayList();

                    if (fimn.Count > 1)
                    {
                        //一括選択処理が可能

                        TkjFInfDialog ds = new TkjFInfDialog();
                        TkjFInfCollectionVM dsvm = new TkjFInfCollectionVM();
                        dsvm.Load(fimn);

                        // The single-load warning is hidden because multiple selection is allowed
                        // on this path.
                        dsvm.SingleLoadWarningVisibility = Visibility.Collapsed;

                        ds.DataContext = dsvm;
                        bool? isSelected = ds.ShowDialog();
                        if (isSelected.HasValue && isSelected.Value)
                        {
                            foreach (TkjFInfVM vm in dsvm.SelectedItems)
                            {
                                workList.Add(vm.GetFudousanInformer());
                            }
                        }
                    }
                    else
                    {
                        workList.Add(fimn.ElementAt(0));
                    }

                    foreach (FudousanInformer finf in workList)
                    {
                        this.UpdateBukkenNode(index, new BukkenVM(), finf);
                    }
                }
            }
        }

        /// <summary>
        /// 商業登記検索処理
        /// </summary>
        /// <param name="aplKouOtsu">表示区分</param>
        public void OnDoHoujinSearchCmd(string aplKouOtsu)
        {
            string tempDir = OLShinseiIchiranUtility.GetOLShinseiTempFolder();
            string tempName = Guid.NewGuid().ToString("N");
            string dirPath = Path.Combine(tempDir, tempName);

            try
            {

                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                string spec = string.Empty;
                // "k" sends Specific "any". Every other value sends "true".
                if (aplKouOtsu == "k")
                {
                    spec = "any";
                }
                else
                {
                    spec = "true";
                }

                // Ｘｍｌ作成
                var reqDoc = new XDocument();
                var tkiSes = new XElement("TokiGWSession");
                reqDoc.Add(tkiSes);
                var reqSes = new XElement("Request",
                                new XElement("ActionType", "Auto"),
                                new XElement("Kind", "COMMERCE"),
                                new XElement("Specific", spec),
                                new XElement("AppCtx", new XElement("Handle", "0"))
                            );
                tkiSes.Add(reqSes);
                var reqPath = Path.Combine(dirPath, "TokiGWSession.xml");
                reqDoc.Save(reqPath);

                // The tool is started but not waited for. The using block only disposes the
                // Process object. Its results are imported separately through
                // OnLoadHoujinSearchCmd.
                using (var process = Process.Start(Path.Combine(AnkenUtility.Instance.StartupDirPath, "LTokiGWApp.exe"), "/Folder=\"" + dirPath + "\""))
                {
                }

            }
            catch (Exception e)
            {
                MessageBox.Show("実行中にエラーが発生しました。" + "\n" + e.Message);
            }
        }

        public void OnLoadHoujinSearchCmd()
        {
            OnLoadHoujinSearchCmd(string.Empty);
        }

        public void OnLoadHoujinSearchCmd(string index)
        {
            // Always asks for the informer file. Any exception, including an empty informer
            // collection, ends the import silently.
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.CheckFileExists = true;
                dlg.Multiselect = false;
                dlg.Title = "取り込むファイルを指定してください";
                dlg.Filter = "Informerファイル(*.tmp)|*.tmp|すべてのファイル(*.*)|*.*";
                if (dlg.ShowDialog().GetValueOrDefault())
                {
                    ShougyouInformerCollection sinfc = new ShougyouInformerCollection(dlg.FileName);
                    if (!sinfc.IsJis2004Informer)
                    {
                        MessageBox.Show("Jis2004対応以前に取得したファイルであるために、取り込みできません。");
                        return;
                    }
                    if (!string.IsNullOrEmpty(index))
                    {
                        ShougyouInformer sinf = null;
                        if (sinfc.Count > 1)
                        {
                            // 選択画面を表示
                            TkjSInfDialog ds = new TkjSInfDialog();
                            TkjSInfCollectionVM dsvm = new TkjSInfCollectionVM();
                            dsvm.Load(sinfc);
                            ds.DataContext = dsvm;
                            bool? isSelected = ds.ShowDialog();
                            if (isSelected.HasValue && isSelected.Value)
                            {
                                sinf = dsvm.SelectedItem.GetShougyouInformer();
                            }
                        }
                        else
                        {
                            sinf = sinfc.ElementAt(0);
                        }
                        // The informer's fields are mapped onto a MeiboVM and written through
                        // AppendMeiboNode. The office is copied only when the informer carries
                        // one.
                        if (sinf != null)
                        {
                            MeiboVM vm = new MeiboVM();

                            vm.Name = sinf.OLShougou;
                            vm.Juusho = sinf.OLShozai;
                            vm.KaishaKubun = sinf.KaishaType;
                            vm.KaishaBango = sinf.Order;

                            #region 2013/07/25 申請対象の管轄情報追加
                            
                            if (sinf.Toukisho != null)
	                        {
                                vm.ToukishoMei = sinf.Toukisho.ToukisyoName;
                                vm.ToukishoCode = sinf.Toukisho.ToukisyoCode;
	                        }
                            #endregion
                            // Bitmaps are saved before the node is written, as in the property
                            // import.
                            sinf.SaveBitmap(this.Ctx.ExtFontsFolder);
                            this.AppendMeiboNode(index, vm);
                        }
                    }
                    else
                    {
                        ArrayList workList = new ArrayList();

                        if (sinfc.Count > 1)
                        {
                            TkjSInfDialog ds = new TkjSInfDialog();
                            TkjSInfCollectionVM dsvm = new TkjSInfCollectionVM();
                            dsvm.Load(sinfc);
                            dsvm.SingleLoadWarningVisibility = Visibility.Collapsed;
                            ds.DataContext = dsvm;
                            bool? isSelected = ds.ShowDialog();
                            if (isSelected.HasValue && isSelected.Value)
                            {
                                foreach (TkjSInfVM vm in dsvm.SelectedItems)
                                {
                                    workList.Add(vm.GetShougyouInformer());
                                }
                            }
                        }
                        else
                        {
                            workList.Add(sinfc.ElementAt(0));
                        }

                        // Each selected informer goes through the empty-index overload. It fills
                        // the first 申請対象 with empty 商号 and 本店, or appends a new one.
                        foreach (ShougyouInformer sinf in workList)
                       {

                            MeiboVM vm = new MeiboVM();

                            vm.Name = sinf.OLShougou;
                            vm.Juusho = sinf.OLShozai;
                            vm.KaishaKubun = sinf.KaishaType;
                            vm.KaishaBango = sinf.Order;

                            #region 2013/07/25 申請対象の管轄情報追加

                            if (sinf.Toukisho != null)
                            {
                                vm.ToukishoMei = sinf.Toukisho.ToukisyoName;
                                vm.ToukishoCode = sinf.Toukisho.ToukisyoCode;
                            }
                            #endregion
                            sinf.SaveBitmap(this.Ctx.ExtFontsFolder);
                            this.AppendMeiboNode(vm);
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region 委任者
        public void AddIninsya()
        {
            // The page is saved first. The new 委任者 is added as the last child of 委任状 and would be
            // lost on the next save otherwise. The template's first 委任者 is copied by LINQ to XML
            // because it already has a parent. A missing 委任状 throws to the caller.
            this.Save(false);
            string yosikiFolder = ResourceUpdateManager.Instance.GetLastestYoshikiFolder(Ctx.TetsudukiId);
            XDocument yosikidoc = XDocument.Load(Path.Combine(yosikiFolder, Ctx.TetsudukiId + ".xml"));
            XElement ele = yosikidoc.Descendants("委任者").ElementAt(0);

            string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
            XDocument doc = XDocument.Load(file);
            XElement ininsyaNode = this.getXpathElement(doc, "//委任状");
            ininsyaNode.Add(ele);
            doc.Save(file);
        }
        public void deleteIninsya(int index)
        {
            // The index is an XPath position, so 1 removes the first 委任者 among its siblings. A
            // missing one throws when Remove is called.
            this.Save(false);

            string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
            XDocument doc = XDocument.Load(file);
            XElement ininsyaNode = this.getXpathElement(doc, "//委任者[" + index + "]");
            ininsyaNode.Remove();
            doc.Save(file);
        }
        #endregion

        #region ヘルパーメソッド

        private XElement getXpathElement(XNode node, string xpath)
        {
            // XPath syntax errors yield null instead of an exception.
            try
            {
                return node.XPathSelectElement(xpath);
            }
            catch
            {
            }
            return null;
        }
        private string GetNodeValue(XElement node)
        {
            // For an element with child elements, rebuilds its inner content as text. Text nodes
            // are kept escaped, and child elements are rewritten as plain <name>…</name> pairs
            // without attributes, recursively. Other node kinds are dropped. Example: text "A"
            // followed by <x>b</x> gives "A<x>b</x>".
            if (node.HasElements)
            {
                string result = string.Empty;
                foreach (XNode n in node.Nodes())
                {
                    if (n is XText)
                    {
                        result += n.ToString();
                    }
                    else if (n is XElement)
                    {
                        XElement ele = n as XElement;
                        result += "<" + ele.Name + ">" + GetNodeValue(ele) + "</" + ele.Name + ">";
                    }
                }
                return result;
            }
            else
            {
                return node.Value;
            }
        }
        private void RefreshViewByElement(XElement root, string xpath)
        {
            try
            {
                // The xpath is absolute, so it is resolved from the document root rather than the
                // passed element. The same path string doubles as the page's input key for
                // setLglInputValue.
                string value = GetNodeValue(this.getXpathElement(root, xpath));
                this.InvokeScriptSetViewValue(xpath, value);
            }
            catch { };
        }
        private void InvokeScriptSetViewValue(string name, string value)
        {
            // The script receives two arguments, the path and the value.
            List<string> param = new List<string>();
            param.Add(name);
            param.Add(value);
            this.InvokeScript("setLglInputValue", param.ToArray());
        }
        public void RefreshBukkenNode(string index)
        {
            // Pushes six fields of one 申請物件 into the live page without a full Refresh. Nothing
            // happens when the index is empty or no node exists at that position.
            if (!string.IsNullOrEmpty(index))
            {
                string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
                XDocument doc = XDocument.Load(file);
                XElement bukkenNode = GetBukkenNode(doc, index);
                if (bukkenNode != null)
                {
                    string prefix = "/登記申請書/申請書情報/申請物件[" + index + "]/";
                    this.RefreshViewByElement(bukkenNode, prefix + "物件特定情報/物件種別");
                    this.RefreshViewByElement(bukkenNode, prefix + "物件特定情報/物件指定");
                    this.RefreshViewByElement(bukkenNode, prefix + "物件特定情報/地番区域情報");
                    this.RefreshViewByElement(bukkenNode, prefix + "物件特定情報/地番家屋番号情報");
                    this.RefreshViewByElement(bukkenNode, prefix + "管轄登記所/管轄登記所名");
                    this.RefreshViewByElement(bukkenNode, prefix + "管轄登記所/管轄登記所コード");
                }
            }
        }
        public void RefreshKaishaNode(string index)
        {
            // Same as RefreshBukkenNode for one 申請対象. An empty index returns early here, and
            // GetMeiboNode would also return null for it.
            if (!string.IsNullOrEmpty(index))
            {
                string file = Path.Combine(Ctx.WorkFolder, Ctx.DataFile);
                XDocument doc = XDocument.Load(file);
                XElement meiboNode = GetMeiboNode(doc, index);
                if (meiboNode != null)
                {
                    string prefix = "/登記申請書/申請書情報/申請対象[" + index + "]/";
                    this.RefreshViewByElement(meiboNode, prefix + "会社法人情報/会社法人等番号情報/会社法人区分");
                    this.RefreshViewByElement(meiboNode, prefix + "会社法人情報/会社法人等番号情報/会社順序番号");
                    this.RefreshViewByElement(meiboNode, prefix + "会社法人情報/商号");
                    this.RefreshViewByElement(meiboNode, prefix + "会社法人情報/本店");
                    this.RefreshViewByElement(meiboNode, prefix + "管轄登記所/管轄登記所名");
                    this.RefreshViewByElement(meiboNode, prefix + "管轄登記所/管轄登記所コード");
                }
            }
        }
        #endregion
        #endregion
    }
}
