/*
 * Builds a printable payment page. Init copies payment fields from a NofuVM into a ShinseiVM
 * key/value store, formatting the amount and dates on the way. Three editable properties write
 * further recipient and count keys. HtmlData fills every id-bearing element of an embedded
 * template with the stored value under that id. Along the way it turns 《file》 markers into linked
 * images from the application folder and line breaks into <br/>. TemporaryPath saves the rendered
 * page into a per-instance temp folder that the finalizer removes. Init must run before any
 * property or render is read, because the store is created there.
 */
using System;
using HtmlAgilityPack;
using System.Reflection;
using System.IO;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using Legal.UI.Util;
using JalsaLia.Util;
using JalsaLia.Util.Xml;
using Legal.Tokinet.Anken.Shinsei;

namespace Legal.Tokinet.Anken.Nofu
{
    public class NofuPrintVM : VMBase
    {
        /// <summary>
        /// Null until Init runs; every getter, setter and render reads through it.
        /// </summary>
        ShinseiVM _shinsei;

        /// <summary>
        /// Does not build the store, so Init must be called before rendering.
        /// </summary>
        public NofuPrintVM(NofuVM nofu)
        {
            Nofu = nofu;
            _workFolder = GetTempFolder();
        }

        /// <summary>
        /// Recursive delete of the temp folder at finalisation; failures are ignored.
        /// </summary>
        ~NofuPrintVM()
        {
            if (!string.IsNullOrEmpty(_workFolder))
            {
                try
                {
                    Directory.Delete(_workFolder, true);
                }
                catch { }
            }
        }

        string _workFolder = string.Empty;
        public string WorkFolder
        {
            get
            {
                return _workFolder;
            }
        }

        public NofuVM Nofu
        {
            set;
            get;
        }

        public void Init()
        {
            // The store is built from the request, and TetsuzukiMeisho is copied from that store's
            // folder index rather than from the NofuVM.
            _shinsei = new ShinseiVM(Nofu.Anken);
            _shinsei.SetShinseiValue("TetsuzukiMeisho", _shinsei.ShinseiFolder.IndexRdf.KanriJoho.TetsuzukiMeisho);
            _shinsei.SetShinseiValue("KakuninBango", Nofu.KakuninBango);
            _shinsei.SetShinseiValue("NofuBango", Nofu.NofuBango);
            if (Nofu.Nofugaku.HasValue)
            {
                // "N0" gives grouped digits without decimals, e.g. 12345 becomes "12,345円" in a
                // culture that groups with commas; a missing amount stores an empty string.
                _shinsei.SetShinseiValue("Nofugaku", Nofu.Nofugaku.Value.ToString("N0") + "円");
            }
            else
            {
                _shinsei.SetShinseiValue("Nofugaku", string.Empty);
            }
            _shinsei.SetShinseiValue("NofuJohoHakkoNichiji", Nofu.NofuJohoHakkoNichiji.GetDateTimeString("yyyy年MM月dd日HH時mm分"));
            _shinsei.SetShinseiValue("NofuJokyo", SyoriJokyoUtility.GetNofuJokyoString(Nofu.NofuJokyo));
            _shinsei.SetShinseiValue("NofuKikanSaishuNengappi", Nofu.NofuKikanSaishuNengappi.GetDateTimeString("yyyy年MM月dd日"));
            _shinsei.SetShinseiValue("NofuNichiji", Nofu.NofuNichiji.GetDateTimeString("yyyy年MM月dd日"));
            _shinsei.SetShinseiValue("ShunoKikanBango", Nofu.ShunoKikanBango);
            _shinsei.SetShinseiValue("ShinseiBangou", Nofu.Anken.ShinseiBangou.ZenkakuToHankaku());
            _shinsei.SetShinseiValue("UserID", Nofu.Anken.UserID);
        }

        /// <summary>
        /// Each call creates a distinct GUID-named folder under &lt;temp&gt;\Legal, so instances
        /// never share yoshoki.html.
        /// </summary>
        static string GetTempFolder()
        {
            string path = Path.Combine(Path.Combine(Path.GetTempPath(), "Legal"), (Guid.NewGuid().ToString()));
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path;
        }

        public string UketorininJuusho
        {
            get
            {
                return _shinsei.GetShinseiValue("UketorininJuusho");
            }
            set
            {
                // Notifies only on a real change, so bound views re-read HtmlData and
                // TemporaryPath, which re-renders and rewrites the file.
                if (this.UketorininJuusho != value)
                {
                    _shinsei.SetShinseiValue("UketorininJuusho", value);
                    OnPropertyChanged("HtmlData");
                    OnPropertyChanged("TemporaryPath");
                }
            }
        }

        public string UketorininShimei
        {
            get
            {
                return _shinsei.GetShinseiValue("UketorininShimei");
            }
            set
            {
                if (this.UketorininShimei != value)
                {
                    _shinsei.SetShinseiValue("UketorininShimei", value);
                    OnPropertyChanged("HtmlData");
                    OnPropertyChanged("TemporaryPath");
                }
            }
        }

        public string Tsuusuu
        {
            get
            {
                return _shinsei.GetShinseiValue("Tsuusuu");
            }
            set
            {
                if (this.Tsuusuu != value)
                {
                    _shinsei.SetShinseiValue("Tsuusuu", value);
                    OnPropertyChanged("HtmlData");
                    OnPropertyChanged("TemporaryPath");
                }
            }
        }

        /// <summary>
        /// Returns the HTML for one key in two passes: first markers, then line breaks.
        /// </summary>
        public string GetHtmlData(string key)
        {
            string data = _shinsei.GetShinseiValue(key);
            // Each 《name》 is replaced by a link and image pointing at name inside the folder.
            // Scanning restarts from the start of the string each time, which works because the
            // inserted markup contains no 《. A 《 without a closing 》 stops the loop and is left as
            // it is.
            int n = data.IndexOf("《");
            while (n >= 0)
            {
                int e = data.IndexOf("》", n);
                if (e < 0)
                {
                    break;
                }
                // For "x《a.png》y", with n = 1 and e = 7, filename becomes "a.png".
                string filename = data.Substring(n + 1, e - n - 1);
                // The store's folder is cast to SdsFolderObject to reach its FolderPath.
                string path = Path.Combine(((FENROBEX.Tokinet.DataModel.SdsFolderObject)_shinsei.ShinseiFolder).FolderPath, filename);
                data = data.Substring(0, n) + "<a target=\"_blank\" href=\"" + path + "\"><img src=\"" + path + "\" /></a>" + data.Substring(e + 1);
                n = data.IndexOf("《");
            }

            using (StringReader rd = new StringReader(data))
            {
                string r = string.Empty;
                string line;
                while ((line = rd.ReadLine()) != null)
                {
                    // Lines are joined with <br/>, and leading empty lines disappear because r
                    // stays empty until a non-empty line arrives; "\nA" gives "A".
                    if (string.IsNullOrEmpty(r))
                    {
                        r = line;
                    }
                    else
                    {
                        r = r + "<br/>" + line;
                    }
                }
                if (string.IsNullOrEmpty(r))
                {
                    // An empty result becomes a full-width space so the template element is never
                    // left empty.
                    data = "　";
                }
                else
                {
                    data = r;
                }
            }
            return data;
        }

        public string HtmlData
        {
            get
            {
                HtmlDocument doc = new HtmlDocument();
                Assembly myAssembly = Assembly.GetExecutingAssembly();
                using (var stream = myAssembly.GetManifestResourceStream("Legal.Tokinet.Anken.Nofu.nofu.html"))
                {
                    doc.Load(stream);
                }
                if (doc.DocumentNode != null)
                {
                    HtmlNode node = doc.DocumentNode.SelectSingleNode("//body");
                    if (node != null)
                    {
                        // The // prefix searches the whole document; SelectNodes returns null when
                        // nothing matches, hence the check. Each matched element's Id doubles as
                        // the store key.
                        HtmlNodeCollection nodes = node.SelectNodes("//@id");
                        if (nodes != null)
                        {
                            foreach (HtmlNode n in nodes)
                            {
                                n.InnerHtml = GetHtmlData(n.Id);
                            }
                        }
                        return doc.DocumentNode.OuterHtml;
                    }
                }
                return "";
            }
        }

        public Uri TemporaryPath
        {
            get
            {
                try
                {
                    // Rewritten on every read, so the file always reflects the current store
                    // values.
                    string filename = Path.Combine(_workFolder, "yoshoki.html");
                    HtmlDocument html = Html;
                    html.Save(filename);
                    return new Uri(filename);
                }
                catch { }
                return null;
            }
        }

        public HtmlDocument Html
        {
            get
            {
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(HtmlData);
                return doc;
            }
        }

        ICommand _editCmd;
        public ICommand EditCmd
        {
            get
            {
                if (_editCmd == null)
                {
                    _editCmd = new RelayCommand(OnEdit);
                }
                return _editCmd;
            }
        }
        /// <summary>
        /// Only raises change notifications, so bindings re-render HtmlData and rewrite the
        /// temporary file after edits made directly to the store.
        /// </summary>
        public void OnEdit(object parameter)
        {
            OnPropertyChanged("HtmlData");
            OnPropertyChanged("TemporaryPath");
        }
    }
}
