/*
 * Renders one printable form for a case from an embedded HTML template filled with the
 * application's values. The case's ToukiKubun, the form type and the procedure ID choose the
 * template. Every element with an id gets the application value stored under that same key, with
 * image markers turned into links and line breaks into <br/>. EditHdo and EditSyg expose those
 * values as properties for the edit dialog; they read and write through the shared ShinseiVM, so
 * edits show up in the next render. Each instance makes its own temporary folder, TemporaryPath
 * writes the rendered page there, and the finalizer deletes the folder.
 */
using System;
using JalsaLia.UI.Core.Util;
using System.IO;
using System.Windows.Input;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Tokinet.Anken.Shinsei;
using System.Reflection;
using HtmlAgilityPack;

namespace Legal.Tokinet.Anken.Yoshiki
{
    public class YoshikiVM : VMBase
    {
        /// <summary>
        /// Set in the constructor; holds the rendered page that TemporaryPath writes.
        /// </summary>
        private string _workFolder = string.Empty;
        /// <summary>
        /// Inshi chooses the stamp forms; any other value chooses the attachment forms (Jusango).
        /// </summary>
        private YoshikiType _yoshiki = YoshikiType.Inshi;
        private ShinseiVM _shinsei = null;
        private ShinseiEditHDO _editHdo = null;
        private ShinseiEditSYG _editSyg = null;
        private ICommand _editCmd = null;

        /// <summary>
        /// Anken must not be null, because EditType and HtmlData read its ToukiKubun.
        /// </summary>
        public YoshikiVM(AnkenRequest request,YoshikiType yoshiki,ShinseiVM shinsei)
        {
            Anken = request;
            _yoshiki = yoshiki;
            _shinsei = shinsei;
            // The folder is created right away, even if nothing is ever rendered.
            _workFolder = GetTempFolder();
        }
        /// <summary>
        /// Deletes the folder and everything in it only when the garbage collector finalizes the
        /// instance, so the folder stays on disk while the object is alive; delete errors are
        /// ignored.
        /// </summary>
        ~YoshikiVM()
        {
            if (string.IsNullOrEmpty(_workFolder) == false)
            {
                try
                {
                    Directory.Delete(_workFolder, true);
                }
                catch
                {
                }
            }
        }

        public string WorkFolder
        {
            get { return _workFolder; }
        }
        /// <summary>
        /// A new GUID on each call gives every instance its own folder under the user temp
        /// path\Legal; CreateDirectory also creates the Legal parent when it is missing.
        /// </summary>
        private static string GetTempFolder()
        {
            string mishikkou_root = Path.Combine(Path.GetTempPath(), "Legal");
            string anken_tmp = Path.Combine(mishikkou_root, Guid.NewGuid().ToString());
            if (Directory.Exists(anken_tmp) == false)
            {
                Directory.CreateDirectory(anken_tmp);
            }
            return anken_tmp;
        }

        public AnkenRequest Anken
        {
            get;
            set;
        }

        /// <summary>
        /// 帳票のタイトル
        /// </summary>
        public string Title
        {
            get
            {
                string title = string.Empty;
                // Maps the four EditType values to their titles; any other value leaves the title
                // empty.
                switch (this.EditType)
                {
                    case "InshiHDO":
                        title = "登録免許税納付用紙";
                        break;
                    case "JusangoHDO":
                        title = "添付情報の内訳表";
                        break;
                    case "InshiSYG":
                        title = "印紙等貼付用紙";
                        break;
                    case "JusangoSYG":
                        title = "添付書面送付書";
                        break;
                    default:
                        break;
                }
                return title;
            }
        }


        /// <summary>
        /// HDO 登記／SYG 送付書
        /// </summary>
        public string EditType
        {
            get
            {
                // "1" and "5" select the HDO forms; any other value, null included, selects SYG.
                // For example, ToukiKubun "2" with Inshi gives "InshiSYG".
                if (this.Anken.ToukiKubun == "1" || this.Anken.ToukiKubun == "5")
                {
                    if (this._yoshiki == YoshikiType.Inshi)
                    {
                        return "InshiHDO";
                    }
                    else
                    {
                        return "JusangoHDO";
                    }
                }
                else
                {
                    if (this._yoshiki == YoshikiType.Inshi)
                    {
                        return "InshiSYG";
                    }
                    else
                    {
                        return "JusangoSYG";
                    }
                }
            }
        }

        /// <summary>
        /// 登記用の申請用
        /// </summary>
        public ShinseiEditHDO EditHdo
        {
            get
            {
                // Created once per instance and kept, so the dialog always binds to the same
                // wrapper.
                if (this._editHdo == null)
                {
                    this._editHdo = new ShinseiEditHDO(this._shinsei);
                }
                return this._editHdo;
            }
        }
        /// <summary>
        /// 送付書用の申請データ
        /// </summary>
        public ShinseiEditSYG EditSyg
        {
            get
            {
                if (this._editSyg == null)
                {
                    this._editSyg = new ShinseiEditSYG(this._shinsei);
                }
                return this._editSyg;
            }
        }


        /// <summary>
        /// Holds no values of its own: each property's name is also the key passed to
        /// GetShinseiValue and SetShinseiValue. A setter writes straight into the shared ShinseiVM,
        /// and HtmlData picks the value up on its next read.
        /// </summary>
        public class ShinseiEditHDO
        {
            ShinseiVM _shinsei = null;

            public ShinseiEditHDO(ShinseiVM shinsei)
            {
                this._shinsei = shinsei;
            }

            public string AtesakiTokishomei
            {
                get { return _shinsei.GetShinseiValue("AtesakiTokishomei"); }
                set
                {
                    _shinsei.SetShinseiValue("AtesakiTokishomei", value);
                }
            }

            public string UketsukeNengappi
            {
                get { return _shinsei.GetShinseiValue("UketsukeNengappi"); }
                set
                {
                    _shinsei.SetShinseiValue("UketsukeNengappi", value);
                }
            }

            public string UketsukeBango
            {
                get { return _shinsei.GetShinseiValue("UketsukeBango"); }
                set
                {
                    _shinsei.SetShinseiValue("UketsukeBango", value);
                }
            }

            public string TempuJoho
            {
                get { return _shinsei.GetShinseiValue("TempuJoho"); }
                set
                {
                    _shinsei.SetShinseiValue("TempuJoho", value);
                }
            }

            public string ShimeiMeisho
            {
                get { return _shinsei.GetShinseiValue("ShimeiMeisho"); }
                set
                {
                    _shinsei.SetShinseiValue("ShimeiMeisho", value);
                }
            }

            public string Renrakusaki
            {
                get { return _shinsei.GetShinseiValue("Renrakusaki"); }
                set
                {
                    _shinsei.SetShinseiValue("Renrakusaki", value);
                }
            }

            public string ShinseininJusho
            {
                get { return _shinsei.GetShinseiValue("ShinseininJusho"); }
                set
                {
                    _shinsei.SetShinseiValue("ShinseininJusho", value);
                }
            }

            public string ShinseininShimeiMeisho
            {
                get { return _shinsei.GetShinseiValue("ShinseininShimeiMeisho"); }
                set
                {
                    _shinsei.SetShinseiValue("ShinseininShimeiMeisho", value);
                }
            }

            public string DairininJusho
            {
                get { return _shinsei.GetShinseiValue("DairininJusho"); }
                set
                {
                    _shinsei.SetShinseiValue("DairininJusho", value);
                }
            }

            public string DairininShimeiMeisho
            {
                get { return _shinsei.GetShinseiValue("DairininShimeiMeisho"); }
                set
                {
                    _shinsei.SetShinseiValue("DairininShimeiMeisho", value);
                }
            }

            public string FudosanShozaiJiko
            {
                get { return _shinsei.GetShinseiValue("FudosanShozaiJiko"); }
                set
                {
                    _shinsei.SetShinseiValue("FudosanShozaiJiko", value);
                }
            }

            public string ShinseiBango
            {
                get { return _shinsei.GetShinseiValue("ShinseiBango"); }
                set
                {
                    _shinsei.SetShinseiValue("ShinseiBango", value);
                }
            }

            public string NofuKingaku
            {
                get { return _shinsei.GetShinseiValue("NofuKingaku"); }
                set
                {
                    _shinsei.SetShinseiValue("NofuKingaku", value);
                }
            }

        }
        /// <summary>
        /// Works like ShinseiEditHDO over the same ShinseiVM, with the key set of the SYG forms.
        /// </summary>
        public class ShinseiEditSYG
        {
            ShinseiVM _shinsei = null;

            public ShinseiEditSYG(ShinseiVM shinsei)
            {
                this._shinsei = shinsei;
            }

            public string KankatsuTokisho
            {
                get { return _shinsei.GetShinseiValue("KankatsuTokisho"); }
                set
                {
                    _shinsei.SetShinseiValue("KankatsuTokisho", value);
                }
            }

            public string KaishaHojinBango
            {
                get { return _shinsei.GetShinseiValue("KaishaHojinBango"); }
                set
                {
                    _shinsei.SetShinseiValue("KaishaHojinBango", value);
                }
            }

            public string Shogo
            {
                get { return _shinsei.GetShinseiValue("Shogo"); }
                set
                {
                    _shinsei.SetShinseiValue("Shogo", value);
                }
            }

            public string Honten
            {
                get { return _shinsei.GetShinseiValue("Honten"); }
                set
                {
                    _shinsei.SetShinseiValue("Honten", value);
                }
            }

            public string Shiten
            {
                get { return _shinsei.GetShinseiValue("Shiten"); }
                set
                {
                    _shinsei.SetShinseiValue("Shiten", value);
                }
            }

            public string ShinseininJohoShikaku
            {
                get { return _shinsei.GetShinseiValue("ShinseininJohoShikaku"); }
                set
                {
                    _shinsei.SetShinseiValue("ShinseininJohoShikaku", value);
                }
            }

            public string ShinseininJohoShimei
            {
                get { return _shinsei.GetShinseiValue("ShinseininJohoShimei"); }
                set
                {
                    _shinsei.SetShinseiValue("ShinseininJohoShimei", value);
                }
            }

            public string DairininJohoJusho
            {
                get { return _shinsei.GetShinseiValue("DairininJohoJusho"); }
                set
                {
                    _shinsei.SetShinseiValue("DairininJohoJusho", value);
                }
            }

            public string DairininJohoShimei
            {
                get { return _shinsei.GetShinseiValue("DairininJohoShimei"); }
                set
                {
                    _shinsei.SetShinseiValue("DairininJohoShimei", value);
                }
            }

            public string ShinseiBango
            {
                get { return _shinsei.GetShinseiValue("ShinseiBango"); }
                set
                {
                    _shinsei.SetShinseiValue("ShinseiBango", value);
                }
            }

            public string UketsukeNengappi
            {
                get { return _shinsei.GetShinseiValue("UketsukeNengappi"); }
                set
                {
                    _shinsei.SetShinseiValue("UketsukeNengappi", value);
                }
            }

            public string UketsukeBango
            {
                get { return _shinsei.GetShinseiValue("UketsukeBango"); }
                set
                {
                    _shinsei.SetShinseiValue("UketsukeBango", value);
                }
            }

            public string NofugakuGokei
            {
                get { return _shinsei.GetShinseiValue("NofugakuGokei"); }
                set
                {
                    _shinsei.SetShinseiValue("NofugakuGokei", value);
                }
            }

            public string TorokuMenkyozeigaku
            {
                get { return _shinsei.GetShinseiValue("TorokuMenkyozeigaku"); }
                set
                {
                    _shinsei.SetShinseiValue("TorokuMenkyozeigaku", value);
                }
            }

            public string HontenShozaichibun
            {
                get { return _shinsei.GetShinseiValue("HontenShozaichibun"); }
                set
                {
                    _shinsei.SetShinseiValue("HontenShozaichibun", value);
                }
            }

            public string ShitenShozaichibun
            {
                get { return _shinsei.GetShinseiValue("ShitenShozaichibun"); }
                set
                {
                    _shinsei.SetShinseiValue("ShitenShozaichibun", value);
                }
            }

            public string TokiTesuryogaku
            {
                get { return _shinsei.GetShinseiValue("TokiTesuryogaku"); }
                set
                {
                    _shinsei.SetShinseiValue("TokiTesuryogaku", value);
                }
            }

            /// <summary>
            /// 添付書類
            /// </summary>
            public string TempuSyorui
            {
                // The key starts with a lowercase t, unlike the property name; the template
                // element's id must match this key for the value to appear.
                get { return _shinsei.GetShinseiValue("tempuSyorui"); }
                set
                {
                    _shinsei.SetShinseiValue("tempuSyorui", value);
                }
            }

        }

        /// <summary>
        /// 画像取得html
        /// </summary>
        public string GetHtmlData(string key)
        {

            // The value is the raw application text for the template element whose id equals key.
            string value = this._shinsei.GetShinseiValue(key);

            int start_index;

            int end_index;
            string file_name;
            string full_path;

            //(1)PNG<<<<<
            start_index = value.IndexOf("《");
            // Replaces each 《name》 with a link and image pointing to that name inside the
            // application folder. For example, "a《x.png》b" becomes "a<a … href=\"F\\x.png\"><img
            // src=\"F\\x.png\" /></a>b", where F is the folder path. The search restarts from the
            // beginning after every replacement.
            while (start_index >= 0)
            {
                end_index = value.IndexOf("》", start_index);
                // An unclosed 《 ends the pass and leaves the rest of the text as it is.
                if (end_index < 0) { break; }
                file_name = value.Substring(start_index + 1, end_index - (start_index + 1));
                // ShinseiFolder must be an SdsFolderObject, or the cast throws
                // InvalidCastException.
                full_path = System.IO.Path.Combine(((SdsFolderObject)this._shinsei.ShinseiFolder).FolderPath, file_name);
                value = value.Substring(0, start_index) + "<a target=\"_blank\" href=\"" + full_path + "\"><img src=\"" + full_path + "\" /></a>" + value.Substring(end_index + 1);
                start_index = value.IndexOf("《");
            }


            //(2)BMP〔〕
            start_index = value.IndexOf("〔");
            // Searches forward for ".bmp〕", then back to the nearest 〔 before it, so a stray 〔
            // earlier in the text is not swallowed. In "〔note〔img.bmp〕", ".bmp〕" starts at 9, the
            // nearest 〔 is at 5, end moves to 13, and the file name is "img.bmp".
            while (start_index >= 0)
            {
                end_index = value.IndexOf(".bmp〕", start_index);
                if (end_index < 0) { break; }
                start_index = value.LastIndexOf('〔', end_index);
                // Moves past ".bmp" to the closing 〕, so the file name keeps its extension and the
                // bracket itself is cut out.
                end_index += 4;
                file_name = value.Substring(start_index + 1, end_index - (start_index + 1));
                full_path = System.IO.Path.Combine(((SdsFolderObject)this._shinsei.ShinseiFolder).FolderPath, file_name);
                value = value.Substring(0, start_index) + "<a target=\"_blank\" href=\"" + full_path + "\"><img src=\"" + full_path + "\" /></a>" + value.Substring(end_index + 1);
                start_index = value.IndexOf("〔");
            }

            //LFの処理
            using (System.IO.StringReader reader = new System.IO.StringReader(value))
            {
                string buffer = string.Empty;
                string line;
                // Joins lines with <br/>, splitting on CR, LF or CRLF. Empty lines before the
                // first non-empty one are dropped; later empty lines are kept. For example,
                // "\nA\n\nB" becomes "A<br/><br/>B".
                while ((line = reader.ReadLine()) != null)
                {
                    if (string.IsNullOrEmpty(buffer))
                    {
                        buffer = line;
                    }
                    else
                    {
                        buffer = buffer + "<br/>" + line;
                    }
                }
                if (string.IsNullOrEmpty(buffer))
                {
                    // Empty or all-blank input renders as a single full-width space instead of an
                    // empty element.
                    value = "　";
                }
                else
                {
                    value = buffer;
                }

            }



            return value;
        }

        public bool IsShokutaku
        {
            get
            {
                // The ID is compared by prefix only, ignoring case.
                string testuzukiID = this._shinsei.ShinseiFolder.TetsuzukiID;
                if (testuzukiID.StartsWith("HM05021", StringComparison.OrdinalIgnoreCase) || testuzukiID.StartsWith("HM05022", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Builds the page again on every read, so it always reflects current application values.
        /// HDO forms have a separate template for the IsShokutaku procedures; SYG forms have one
        /// template per form type.
        /// </summary>
        public string HtmlData
        {
            get
            {
                HtmlDocument doc = new HtmlDocument();
                if (this.Anken.ToukiKubun == "1" || this.Anken.ToukiKubun == "5")
                {
                    if (this._yoshiki == YoshikiType.Inshi)
                    {
                        Assembly assembly = Assembly.GetExecutingAssembly();
                        if (this.IsShokutaku)
                        { //"ＨＭ　０５　０２　１　０　０１３」  ～　「ＨＭ　０５　０２　２　０　９９９」 個人／法人 
                            using (Stream stream = assembly.GetManifestResourceStream("Legal.Tokinet.Anken.Yoshiki.inshi_hdo_shokutaku.html"))
                            {
                                doc.Load(stream);
                            }
                        }
                        else
                        {
                            using (Stream stream = assembly.GetManifestResourceStream("Legal.Tokinet.Anken.Yoshiki.inshi_hdo.html"))
                            {
                                doc.Load(stream);
                            }
                        }
                    }
                    else
                    {
                        Assembly assembly = Assembly.GetExecutingAssembly();

                        if (this.IsShokutaku)
                        {
                            using (Stream stream = assembly.GetManifestResourceStream("Legal.Tokinet.Anken.Yoshiki.jusangou_hdo_shokutaku.html"))
                            {
                                doc.Load(stream);
                            }

                        }
                        else
                        {
                            using (Stream stream = assembly.GetManifestResourceStream("Legal.Tokinet.Anken.Yoshiki.jusangou_hdo.html"))
                            {
                                doc.Load(stream);
                            }
                        }

                    }
                }
                else
                {
                    if (this._yoshiki == YoshikiType.Inshi)
                    {
                        Assembly assembly = Assembly.GetExecutingAssembly();
                        using (Stream stream = assembly.GetManifestResourceStream("Legal.Tokinet.Anken.Yoshiki.inshi_syg.html"))
                        {
                            doc.Load(stream);
                        }
                    }
                    else
                    {
                        Assembly assembly = Assembly.GetExecutingAssembly();
                        using (Stream stream = assembly.GetManifestResourceStream("Legal.Tokinet.Anken.Yoshiki.jusangou_syg.html"))
                        {
                            doc.Load(stream);
                        }

                    }
                }

                if (doc.DocumentNode != null)
                {
                    HtmlNode bodyNode = doc.DocumentNode.SelectSingleNode("//body");
                    if (bodyNode != null)
                    {
                        // An XPath that starts with // searches the whole document, not just the
                        // body. Each element with an id gets its inner HTML replaced by
                        // GetHtmlData for that id.
                        HtmlNodeCollection idCollection = bodyNode.SelectNodes("//@id");
                        if (idCollection != null)
                        {
                            foreach (HtmlNode node in idCollection)
                            {
                                node.InnerHtml = GetHtmlData(node.Id);
                            }
                        }
                        // Returns the whole document, head included.
                        return doc.DocumentNode.OuterHtml;
                    }
                }
                // A template without a body renders as an empty string.
                return "";
            }
        }

        /// <summary>
        /// Renders the page, saves it as yoshoki.html in the work folder and returns its URI,
        /// overwriting the file on each read. Any failure yields null.
        /// </summary>
        public Uri TemporaryPath
        {
            get
            {
                try
                {
                    string htmlPath = System.IO.Path.Combine(this._workFolder, "yoshoki.html");
                    HtmlDocument doc = this.Html;
                    doc.Save(htmlPath);
                    return new Uri(htmlPath);
                }
                catch
                {
                }
                return null;
            }
        }
        /// <summary>
        /// Parses a fresh HtmlData each call, so changes made to the returned document are not
        /// kept.
        /// </summary>
        public HtmlDocument Html
        {
            get
            {
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(this.HtmlData);
                return doc;
            }
        }
        public ICommand EditCmd
        {
            get
            {
                if (this._editCmd == null)
                {
                    this._editCmd = new RelayCommand(OnEdit);
                }
                return this._editCmd;
            }
        }
        /// <summary>
        /// The dialog binds to this instance, so it edits through EditHdo or EditSyg. Whatever the
        /// dialog returns, the two notifications make bindings read HtmlData again and rewrite the
        /// temporary file.
        /// </summary>
        public void OnEdit(object parameter)
        {
            YoshikiEditDialog dialog = new YoshikiEditDialog();
            dialog.DataContext = this;
            dialog.ShowDialog();
            OnPropertyChanged("HtmlData");
            OnPropertyChanged("TemporaryPath");
        }


    }
}
