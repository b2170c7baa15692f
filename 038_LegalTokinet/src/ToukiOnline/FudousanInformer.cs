/*
 * Reads one property record from XML into a location string, a parcel number, a kind, a site code
 * and a set of character patterns, then writes those patterns out as bitmap files. Load(string)
 * parses a file and hands its root to Load(XElement), which fills the properties. SaveBitmap later
 * walks UdcPatterns and names each file the same way the rewritten location in OLShozai refers to
 * it, so the two naming schemes must stay in step. Toukisho resolves Sitecode against a site set
 * on first use and caches the result.
 */
using Legal.G2Bridge.Tokinet;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Tokinet;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.UDC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Legal.Tokinet.ToukiOnline
{
    public class FudousanInformer
    {
        /// <summary>
        /// Cache behind Toukisho; it stays null until a lookup finds a record.
        /// </summary>
        private ISiteDataRecord _toukisho;

        public FudousanInformer()
        {
        }

        public TJSUdcPatternCollection UdcPatterns
        {
            get;
            private set;
        }

        public string BukkenKind
        {
            get;
            private set;
        }

        public string Shozai
        {
            get;
            private set;
        }

        public string Chiban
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

        public ISiteDataRecord Toukisho {
            // Only a non-null result is cached, so an empty Sitecode, a missing site set or an
            // unknown code makes every later get repeat the lookup and return null; before Load
            // has set Sitecode this returns null.
            get
            {
                if (_toukisho == null)
                {
                    if (!string.IsNullOrEmpty(Sitecode))
                    {

                        ITokishoSiteSet siteSet = G2TokinetResourceManager.Resources.TokishoSiteManager.GetSiteSetByKubun(TokishoSiteSetKubun.Fudosan);
                        if (siteSet != null)
                        {
                            _toukisho = siteSet.GetDataByCode(Sitecode);
                        }//end if
                    }//end if
                }//end if

                return _toukisho;
            }//end get
        }//end Toukisho

        public void Load(string path)
        {
            try
            {
                // Because the collection is created before parsing, UdcPatterns is non-null after
                // this overload even when the file cannot be read.
                if (UdcPatterns == null)
                {
                    UdcPatterns = new TJSUdcPatternCollection();
                }//end if

                // A missing or malformed file throws here and the catch below swallows it, so the
                // other properties keep whatever values they had.
                XDocument xdoc = XDocument.Load(path);

                XElement root = xdoc.Root;

                Load(root);
            }
            catch { }
        }//end Load

        /// <summary>
        /// Any exception, such as a missing key, number, propertykind, sitecode or udc element, is
        /// swallowed and ends the parse at that point, so properties read before it keep their
        /// values and later ones stay unset.
        /// </summary>
        public void Load(XElement root)
        {
            try
            {
                if (root == null)
                {
                    return;
                }

                //物件所在と地番を抜き出します。
                XElement pkeys = root.Element("propertykey");
                if (pkeys != null)
                {
                    //オンライン型外字変換の際、外字要素がストリングに変換してしまうので
                    //外字については、新型の要素を持つXElementに変換します。
                    XElement bk = new XElement("aa");

                    // Shozai gets each child node's markup appended, while bk gets the same node
                    // with pattern elements rewritten into the newer element form.
                    foreach (XNode node in pkeys.Element("key").Nodes())
                    {
                        Shozai += node.ToString();

                        bk.Add(getGaijiNode(node));
                    }//next

                    OLShozai = bk;
                    Chiban = pkeys.Element("number").Value;
                }//end if

                //不動産種別を取得します。
                XElement bukkenKind = root.Element("propertykind");
                // Unlike propertykey, propertykind and sitecode are required here: if either is
                // absent the null dereference ends the parse and no patterns are stored.
                this.BukkenKind = bukkenKind.Attribute("kind").Value;

                this.Sitecode = root.Element("sitecode").Value;

                //UDC文字のパターンを保存します。
                XElement udcNodes = root.Element("udc");
                // Descendants finds pattern elements at any depth under udc, not only its direct
                // children.
                foreach (XElement udcNode in udcNodes.Descendants("pattern"))
                {
                    string code = udcNode.Attribute("charcode").Value;
                    string udcPattern = udcNode.Value;
                    // When this overload is called directly the collection is created only here,
                    // so a record with no patterns leaves UdcPatterns null, which SaveBitmap
                    // treats as no files.
                    if (UdcPatterns == null)
                    {
                        UdcPatterns = new TJSUdcPatternCollection();
                    }//end if

                    UdcPatterns.SetPattern(new TJSUdcPattern(code, udcPattern));
                }//next

            }
            catch { }
        }//end Load

        private string getGaijiNodeString(XNode node)
        {
            XElement element = node as XElement;

            if (element != null && element.Name.ToString().Equals("pattern"))
            {
                string code = element.Attribute("charcode").Value;
                string len5Code = "0000" + code;

                string gaijiNode = "<外字>" + "<ファイル名>ExChar-" + len5Code + ".bmp</ファイル名>" + "<文字コード>" + len5Code + "</文字コード>" + "</外字>";
                return gaijiNode;
            }//end if

            return node.ToString();
        }//end getGaijiNodeString

        /// <summary>
        /// Turns a pattern element into a 外字 element holding a file name and a code, e.g. charcode
        /// "12" gives ファイル名 ExChar-000012.bmp and 文字コード 000012; any other node is returned as its
        /// string form, which XElement.Add stores as text.
        /// </summary>
        private object getGaijiNode(XNode node)
        {
            XElement element = node as XElement;

            if (element != null && element.Name.ToString().Equals("pattern"))
            {
                string code = element.Attribute("charcode").Value;
                string len5Code = "0000" + code;

                XElement xe
                    = new XElement("外字",
                                                new XElement("ファイル名", "ExChar-" + len5Code + ".bmp"),
                                                new XElement("文字コード", len5Code)
                                        );
                return xe;
            }//end if

            return node.ToString();
        }//end getGaijiNode

        /// <summary>
        /// Writes one bitmap per stored pattern into dir, named ExChar-0000 plus the pattern code
        /// to match the ファイル名 from getGaijiNode, and returns the full paths in GetCodes order. With
        /// no patterns it returns an empty array. Nothing is caught here, so a failed write ends
        /// the loop with earlier files already on disk.
        /// </summary>
        public string[] SaveBitmap(string dir)
        {
            List<string> ret = new List<string>();

            if (UdcPatterns != null)
            {
                foreach (string code in UdcPatterns.GetCodes())
                {
                    TJSUdcPattern pattern = UdcPatterns.GetPattern(code);

                    string fcode = "ExChar-0000" + pattern.Code + ".bmp";
                    string file = System.IO.Path.Combine(dir, fcode);
                    CreateBitmapToFile(pattern.Data, file);
                    ret.Add(file);
                }//next
            }//end if

            return ret.ToArray();
        }//end SaveBitmap

        /// <summary>
        /// 外字パターンから画像(bmp)ファイルを作成します。
        /// </summary>
        private void CreateBitmapToFile(string data, string @file)
        {
            // The bitmap from the converter is disposed when this block ends, after Save has
            // written it.
            using (System.Drawing.Bitmap bt = UdcPatternBitmapConverter.CreateBitmap(data))
            {
                try
                {
                    // For a bare file name GetDirectoryName returns an empty string and
                    // CreateDirectory on it throws; the catch below absorbs that.
                    string dir = System.IO.Path.GetDirectoryName(@file);
                    if (!System.IO.Directory.Exists(dir))
                    {
                        System.IO.Directory.CreateDirectory(dir);
                    }//end if

                    if (System.IO.File.Exists(@file))
                    {
                        System.IO.File.Delete(@file);
                    }//end if
                }
                catch
                {
                    //エラーは次の保存処理時に発生させるため、ここでは無視します。
                }

                bt.Save(@file, System.Drawing.Imaging.ImageFormat.Bmp);
            }//end using
        }//CreateBitmapToFile
    }//end FudousanInformer
}//end Legal.Tokinet.ToukiOnline
