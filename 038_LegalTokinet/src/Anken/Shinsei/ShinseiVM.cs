/*
 * View model that renders an application document to HTML for preview and printing and lists its
 * attachments. The constructor opens the case folder, creates a unique temporary work folder and
 * sets option visibility from the request. HtmlData runs the application XML through its XSLT
 * stylesheet, then rewrites the result with HtmlAgilityPack: fonts, image sizes, absolute paths
 * and an attachment list. TemporaryPath saves that result into the work folder. Field values come
 * from a chain of sources: in-memory edits, application data, request fields, case data and
 * ShinseiInfo.xml. AttachmentResourceVM opens each attachment, first copying it into the work
 * folder when one is set.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using HtmlAgilityPack;
using JalsaLia.Util;
using JalsaLia.UI.Core;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.IO;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Sikibetu.Util;
using Legal.Tokinet.Anken.Shinsei.Shintaku;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Linq;

namespace Legal.Tokinet.Anken.Shinsei
{
    public class ShinseiVM:VMBase
    {
        /// <summary>
        /// Opened from the request in the constructor. It feeds ShinseiFolder and the case-data
        /// analyzer.
        /// </summary>
        SdsAnkenFolder _ankenFolder = null;
      

        public ShinseiVM(AnkenRequest request)
        {
           
            // The request must not be null, because its AnkenFolder is read here, before the null
            // check below.
            this.IsNext = true;
            this.Anken = request;
            _ankenFolder = SdsAnkenFolder.Open(request.AnkenFolder);
            _workFolder = GetTempFolder();
            
            // IsYoshiki2012 always returns true, so print mode starts switched on.
            if (this.IsYoshiki2012)
            {
                _isPrintMode = true;
            }

            if (this.Anken != null)
            {
                if (!string.IsNullOrEmpty(this.Anken.TetsudukiMei))
                {
                    // When the procedure name contains either marker, the font is fixed and both
                    // print options are hidden. The return also skips the two flag checks below.
                    if (this.Anken.TetsudukiMei.Contains("供託") || this.Anken.TetsudukiMei.Contains("後見"))
                    {
                        this.Anken.FontName = "ＭＳ Ｐ明朝";

                        this.isPrintModeVisiblity = System.Windows.Visibility.Collapsed;
                        this.isPrintLargeFontVisibility = System.Windows.Visibility.Collapsed;
                        return;
                    }
                }
                // Only the exact value "0" hides the option. Null, empty or any other value leaves
                // it visible.
                if (!string.IsNullOrEmpty(this.Anken.IsPrintGaijiMode) && this.Anken.IsPrintGaijiMode.Equals("0"))
                {
                    isPrintModeVisiblity = System.Windows.Visibility.Collapsed;
                }
                if (!string.IsNullOrEmpty(this.Anken.IsPrintFontMode) && this.Anken.IsPrintFontMode.Equals("0"))
                {
                    isPrintLargeFontVisibility = System.Windows.Visibility.Collapsed;
                }
            }
           
        }

        /// <summary>
        /// Deletes the work folder and everything copied into it only when the garbage collector
        /// finalizes this instance. Any failure is swallowed.
        /// </summary>
        ~ShinseiVM()
        {
            if (!string.IsNullOrEmpty(_workFolder))
            {
                try
                {
                    System.IO.Directory.Delete( _workFolder,true);
                }
                catch
                {
                }
            }
        }

        private string _workFolder = string.Empty;

        public string WorkFolder
        {
            get
            {
                return _workFolder;
            }
        }

        private static string GetTempFolder()
        {
            // Produces a path like <temp>\Legal\<new GUID>. Each instance therefore gets its own
            // folder, and previews and copies never collide.
            var folder = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetTempPath() ,"Legal"),System.Guid.NewGuid().ToString());
            if (!System.IO.Directory.Exists(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }

            return folder;
        }

        public AnkenRequest Anken { get; set; }

        /// <summary>
        /// Loaded once, on first access. Later changes to ShinseiInfo.xml are not seen by this
        /// instance.
        /// </summary>
        public ShinseiInfo Info
        {
            get
            {
                if (_shinseInfo == null)
                {
                    var path = System.IO.Path.Combine(this.Anken.AnkenFolder, "ShinseiInfo.xml");
                    _shinseInfo = new ShinseiInfo();
                    _shinseInfo.Load(path);
                }
                return _shinseInfo;
            }
        }

        /// <summary>
        /// Checks the file system on every read. Nothing is cached.
        /// </summary>
        public bool ExistInfo
        {
            get
            {
                var path = System.IO.Path.Combine(this.Anken.AnkenFolder, "ShinseiInfo.xml");
                if (System.IO.File.Exists(path))
                {
                    return true;
                }
                return false;
            }
        }

        ShinseiInfo _shinseInfo = null;

        AnkenDataAnalyzer _anken_analyzer = null;

        /// <summary>
        /// The analyzer is built on the first call and reused for every later key.
        /// </summary>
        public string GetAnkenKeyValue(string key)
        {
            if (_anken_analyzer == null)
            {
                
                _anken_analyzer = new AnkenDataAnalyzer(_ankenFolder);
            }
            return _anken_analyzer.GetKeyValue(key);
        }

        ShinseiDataAnalyzer _shinsei_analyzer = null;

        /// <summary>
        /// Loads ShinseiDataFilePath on the first call. That path is null when the folder index
        /// cannot be read.
        /// </summary>
        public string GetShinseiKeyValue(string key)
        {
            if (_shinsei_analyzer == null)
            {
                _shinsei_analyzer = new ShinseiDataAnalyzer();
                _shinsei_analyzer.Load(this.ShinseiDataFilePath);
            }
            return _shinsei_analyzer.GetKeyValue(key);
        }


        /// <summary>
        /// Case-insensitive overrides written by SetShinseiValue. GetShinseiValue checks them
        /// before any other source.
        /// </summary>
        protected Dictionary<string, string> _dicedit = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Tries each source in turn until one gives a non-empty value: edits, application data, a
        /// few request fields, case data, then ShinseiInfo. For example, "UketsukeBango" with no
        /// edit and an empty application value takes the first of ShokaiUketsukeBangos. If that
        /// list is empty, the lookup falls through to the case data and then to Info.
        /// </summary>
        public string GetShinseiValue(string key)
        {
            string oval = null;
            if (this._dicedit.TryGetValue(key, out oval))
            {
                return oval;
            }

            var val = GetShinseiKeyValue(key);
            //　（申請書作成登録）未入力

            if (string.IsNullOrEmpty(val))
            {
                // Lowercased, so these three keys match regardless of case.
                switch (key.ToLower())
                {
                    case "uketsukebango":
                        //　（指示書登録）未入力
                        if (this.Anken.ShokaiUketsukeBangos.Count > 0)
                            val = this.Anken.ShokaiUketsukeBangos.First<string>();
                        break;
                    case "uketsukenengappi":
                        //　（指示書登録）未入力
                        if (!string.IsNullOrEmpty(this.Anken.ShokaiUketsukeNengappi))
                        {
                            // A date that cannot be parsed leaves val empty, so the lookup
                            // continues to the case data. A parsed date becomes a Japanese-era
                            // string with full-width digits.
                            DateTime? ndate = DateTimeUtility.GetDateTimeFromSimpleDateString(this.Anken.ShokaiUketsukeNengappi);
                            if (ndate.HasValue)
                                val = StringUtility.HankakuToZenkaku(DateTimeUtility.GetWarekiDateString(ndate));
                        }
                        break;
                    case "shinseibango":
                        val = this.Anken.ShokaiShinseiBangou;
                        break;
                }     
            }

            if (string.IsNullOrEmpty(val))
            {
                val = GetAnkenKeyValue(key);
            }

            if (string.IsNullOrEmpty(val))
            {
                val = this.Info.GetValue(key);
            }
            
            return val;
        }

        /// <summary>
        /// Kept in memory only. Because GetShinseiValue returns any stored entry, storing an empty
        /// string hides every other source for that key.
        /// </summary>
        public void SetShinseiValue(string key,string val)
        {
            _dicedit[key] = val;
        }


        public SdsShinseiFolder ShinseiFolder
        {
            get
            {
                if (_ankenFolder != null)
                {
                    return _ankenFolder.ShinseiFolder;
                }
                return null;
            }
        }

        /// <summary>
        /// Null when the folder, its index or its attributes are missing, because any exception is
        /// caught.
        /// </summary>
        public string ShinseiDataFilePath
        {

            
            get
            {
                try
                {
                    return System.IO.Path.Combine(this.ShinseiFolder.FolderPath , this.ShinseiFolder.IndexRdf.ShinseisyoAttrs.ShinseisyoFileName);
                }
                catch 
                { 
                }
                return null;
            }
        }

        /// <summary>
        /// Null when the path is null or cannot form a Uri.
        /// </summary>
        public Uri ShinseiData
        {
            get
            {
                try
                {
                    return new Uri(this.ShinseiDataFilePath);
                }
                catch
                { 
                }
                return null;
            }
        }

        bool _isPrintMode = false;
        /// <summary>
        /// Raises a change only for TemporaryPath, so bound views re-render the preview.
        /// </summary>
        public bool IsPrintMode
        {
            get { return _isPrintMode; }
            set
            {
                if (_isPrintMode != value)
                {
                    _isPrintMode = value;
                    this.OnPropertyChanged("TemporaryPath");
                }
            }

        }

        /// <summary>
        /// Visibility's default value is Visible, so both options show unless the constructor
        /// collapses them.
        /// </summary>
        private Visibility isPrintModeVisiblity;
        public Visibility IsPrintModeVisibility
        {
            get
            {
                return isPrintModeVisiblity;
            }
        }

        private Visibility isPrintLargeFontVisibility;
        public Visibility IsPrintLargeFontVisibility
        {
            get
            {
                return isPrintLargeFontVisibility;
            }
        }

        /// <summary>
        /// Stored on the request itself, so the choice stays with it. The TemporaryPath
        /// notification triggers a re-render.
        /// </summary>
        public bool PrintSyoruis
        {
            get
            {
                return this.Anken.PrintSyoruis;
            }
            set
            {
                if (this.Anken.PrintSyoruis != value)
                {
                    this.Anken.PrintSyoruis = value;
                    this.OnPropertyChanged("PrintSyoruis");
                    this.OnPropertyChanged("TemporaryPath");
                }
            }
        }

        public bool LargeFont
        {
            get
            {
                return this.Anken.LargeFont;
            }
            set
            {
                if (this.Anken.LargeFont != value)
                {
                    this.Anken.LargeFont = value;
                    this.OnPropertyChanged("LargeFont");
                    this.OnPropertyChanged("TemporaryPath");
                }
            }
        }

        /// <summary>
        /// Every read re-renders the whole document and overwrites Shinsei.html in the work folder.
        /// It returns null on any failure.
        /// </summary>
        public Uri TemporaryPath
        {
            get
            {
                try
                {
                    
                    var filePath = System.IO.Path.Combine(this._workFolder, "Shinsei.html");
                    var html = this.Html;

                    html.Save(filePath);
                    return new Uri(filePath); ;
                }
                catch 
                { 
                }

                return null;
            
            }

            
        }

        /// <summary>
        /// Builds a fresh document on each read from the current print-mode and attachment-list
        /// settings.
        /// </summary>
        public HtmlDocument Html
        {
            get
            {
                var html = new HtmlDocument();
                html.LoadHtml(this.HtmlData(this.IsPrintMode, this.PrintSyoruis));
                return html;
            }
        }

        /// <summary>
        /// printImage picks how links and images are rewritten. printTenpu appends the attachment
        /// list. Reads the application XML, transforms it, then edits the parsed HTML in place.
        /// </summary>
        public string HtmlData(bool printImage, bool printTenpu)
        {
            Uri shinseidata = this.ShinseiData;
            
            var xsltpath = System.IO.Path.Combine(this.ShinseiFolder.FolderPath, this.ShinseiFolder.IndexRdf.ShinseisyoAttrs.StylesheetFileName);
            XPathDocument xPathDocument;
            // DTDs are parsed, but with XmlResolver null, external entities and DTDs are not
            // fetched.
            var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
            using (var reader = XmlReader.Create(shinseidata.ToString(), readerSettings))
            {
                xPathDocument = new XPathDocument(reader);
            }
            StringWriter stringWriter = new StringWriter();
            XslCompiledTransform xslTransform = new XslCompiledTransform();
            
            xslTransform.Load(xsltpath);
            xslTransform.Transform(xPathDocument,null,stringWriter);
            // pre blocks are replaced before parsing, so their line breaks survive as <br/>.
            var innerxml = this.ConvertPreTagToSpan(stringWriter.ToString());

            var html = new HtmlDocument();
            html.LoadHtml(innerxml); 
            if (html.DocumentNode != null)
            {
                var largeFont = this.LargeFont;
                var imgSizeChange = false;
                var style = html.DocumentNode.SelectSingleNode("//style");
                // Styles are rewritten only when the large-font option is visible. With the option
                // hidden, the stylesheet's own fonts stay untouched.
                if (style != null && this.IsPrintLargeFontVisibility == Visibility.Visible)
                {
                    string imgsize = string.Empty;

                    // With large font on, every rule except SMALL gets font-size 12pt, and images
                    // get 12pt too. With it off, images take BODY's font-size, say 10pt. If BODY
                    // has none, no image rule is added.
                    if (largeFont)
                    {
                        imgsize = "12pt";
                    }

                    var s = new HtmlStyle();
                    s.SetInnerText(style.InnerText);

                    foreach (var item in s.Styles)
                    {
                        if (!string.IsNullOrEmpty(item.Selector))
                        {
                            if (largeFont)
                            {
                                if (item.Selector.ToUpper() != "SMALL")
                                {
                                    item.Styles["font-size"] = imgsize;
                                }
                            }
                            else
                            {
                                if (item.Selector.ToUpper() == "BODY")
                                {
                                    imgsize = item.GetValue("font-size");
                                }
                            }

                            // Every rule with a selector gets the request's font, quoted so names
                            // containing spaces work.
                            item.Styles["font-family"] = "\"" + this.Anken.FontName + "\"";
                        }
                    }

                    // imgSizeChange tells the print-mode branch to replace link content with the
                    // linked image.
                    if (!string.IsNullOrEmpty(imgsize))
                    {
                        var imgst = new HtmlStyleItem();
                        imgst.Selector = "img";
                        imgst.Styles["width"] = imgsize;
                        imgst.Styles["height"] = imgsize;
                        imgst.Styles["vertical-align"] = "top";
                        imgst.Styles["border"] = "none";
                        s.Styles.Add(imgst);

                        imgSizeChange = true;
                    }

                    // Rules the parser could not split into a selector and properties are not
                    // written back.
                    style.InnerHtml = s.GetInnerText();
                }
                

                var body = html.DocumentNode.SelectSingleNode("//body");

                //disabled属性を強制的に外す
                if (body != null)
                {
                    // A path starting with // searches the whole document, not only body.
                    var inputs = body.SelectNodes("//input");
                    if (inputs != null)
                    {
                        foreach (var node in inputs)
                        {
                            if (node.Attributes.Contains("disabled"))
                            {
                                node.Attributes.Remove(node.Attributes["disabled"]);
                            }
                        }
                    }

                    #region イメージファイルのフルパス変更
                    var imgs = body.SelectNodes("//img");
                    if (imgs != null)
                    {
                        foreach (var node in imgs)
                        {
                            // Images inside links are left alone here. The link branches below
                            // handle them.
                            if (node.ParentNode.Name != "a")
                            {
                                if (node.Attributes["src"] != null)
                                {
                                    // src属性を取得
                                    var src = node.Attributes["src"].Value;

                                    // Every "./" is removed, so "./img/a.png" becomes "img/a.png"
                                    // before it is joined to the folder path.
                                    if (src.Contains("./"))
                                    {
                                        src = src.Replace("./", string.Empty);
                                    }

                                    // フルパスを作成
                                    var fpath = System.IO.Path.Combine(this.ShinseiFolder.FolderPath, src);

                                    //フルパスを代入
                                    node.Attributes["src"].Value = fpath;

                                }
                            }
                        }

                    }
                    #endregion
                }



                
                // Print mode makes each href absolute. When an image rule was added, it also
                // replaces the link's content with an img of the linked file.
                if (printImage)
                {
                    #region 印刷モード
                    #region href属性のフルパス変更
                    if (body != null)
                    {
                        var hrefattributes = body.SelectNodes("//a");
                        if (hrefattributes != null)
                        {
                            foreach (var atag in hrefattributes)
                            {
                                if (atag.Attributes.Contains("href"))
                                {
                                    var a = atag.Attributes["href"];
                                    var fpath = System.IO.Path.Combine(this.ShinseiFolder.FolderPath, a.Value);
                                    a.Value = fpath;

                                    if (imgSizeChange)
                                    {
                                        atag.InnerHtml = "<img src=\"" + fpath + "\" />";
                                    }
                                }
                            }
                        }

                    }
                    #endregion
                    #endregion
                }
                else
                {
                    #region 保存モード
                    // Save mode makes each href absolute and replaces any img inside a link with
                    // the text of its src.
                    if (body != null)
                    {
                        var hrefattributes = body.SelectNodes("//a");
                        if (hrefattributes != null)
                        {
                            foreach (var atag in hrefattributes)
                            {
                                if (atag.Attributes.Contains("href"))
                                {
                                    var a = atag.Attributes["href"];
                                    a.Value = System.IO.Path.Combine(this.ShinseiFolder.FolderPath, a.Value);
                                }

                                var imgtag = atag.Element("img");
                                if (imgtag != null)
                                {
                                    var a = imgtag.Attributes["src"];
                                    if (a != null)
                                    {
                                        atag.InnerHtml = a.Value;
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }

                #region 添付書類
                // Built from TempuSyoruis, so items the view filter hides are excluded. Each entry
                // uses FileName, which may append a name.
                if (printTenpu)
                {
                    var tenpu = string.Empty;
                    foreach (AttachmentResourceVM item in this.TempuSyoruis)
                    {
                        tenpu += "　　" +  item.FileName + "<br/>";
                    }

                    // The heading is added only when at least one attachment was listed.
                    if (!string.IsNullOrEmpty(tenpu))
                    {
                        tenpu = "添付書類<br/><br/>" + tenpu;

                        // 添付書類部分の追加                        
                        if (body != null)
                        {
                            HtmlNode tnode = html.CreateElement("SPAN");
                            tnode.InnerHtml = tenpu;
                            // The hr goes after the current last child, then the span after the
                            // hr, so both end up at the end of body.
                            body.InsertAfter(html.CreateElement("hr"), body.LastChild);
                            body.InsertAfter(tnode, body.LastChild);
                        }
                    }

                }
                #endregion
            }

            // Returned even when no body was found and nothing was rewritten.
            return html.DocumentNode.OuterHtml;

            
        }

        /// <summary>
        /// Only the bare tag "&lt;pre&gt;", without attributes, is matched. Each pass takes the
        /// first closing tag and moves i to the last opening tag before it, so the innermost block
        /// is handled first. After each replacement, the search restarts from the beginning. An
        /// opening tag with no closing tag ends the loop.
        /// </summary>
        private string ConvertPreTagToSpan(string src)
        {
            var outStr = src;
            var i = outStr.IndexOf("<pre>", 0, StringComparison.OrdinalIgnoreCase);
            while (i >= 0)
            {
                var j = outStr.IndexOf("</pre>", i, StringComparison.OrdinalIgnoreCase);
                if (j == -1)
                {
                    break;
                }

                int find;
                while (true)
                {
                    find = outStr.IndexOf("<pre>", i + 1, StringComparison.OrdinalIgnoreCase);
                    if (find < 0 || find >= j)
                    {
                        break;
                    }

                    i = find;
                }

                var strLeft = outStr.Substring(0, i);
                // 5 and 6 are the lengths of "<pre>" and "</pre>", so only the block's content is
                // kept.
                var strMiddle = outStr.Substring(i + 5, j - i - 5);
                var strRight = outStr.Substring(j + 6);
                // Content containing "<td" after its first character is unwrapped as is. Anything
                // else becomes a full-width paragraph. For example, "<pre>a\nb</pre>" becomes "<p
                // style=\"width:100%\">a<br/>b</p>".
                if (strMiddle.IndexOf("<td", 0, StringComparison.OrdinalIgnoreCase) > 0)
                {
                    outStr = strLeft + strMiddle + strRight;
                }
                else
                {
                    outStr = strLeft + "<p style=\"width:100%\">" + strMiddle.Replace("\r\n", "<br/>").Replace("\n", "<br/>") + "</p>" + strRight;
                }

                i = outStr.IndexOf("<pre>", 0, StringComparison.OrdinalIgnoreCase);
            }

            return outStr;
        }

        /// <summary>
        /// Creates a new list and new item view models on every read.
        /// </summary>
        private List<AttachmentResourceVM> AttachmentResources
        {
            get
            {
                var rt = new List<AttachmentResourceVM>();

                foreach (var item in this.ShinseiFolder.IndexRdf.GetAttachmentResources())
                {
                    rt.Add(new AttachmentResourceVM(item, this.ShinseiFolder.FolderPath, this.WorkFolder));
                }
                return rt;
            }
        }

        CollectionViewSource _tempuSyoruis;
        /// <summary>
        /// Built once from a snapshot of AttachmentResources. The filter hides items with IsExFont
        /// set and anything that is not an AttachmentResourceVM.
        /// </summary>
        public ICollectionView TempuSyoruis
        {
            get
            {
                if (_tempuSyoruis == null)
                {

                    _tempuSyoruis = new CollectionViewSource();
                    _tempuSyoruis.Source = this.AttachmentResources;
                    var view = _tempuSyoruis.View;

                    view.Filter += ViewFilter;
                }

                return _tempuSyoruis.View;
            }
        }

        /// <summary>
        /// Returns true if the check throws, so the item stays visible.
        /// </summary>
        private bool ViewFilter(Object value)
        {
            try
            {
                var m = value as AttachmentResourceVM;
                if (m == null)
                {
                    return false;
                }

                if (m.IsExFont)
                {
                    return false;
                }
            }
            catch 
            {
            }

            return true;
            
        }

        public bool IsNext { get; set; }

        public bool IsDoEdit { get; set; }

        public bool IsYoshiki2012
        { 
            get { return true; }
        }

        ICommand _tempuCmd;
        public ICommand TempuCmd
        {
            get
            {
                if (_tempuCmd == null)
                {
                    _tempuCmd = new RelayCommand(OnTempu);
                }
                return _tempuCmd;
            }
        }

        /// <summary>
        /// Forwards to the attachment's own ViewCmd. Any error is swallowed.
        /// </summary>
        public void OnTempu(object parameter)
        {
            try
            {
                var m = parameter as AttachmentResourceVM;
                if (m != null)
                {
                    if (m.ViewCmd.CanExecute(null))
                    {
                        m.ViewCmd.Execute(null);
                    }
                }
            }
            catch 
            {
            }
        }
    }

    /// <summary>
    /// Wraps one attachment together with the folder it lives in and the work folder copies go to.
    /// The work folder may be empty.
    /// </summary>
    public class AttachmentResourceVM : VMBase
    {
        private ISdsAttachmentResource _resource = null;
        private string _folderpath = string.Empty;
        private string _workFolder = string.Empty;

        public AttachmentResourceVM(ISdsAttachmentResource resource,string folderpath,string workFolder)
        {
            _resource = resource;
            _folderpath = folderpath;
            _workFolder = workFolder;
        }

        /// <summary>
        /// Loads the file on every read. Kinds 0, 1 and 2 append a name field read from the file.
        /// Other kinds, or any failure, give the bare file name.
        /// </summary>
        public string FileName
        {
            get
            {
                try
                {
                    var file = System.IO.Path.Combine(this._folderpath, this._resource.FileName);
                    var kind = SikibetuUtility.SikibetuViewKind(file);

                    switch (kind)
                    {
                        case 0:
                            {
                                var sikibetuTeikyouValue = new Legal.Sikibetu.Teikyou.Model.SikibetuTeikyouValue();
                                sikibetuTeikyouValue.Load(file);

                                return this._resource.FileName + " " + sikibetuTeikyouValue.GimusyaSimei;
                            }
                        case 1:
                        case 2:
                            {
                                var sikibetuKenrisyaValue = new Legal.Sikibetu.Kenrisya.Model.SikibetuKenrisyaValue();
                                sikibetuKenrisyaValue.Load(file);

                                return this._resource.FileName + " " + sikibetuKenrisyaValue.KenrisyaSimei;
                            }
                    }
                }
                catch 
                { 
                }

                return this._resource.FileName;
            }
        }

        public bool IsExFont
        {
            get
            {
                return this._resource.IsExFont;
            }
        }

        ICommand _viewCmd;
        public ICommand ViewCmd
        {
            get
            {
                if (_viewCmd == null)
                {
                    _viewCmd = new RelayCommand(OnView);
                }
                return _viewCmd;
            }
        }

        /// <summary>
        /// Kinds 0 to 2 open through SikibetuUtility. For everything else, when a work folder is
        /// set, the file is copied there and opened with the shell. Names containing "shintaku" go
        /// to a preview instead, and "dpx" files get their stylesheet link rewritten. With no work
        /// folder, the file opens in place. All errors are swallowed.
        /// </summary>
        public void OnView(object parameter)
        {
            try
            {
                var file = System.IO.Path.Combine(this._folderpath, this._resource.FileName);
                // Rejects resource names that resolve outside the folder, such as names with ".."
                // segments.
                if (!IsUnderFolder(this._folderpath, file))
                {
                    return;
                }

                var kind = SikibetuUtility.SikibetuViewKind(file);

                switch (kind)
                {
                    case 0:
                        {
                            SikibetuUtility.View(file);
                            return;
                        }
                    case 1:
                        {
                            SikibetuUtility.View(file);
                            return;
                        }
                    case 2:
                        {
                            SikibetuUtility.View(file);
                            return;
                        }
                }

                if (!string.IsNullOrEmpty(this._workFolder))
                {
                    if (!IsUnderFolder(this._workFolder, System.IO.Path.Combine(this._workFolder, this._resource.FileName)))
                    {
                        return;
                    }

                    #region 執行仮設定
                    try
                    {
                        // A case-sensitive substring test anywhere in the name.
                        if (this._resource.FileName.Contains("shintaku"))
                        {
                            PreviewCtx ctx = new PreviewCtx();
                            ctx.Folderpath = _folderpath;
                            ctx.WorkFolder = _workFolder;
                            ctx.FileName = _resource.FileName;

                            ShintakuUtility.Instance.ShowPreview(ctx);
                            return;
                        }

                    }
                    catch 
                    { 
                    
                    }
                    #endregion

                    #region
                    try
                    {
                        if (this._resource.FileName.Contains("dpx"))
                        {
                            var copypath = System.IO.Path.Combine(this._workFolder, this._resource.FileName);
                            // The copy is made only once, so the stylesheet rewrite saved below
                            // persists for later views.
                            if (!System.IO.File.Exists(copypath))
                            {
                                System.IO.File.Copy(file, copypath, true);
                            }

                            // Points the stylesheet instruction at a local copy taken from the
                            // extracted stylesheet cache. The copy is made once and shared, and each
                            // document is rewritten to point at it.
                            XDocument xdoc = XDocument.Load(copypath);
                            var xmlheader = xdoc.FirstNode as XProcessingInstruction;
                            if (xmlheader != null)
                            {
                                // Takes the text from "href=" to the end of the instruction data.
                                // If there is none, IndexOf returns -1, Substring throws, and the
                                // exception is caught. After the fixed prefix is removed, the text
                                // between the first quote and the last character becomes the
                                // stylesheet name.
                                var fullhref = xmlheader.Data.Substring(xmlheader.Data.IndexOf("href="));

                                var fname = fullhref;
                                fname = fname.Replace("I:/stylesheet/", string.Empty);
                                var xslfname = fname.Substring(fname.IndexOf('"') + 1);
                                xslfname = xslfname.Substring(0, xslfname.Length - 1);

                                var xslpath = System.IO.Path.Combine(this.KyoutakuBettenSSPath, xslfname);
                                // The rewrite happens only when the stylesheet exists in the cache
                                // and both paths stay inside their folders.
                                if (System.IO.File.Exists(xslpath)
                                    && IsUnderFolder(this.KyoutakuBettenSSPath, xslpath)
                                    && IsUnderFolder(this._workFolder, System.IO.Path.Combine(this._workFolder, xslfname)))
                                {
                                    var copypath2 = System.IO.Path.Combine(this._workFolder, xslfname);

                                    if (!System.IO.File.Exists(copypath2))
                                    {
                                        System.IO.File.Copy(xslpath, copypath2, true);
                                    }

                                    // The href becomes a bare file name, which resolves to the
                                    // stylesheet copied next to the document in the work folder.
                                    xmlheader.Data = xmlheader.Data.Replace(fullhref, fname);
                                    xdoc.Save(copypath);
                                }

                            }
                        }
                    }
                    catch 
                    { 
                    
                    }
                    #endregion

                    // Here the resource is a folder. It is copied as a directory once and opened
                    // with the shell.
                    if (this._resource.IsOffDoc)
                    {
                        #region フォルダ単位
                        var copypath = System.IO.Path.Combine(this._workFolder, this._resource.FileName);
                        if (!System.IO.Directory.Exists(copypath))
                        {
                            IOUtils.CopyDirectory(file, copypath);
                        }

                        System.Diagnostics.Process.Start(copypath);
                        #endregion
                    }
                    else
                    {
                        #region 通常処理
                        var copypath = System.IO.Path.Combine(this._workFolder, this._resource.FileName);
                        if (!System.IO.File.Exists(copypath))
                        {
                            System.IO.File.Copy(file, copypath, true);
                        }

                        System.Diagnostics.Process.Start(copypath);
                        #endregion
                    }


                }
                else
                {
                    // With no work folder, the original file opens through its shell association.
                    System.Diagnostics.Process.Start(file);
                }
            }
            catch 
            {
            }

        }

        /// <summary>
        /// Both paths are normalized with GetFullPath, and the comparison ignores case. The
        /// trailing separator keeps "C:\work2" from matching base "C:\work". An empty base means
        /// the current directory.
        /// </summary>
        private static bool IsUnderFolder(string baseFolder, string path)
        {
            var root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                root += System.IO.Path.DirectorySeparatorChar;
            }
            var full = System.IO.Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        string _kyoutakuStylesheetCachePath = string.Empty;

        /// <summary>
        /// Extracts the stylesheet archive once into a KBetten folder. If the folder already
        /// exists, it is reused without checking its contents. If the archive is missing, the path
        /// stays empty and the next read tries again.
        /// </summary>
        string KyoutakuBettenSSPath
        {
            get
            {
                if (string.IsNullOrEmpty(_kyoutakuStylesheetCachePath))
                {
                    try
                    {
                        var target = System.IO.Path.Combine(Legal.Tokinet.OnlineShinsei.Shinsei.OLShinseiIchiranUtility.GetOLShinseiTempFolder(), "KBetten");
                        if (!System.IO.Directory.Exists(target))
                        {
                            var src = System.IO.Path.Combine(ToukiOnline.AnkenUtility.Instance.AppResourcePath,  "Data\\KBetten_stylesheet.zip");
                            if (System.IO.File.Exists(src))
                            {
                                JalsaLia.Util.Zip.ZipUtil.ExtractZipAll(src, target);
                                _kyoutakuStylesheetCachePath = target;
                            }
                        }
                        else
                        {
                            _kyoutakuStylesheetCachePath = target;
                        }
                    }
                    catch
                    {

                    }
                }

                return _kyoutakuStylesheetCachePath;
            }
        }


    }



}
