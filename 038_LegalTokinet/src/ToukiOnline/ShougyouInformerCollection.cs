/*
 * Reads commercial-registration records from an XML file into one object per commerce-rec element.
 * Each object keeps the record's trade name and head-office text, a type code, an order value, a
 * site code and a set of character patterns. ShougyouInformerCollection loads the file, keeps its
 * time_info value and hands each record to ShougyouInformer.Load. Load turns pattern elements
 * inside the name and address into 外字 elements whose file names match the bitmaps that SaveBitmap
 * later writes. Load errors are caught and ignored, so a bad file gives a partial or empty
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using System.Drawing.Imaging;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UDC;

namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// 商業法人登記情報クラス。
    /// </summary>
    public class ShougyouInformer
    {
        /// <summary>
        /// Raw type code taken from the cono element's type attribute. It stays empty until Load
        /// reaches that element.
        /// </summary>
        string ktype = String.Empty;

        public TJSUdcPatternCollection UdcPatterns
        {
            get;
            private set;
        }

        public string Shougou
        {
            get;
            private set;
        }

        public string Shozai
        {
            get;
            private set;
        }

        /// <summary>
        /// Maps the codes 01 to 05 to company-type labels. Any other code, including the empty
        /// value before loading, gives an empty string.
        /// </summary>
        public string KaishaType
        {
            get
            {
                switch (ktype)
                {
                    case "01":
                        return "株式会社";
                    case "02":
                        return "有限会社";
                    case "03":
                        return "その他会社";
                    case "04":
                        return "個人商人";
                    case "05":
                        return "法人";
                    default:
                        break;
                }

                return String.Empty;
            }
        }

        public string Order
        {
            get;
            private set;
        }

        public XElement OLShougou
        {
            get;
            private set;
        }

        public XElement OLShozai
        {
            get;
            private set;
        }

        public string Sitecode
        {
            get;
            private set;
        }

        private Legal.FENROBEX.Tokinet.DataModel.ISiteDataRecord _toukisho;

        /// <summary>
        /// Looked up on first read and then cached. If Sitecode is null or empty, or the lookup
        /// gives null, nothing is cached and the next read tries again.
        /// </summary>
        public Legal.FENROBEX.Tokinet.DataModel.ISiteDataRecord Toukisho
        {
            get
            {
                if (_toukisho == null &&
                    !String.IsNullOrEmpty(this.Sitecode))
                {
                    Legal.FENROBEX.Tokinet.DataModel.ITokishoSiteSet site =
                        Legal.G2Bridge.Tokinet.DataModel.G2TokinetResourceManager.Resources.TokishoSiteManager.GetSiteSetByKubun(
                        Legal.FENROBEX.Tokinet.DataModel.TokishoSiteSetKubun.Shogyo);

                    if (site != null)
                    {
                        _toukisho = site.GetDataByCode(this.Sitecode);
                    }
                }

                return _toukisho;
            }
        }

        /// <summary>
        /// UdcPatterns is created even when the element is null, so callers can always read it. All
        /// steps share one try block. If cono, any of its three attributes, or the udc element is
        /// missing, the exception is swallowed, the later steps are skipped, and the fields already
        /// set stay in place.
        /// </summary>
        public void Load(XElement commerce)
        {
            try
            {
                if (UdcPatterns == null)
                {
                    UdcPatterns = new TJSUdcPatternCollection();
                }

                var commerce_rec = commerce;

                if (commerce_rec == null)
                {
                    return;
                }

                var OLXShougou = commerce_rec.Element("tradename");

                if (OLXShougou != null)
                {
                    // Each child node is appended to Shougou as raw XML text, so a pattern element
                    // shows there as markup. OLShougou gets the same nodes with patterns
                    // converted. Because Shougou is appended to, a second Load on the same object
                    // adds to the earlier name; Shozai below works the same way.
                    var OLShougou = new XElement("Shougou");

                    foreach (var node in OLXShougou.Nodes())
                    {
                        this.Shougou += node.ToString();
                        OLShougou.Add(getGaijiNode(node));
                    }

                    this.OLShougou = OLShougou;
                }

                var OLXShozai = commerce_rec.Element("headoffice");

                {
                    if (OLXShozai != null)
                    {
                        var OLShozai = new XElement("Shozai");

                        foreach (var node in OLXShozai.Nodes())
                        {
                            this.Shozai += node.ToString();
                            OLShozai.Add(getGaijiNode(node));
                        }

                        this.OLShozai = OLShozai;
                    }
                }

                var cono = commerce_rec.Element("cono");

                // Type, order and site code must all be present, or loading stops before any
                // patterns are read.
                this.ktype = cono.Attribute("type").Value;
                this.Order = cono.Attribute("order").Value;
                this.Sitecode = cono.Attribute("sitecode").Value;

                var udcs = commerce_rec.Element("udc");

                // Every pattern element at any depth under udc is registered by its charcode.
                // These registered patterns are what SaveBitmap writes out.
                foreach (var udc in udcs.Descendants("pattern"))
                {
                    var charcode = udc.Attribute("charcode").Value;
                    var data = udc.Value;

                    this.UdcPatterns.SetPattern(new TJSUdcPattern(charcode, data));
                }
            }
            catch { }
        }

        private string getGaijiNodeString(XNode node)
        {
            var elem = node as XElement;

            if (elem != null && elem.Name.ToString().Equals("pattern"))
            {
                var charcode = elem.Attribute("charcode").Value;
                var len5 = "0000" + charcode;
                var gaiji = "<外字><ファイル名>ExChar-" + len5 + ".bmp</ファイル名><文字コード>" + len5 + "</文字コード></外字>";

                return gaiji;
            }
            
            return node.ToString();
        }

        /// <summary>
        /// Converts a pattern element into a 外字 element: charcode "1A2B" gives code "00001A2B" and
        /// file name "ExChar-00001A2B.bmp". Any other node is returned as its XML string, which
        /// XElement.Add stores as text, not as an element.
        /// </summary>
        private object getGaijiNode(XNode node)
        {
            var elem = node as XElement;

            if (elem != null && elem.Name.ToString().Equals("pattern"))
            {
                var charcode = elem.Attribute("charcode").Value;
                // Four zeros are prefixed whatever the code's length. SaveBitmap builds the same
                // name, so the reference and the written file agree.
                var len5 = "0000" + charcode;
                var gaiji =
                    new XElement("外字",
                        new XElement("ファイル名", "ExChar-" + len5 + ".bmp"),
                        new XElement("文字コード", len5));

                return gaiji;
            }

            return node.ToString();
        }

        /// <summary>
        /// Writes one bitmap per registered pattern into dir. Returns the paths in the order
        /// GetCodes yields them, or an empty array when there are no patterns.
        /// </summary>
        public string[] SaveBitmap(string dir)
        {
            List<string> fileList = new List<string>();

            if (UdcPatterns != null)
            {
                foreach (var code in UdcPatterns.GetCodes())
                {
                    var udc = UdcPatterns.GetPattern(code);

                    var len5 = "0000" + udc.Code;
                    var file = Path.Combine(dir, "ExChar-" + len5 + ".bmp");

                    CreateBitmapToFile(udc.Data, file);
                    fileList.Add(file);
                }
            }
            
            return fileList.ToArray();
        }

        /// <summary>
        /// Folder creation and removal of an old file are best-effort, and their errors are
        /// ignored. bmp.Save then either writes the file or throws to the caller.
        /// </summary>
        private void CreateBitmapToFile(string data, string file)
        {
            using (var bmp = UdcPatternBitmapConverter.CreateBitmap(data))
            {
                try
                {
                    var dir = Path.GetDirectoryName(file);

                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
                catch { }

                bmp.Save(file, ImageFormat.Bmp);
            }
        }
    }

    public class ShougyouInformerCollection : List<ShougyouInformer>
    {
        string timeInfo = string.Empty;
        // タイムインフォメーションがJIS2004対応情報かどうかのキーとなる日付
        DateTime keyJis2004Date = new DateTime(2013, 2, 9);
        
        /// <summary>
        /// All loading happens here. An unreadable file or a missing root time_info element leaves
        /// the list empty and timeInfo empty, because the exception is swallowed.
        /// </summary>
        public ShougyouInformerCollection(string path)
        {
            Load(path);
        }

        private void Load(string path)
        {
            try
            {
                var xdoc = XDocument.Load(path);
                timeInfo = xdoc.Root.Element("time_info").Value;
                // Double quotes are stripped so the length check and parsing in IsJis2004Informer
                // see only the value.
                if (timeInfo.Contains("\""))
                {
                    timeInfo = timeInfo.Replace("\"", string.Empty);
                }

                // Records are found at any depth. Each record's Load catches its own errors, so
                // one malformed record does not stop the rest.
                var commerces = xdoc.Descendants("commerce-rec");

                foreach (var commerce in commerces)
                {
                    var info = new ShougyouInformer();
                    info.Load(commerce);

                    this.Add(info);
                }
            }
            catch { }
        }

        /// <summary>
        /// Records that share a charcode produce the same path. That file is written once per
        /// record, each write replacing the last, but the path is listed only once.
        /// </summary>
        public string[] SaveBitmap(string dir)
        {
            var fileList = new List<string>();

            foreach (var info in this)
            {
                var files = info.SaveBitmap(dir);

                foreach (var file in files)
                {
                    if (!fileList.Contains(file))
                    {
                        fileList.Add(file);
                    }
                }
            }

            return fileList.ToArray();
        }

        /// <summary>
        /// 呼び出し元のquickinformにタイムインフォメーションで記された
        /// バージョンがJIS2004対応かどうかを返す
        /// </summary>
        public bool IsJis2004Informer
        {
            get
            {
                DateTime querydate = new DateTime();

                // A 14-character value is read in yyyyMMddHHmmss layout, and only the date part is
                // used. A non-numeric or out-of-range part throws, is caught, and gives false.
                if (timeInfo.Length == 14)
                {
                    try
                    {
                        int year = int.Parse(timeInfo.Substring(0, 4));
                        int month = int.Parse(timeInfo.Substring(4, 2));
                        int day = int.Parse(timeInfo.Substring(6, 2));

                        querydate = new DateTime(year, month, day);

                        // A date equal to the key date counts as JIS2004.
                        if (querydate.CompareTo(this.keyJis2004Date) >= 0)
                        {
                            return true;
                        }
                    }
                    catch
                    { }
                }
                else if (DateTime.TryParse(timeInfo, out querydate))
                {
                    // Any other length goes to DateTime.TryParse under the current culture. An
                    // empty or unparsable value gives false.
                    if (querydate.CompareTo(this.keyJis2004Date) >= 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
    }
}
