/*
 * Saves a case's context (AnkenCtx) to AnkenInfo.xml in the case folder and reads it back. It also
 * looks up package definitions in the application's OnlinePackage.xml and overwrites context
 * fields from a filled-in application document. CreateAnkenInfoXml merges into an existing file,
 * so elements it does not write survive, and LoadAnkenCtx reads the same element names, using
 * defaults for any that are missing. UpdateFromXml takes its XPath expressions from the package of
 * the procedure that matches the context's TetsudukiId. The private XPath, attribute and text
 * helpers catch their own errors and return empty values or null instead.
 */
using System;
using System.IO;

using System.Xml.Linq;


using Legal.Tokinet.OnlineShinsei.Shinsei;
using System.Xml.XPath;
using JalsaLia.Util.Logging;
using Legal.Tokinet.ToukiOnline.YoshikiSelect;

namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// Holds no per-instance state, so the shared Instance serves only as a single access point to
    /// these methods.
    /// </summary>
    public class AnkenCtxManager
    {
        // ロガー
        // -------------------------------------------------
        private static ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(AnkenCtxManager));

        // プロパティ
        // -------------------------------------------------------
        public static AnkenCtxManager Instance
        {
            get
            {
                // Created on first access and reused afterwards; nothing in this class resets it.
                if (_instance == null)
                {
                    _instance = new AnkenCtxManager();
                }
                return _instance;
            }
        }
        private static AnkenCtxManager _instance = null;


        /// <summary>
        /// 案件フォルダよりAnkenInfo.xmlのパスを取得し、返します。
        /// </summary>
        /// <param name="ankenFolder">案件フォルダ</param>
        /// <returns>AnkenInfo.xmlファイルパス</returns>
        public string GetAnkenInfoXml(string ankenFolder)
        {
            // CreateAnkenInfoXml and LoadAnkenCtx both build the path here, so they always target
            // the same file name inside the folder.
            return Path.Combine(ankenFolder, "AnkenInfo.xml");
        }

        /// <summary>
        /// AnkenInfo.xmlファイルを生成する。
        /// </summary>
        /// <param name="ankenFolder">案件フォルダ</param>
        /// <param name="ankenCtx">案件情報</param>
        public void CreateAnkenInfoXml(string ankenFolder, AnkenCtx ankenCtx)
        {
            string ankenInfoFilePath = GetAnkenInfoXml(ankenFolder);

            try
            {
                XDocument ankenInfoDoc = null;
                XElement ankenInfoNode = null;

                // Loading an existing file keeps every element already in it, including ones this
                // method never writes; only the listed children are overwritten.
                if (File.Exists(ankenInfoFilePath))
                {
                    ankenInfoDoc = XDocument.Load(ankenInfoFilePath);
                }
                else
                {
                    ankenInfoDoc = new XDocument();
                    ankenInfoNode = new XElement("AnkenInfo");
                    ankenInfoDoc.Add(ankenInfoNode);
                }

                // Re-read in both branches so that loaded and new documents are handled alike. If
                // a loaded file's root is not AnkenInfo, this is null, the first
                // SetAnkenInfoNodeValue call throws, and nothing is saved.
                ankenInfoNode = ankenInfoDoc.Element("AnkenInfo");

                // Enum values are stored by name through ToString, which is the form LoadAnkenCtx
                // later passes to Enum.Parse.
                SetAnkenInfoNodeValue(ankenInfoNode, "Status",          ankenCtx.Status.ToString());
                SetAnkenInfoNodeValue(ankenInfoNode, "TetsudukiMei",    ankenCtx.TetsudukiMei.ToString());
                SetAnkenInfoNodeValue(ankenInfoNode, "AnkenMei",        ankenCtx.AnkenMei);
                SetAnkenInfoNodeValue(ankenInfoNode, "NofuFurigana",    ankenCtx.NofuFurigana);
                SetAnkenInfoNodeValue(ankenInfoNode, "Kanyosha",        ankenCtx.Kanyosha);
                SetAnkenInfoNodeValue(ankenInfoNode, "TetsudukiId",     ankenCtx.TetsudukiId);
                SetAnkenInfoNodeValue(ankenInfoNode, "YoshikiMei",      ankenCtx.YoshikiMei);
                SetAnkenInfoNodeValue(ankenInfoNode, "ToukishoMei",     ankenCtx.ToukishoMei);
                SetAnkenInfoNodeValue(ankenInfoNode, "ToukishoCode",    ankenCtx.ToukishoCode);
                SetAnkenInfoNodeValue(ankenInfoNode, "PackageName",     ankenCtx.PackageName);
                SetAnkenInfoNodeValue(ankenInfoNode, "Memo",     ankenCtx.Memo);
                
                // RefferData and ShinseiXmlData are grouping elements that are created once and
                // then reused, so repeated saves update their children in place.
                XElement reffData = null;
                if(ankenInfoNode.Element("RefferData")!= null)
                {
                    reffData = ankenInfoNode.Element("RefferData");
                }
                else
                {
                    reffData = new XElement("RefferData");
                    ankenInfoNode.Add(reffData);
                }

                SetAnkenInfoNodeValue(reffData, "Id",   ankenCtx.RefferId);
                SetAnkenInfoNodeValue(reffData, "Hash", ankenCtx.RefferHash);
                // Stored by name and read back with Enum.Parse, which falls back to Unknown only
                // when the element is absent.
                SetAnkenInfoNodeValue(reffData, "Type", ankenCtx.RefferType.ToString());

                XElement shinseiXmlSetumeiData = null;
                if(ankenInfoNode.Element("ShinseiXmlData")!= null)
                {
                    shinseiXmlSetumeiData = ankenInfoNode.Element("ShinseiXmlData");
                }
                else
                {
                    shinseiXmlSetumeiData = new XElement("ShinseiXmlData");
                    ankenInfoNode.Add(shinseiXmlSetumeiData);
                }

                SetAnkenInfoNodeValue(shinseiXmlSetumeiData, "Kyoutakusha",     ankenCtx.ShinseiXmlData.Kyoutakusha);
                SetAnkenInfoNodeValue(shinseiXmlSetumeiData, "Shinseinin",      ankenCtx.ShinseiXmlData.Shinseinin);
                SetAnkenInfoNodeValue(shinseiXmlSetumeiData, "Honnin",          ankenCtx.ShinseiXmlData.Honnin);
                SetAnkenInfoNodeValue(shinseiXmlSetumeiData, "Kenrisha",        ankenCtx.ShinseiXmlData.Kenrisha);
                SetAnkenInfoNodeValue(shinseiXmlSetumeiData, "Gimusha",         ankenCtx.ShinseiXmlData.Gimusha);
                SetAnkenInfoNodeValue(shinseiXmlSetumeiData, "ShoruiShinseiNo", ankenCtx.ShinseiXmlData.ShoruiShinseiNo);
                SetAnkenInfoNodeValue(shinseiXmlSetumeiData, "ShinseiBi",       ankenCtx.ShinseiXmlData.ShinseiBi);

                // The save runs only after every value is set, so any earlier exception leaves the
                // file on disk as it was. A failure goes on to the caller.
                ankenInfoDoc.Save(ankenInfoFilePath);

            }
            catch
            {
                // A bare throw keeps the original exception and its stack trace.
                throw;
            }
        }

        /// <summary>
        /// Updates the first child with this name or appends a new one. A null value gives an empty
        /// element in both cases.
        /// </summary>
        private void SetAnkenInfoNodeValue(XElement node, string name, string value)
        {
            if( node.Element( name ) == null )
            {
                node.Add( new XElement( name, value ) );
            }
            else
            {
                node.Element( name ).Value = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Fills the given AnkenCtx in place and returns true. Any exception returns false: a
        /// missing file, malformed XML, no AnkenInfo root, or an enum name that Enum.Parse rejects.
        /// Fields set before the failure stay changed; LoadAnkenInfoXml avoids exposing that by
        /// discarding its own object.
        /// </summary>
        public bool LoadAnkenCtx(AnkenCtx ankenCtx, string ankenFolder)
        {
            string ankenInfoFilePath = GetAnkenInfoXml(ankenFolder);

            try
            {
                XDocument ankenInfoDoc = XDocument.Load(ankenInfoFilePath);
                XElement ankenInfoNode = ankenInfoDoc.Element("AnkenInfo");

                // A missing Status element defaults to SakuseiChuu. An empty or unknown value
                // makes Enum.Parse throw, which ends the load with false. Enum.Parse here is
                // case-sensitive and also accepts a numeric string.
                AnkenStatus status = (AnkenStatus)Enum.Parse(typeof(AnkenStatus), ankenInfoNode.Element("Status") != null ? ankenInfoNode.Element("Status").Value : AnkenStatus.SakuseiChuu.ToString());
                ankenCtx.Status = status;
                // Each missing text element becomes an empty string, never null.
                ankenCtx.TetsudukiMei = ankenInfoNode.Element("TetsudukiMei") != null ? ankenInfoNode.Element("TetsudukiMei").Value : string.Empty;
                ankenCtx.AnkenMei = ankenInfoNode.Element("AnkenMei") != null ? ankenInfoNode.Element("AnkenMei").Value : string.Empty;
                ankenCtx.NofuFurigana = ankenInfoNode.Element("NofuFurigana") != null ? ankenInfoNode.Element("NofuFurigana").Value : string.Empty;
                ankenCtx.Kanyosha = ankenInfoNode.Element("Kanyosha") != null ? ankenInfoNode.Element("Kanyosha").Value : string.Empty;
                ankenCtx.TetsudukiId = ankenInfoNode.Element("TetsudukiId") != null ? ankenInfoNode.Element("TetsudukiId").Value : string.Empty;
                ankenCtx.YoshikiMei = ankenInfoNode.Element("YoshikiMei") != null ? ankenInfoNode.Element("YoshikiMei").Value : string.Empty;
                ankenCtx.ToukishoMei = ankenInfoNode.Element("ToukishoMei") != null ? ankenInfoNode.Element("ToukishoMei").Value : string.Empty;
                ankenCtx.ToukishoCode = ankenInfoNode.Element("ToukishoCode") != null ? ankenInfoNode.Element("ToukishoCode").Value : string.Empty;
                ankenCtx.PackageName = ankenInfoNode.Element("PackageName") != null ? ankenInfoNode.Element("PackageName").Value : string.Empty;
                ankenCtx.Memo = ankenInfoNode.Element("Memo") != null ? ankenInfoNode.Element("Memo").Value : string.Empty;

                XElement reffData = null;
                if (ankenInfoNode.Element("RefferData") != null)
                {
                    reffData = ankenInfoNode.Element("RefferData");
                }
                else
                {
                    // When RefferData is absent, a detached empty element stands in for it, so the
                    // reads below give an empty Id and Hash and an Unknown type without separate
                    // null checks.
                    reffData = new XElement("RefferData");
                }

                ankenCtx.RefferId = reffData.Element("Id") != null ? reffData.Element("Id").Value : string.Empty;
                ankenCtx.RefferHash = reffData.Element("Hash") != null ? reffData.Element("Hash").Value : string.Empty;

                OLShinseiType refType = (OLShinseiType)Enum.Parse(typeof(OLShinseiType), reffData.Element("Type") != null ? reffData.Element("Type").Value : OLShinseiType.Unknown.ToString());
                ankenCtx.RefferType = refType;

                XElement shinseiXmlSetumeiData = null;
                if (ankenInfoNode.Element("ShinseiXmlData") != null)
                {
                    shinseiXmlSetumeiData = ankenInfoNode.Element("ShinseiXmlData");
                }
                else
                {
                    // Same fallback as RefferData: a missing group gives every ShinseiXmlData
                    // field an empty string.
                    shinseiXmlSetumeiData = new XElement("ShinseiXmlData");
                }

                // A new ShinseiXmlData replaces the context's object, so values that are absent
                // from the file do not carry over from before the load.
                ShinseiXmlData setumeiData = new ShinseiXmlData();
                setumeiData.Kyoutakusha = shinseiXmlSetumeiData.Element("Kyoutakusha") != null ? shinseiXmlSetumeiData.Element("Kyoutakusha").Value : string.Empty;
                setumeiData.Shinseinin = shinseiXmlSetumeiData.Element("Shinseinin") != null ? shinseiXmlSetumeiData.Element("Shinseinin").Value : string.Empty;
                setumeiData.Honnin = shinseiXmlSetumeiData.Element("Honnin") != null ? shinseiXmlSetumeiData.Element("Honnin").Value : string.Empty;
                setumeiData.Kenrisha = shinseiXmlSetumeiData.Element("Kenrisha") != null ? shinseiXmlSetumeiData.Element("Kenrisha").Value : string.Empty;
                setumeiData.Gimusha = shinseiXmlSetumeiData.Element("Gimusha") != null ? shinseiXmlSetumeiData.Element("Gimusha").Value : string.Empty;
                setumeiData.ShoruiShinseiNo = shinseiXmlSetumeiData.Element("ShoruiShinseiNo") != null ? shinseiXmlSetumeiData.Element("ShoruiShinseiNo").Value : string.Empty;
                setumeiData.ShinseiBi = shinseiXmlSetumeiData.Element("ShinseiBi") != null ? shinseiXmlSetumeiData.Element("ShinseiBi").Value : string.Empty;

                ankenCtx.ShinseiXmlData = setumeiData;
                return true;

            }
            catch
            {

            }

            return false;
        }

        public AnkenCtx LoadAnkenInfoXml(string ankenFolder)
        {
            // Uses a fresh object, so a failed load, which can leave fields half set, is thrown
            // away and null is returned instead.
            AnkenCtx ankenCtx = new AnkenCtx();
            if( LoadAnkenCtx( ankenCtx , ankenFolder ) == true )
            {
                return ankenCtx;
            }

            return null;
        }

        /// <summary>
        /// Returns the first Package at any depth under PackageList whose Name attribute equals
        /// packageName exactly, with an ordinal, case-sensitive match. Returns null for a null or
        /// empty name, a missing PackageList, no match, or any exception while reading the file.
        /// </summary>
        public PackageInfo LoadPackageInfo(string packageName)
        {
            if (!string.IsNullOrEmpty(packageName))
            {
                try
                {
                    string folder = AnkenUtility.Instance.AppResourcePath;
                    string pkgXmlPath = Path.Combine(folder, "Yoshiki\\OnlinePackage.xml");
                    XDocument pkgDoc = XDocument.Load(pkgXmlPath);
                    XElement pkgnode = pkgDoc.Root;
                    XElement list = pkgnode.Element("PackageList");
                    if (list != null)
                    {
                        foreach (XElement node in list.Descendants("Package"))
                        {
                            string name = GetAttributeValue(node, "Name");
                            // name is never null because GetAttributeValue returns an empty
                            // string. A Package without a Name never matches, since an empty
                            // packageName already returned null.
                            if (name.Equals(packageName))
                            {
                                string initFolder = Path.Combine(folder, "Yoshiki\\Init");
                                PackageInfo pkg = new PackageInfo();
                                pkg.Name = name;
                                // Init file names are relative to AppResource\Yoshiki\Init. A
                                // missing attribute gives an empty name, and Path.Combine then
                                // returns the Init folder itself.
                                pkg.ShinseiInit = Path.Combine(initFolder, GetAttributeValue(node, "ShinseiInit"));
                                pkg.HoseiInit = Path.Combine(initFolder, GetAttributeValue(node, "HoseiInit"));
                                pkg.TorisageInit = Path.Combine(initFolder, GetAttributeValue(node, "TorisageInit"));
                                pkg.Tool = GetAttributeValue(node, "Tool");
                                return pkg;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// A missing attribute makes Attribute return null and .Value throw; the catch turns that
        /// into an empty string.
        /// </summary>
        private string GetAttributeValue(XElement element, string attrName)
        {
            try
            {
                return element.Attribute(attrName).Value;
            }
            catch
            {
            }
            return string.Empty;
        }

        // XMLから案件情報を上書きする
        public void UpdateFromXml(XDocument workDoc, AnkenCtx ankenCtx)
        {
            try
            {
                YoshikiInfoCollection infocol = new YoshikiInfoCollection(ShinseiType.NoSelect);
                foreach (Legal.Tokinet.ToukiOnline.YoshikiSelect.YoshikiInfo info in infocol)
                {
                    if(info.TetsudukiId == ankenCtx.TetsudukiId||
                        info.HoseiId == ankenCtx.TetsudukiId || 
                        info.TorisageId == ankenCtx.TetsudukiId)
                    {
                        // パッケージ情報を取る
                        if (info.Package == null)
                        {
                            // パッケージなしの場合、XML処理ないので抜ける
                            break;
                        }

                        // 目的とする手続きが見つかったので、パッケージ情報参照
                        foreach (Legal.Tokinet.ToukiOnline.YoshikiSelect.YoshikiPackageIndexInfo packgeInfo in info.Package.IndexInfoCollection)
                        {
                            // An entry whose XPath selects no element, or is not valid XPath,
                            // leaves its context field untouched rather than clearing it.
                            if(getXpathElement(workDoc, packgeInfo.xpath) == null)
                            {
                                continue;
                            }

                            // Names not listed here are ignored. KyoutakushoMei and ToukishoMei
                            // both set ToukishoMei, and the two code names both set ToukishoCode,
                            // so the later entry in the collection wins.
                            switch (packgeInfo.name)
                            {
                                case "Kyoutakusha":
                                    // Person-name fields pass through ToLGaijiStr so that
                                    // character references become ■; office names, codes, numbers
                                    // and dates are stored as selected.
                                    ankenCtx.ShinseiXmlData.Kyoutakusha = ToLGaijiStr(getXpathValue(workDoc, packgeInfo.xpath));
                                    break;
                                case "KyoutakushoMei":
                                    ankenCtx.ToukishoMei = getXpathValue(workDoc, packgeInfo.xpath);
                                    break;
                                case "KyoutakushoCode":
                                    ankenCtx.ToukishoCode = getXpathValue(workDoc, packgeInfo.xpath);
                                    break;
                                case "Shinseinin":
                                    ankenCtx.ShinseiXmlData.Shinseinin = ToLGaijiStr(getXpathValue(workDoc, packgeInfo.xpath));
                                    break;
                                case "Honnin":
                                    ankenCtx.ShinseiXmlData.Honnin = ToLGaijiStr(getXpathValue(workDoc, packgeInfo.xpath));
                                    break;
                                case "ShoruiShinseiNo":
                                    ankenCtx.ShinseiXmlData.ShoruiShinseiNo = getXpathValue(workDoc, packgeInfo.xpath);
                                    break;
                                case "Kenrisha":
                                    ankenCtx.ShinseiXmlData.Kenrisha = ToLGaijiStr(getXpathValue(workDoc, packgeInfo.xpath));
                                    break;
                                case "Gimusha":
                                    ankenCtx.ShinseiXmlData.Gimusha = ToLGaijiStr(getXpathValue(workDoc, packgeInfo.xpath));
                                    break;
                                case "Kanyosha":
                                    ankenCtx.Kanyosha = ToLGaijiStr(getXpathValue(workDoc, packgeInfo.xpath));
                                    break;

                                case "ToukishoMei":
                                    ankenCtx.ToukishoMei = getXpathValue(workDoc, packgeInfo.xpath);
                                    break;
                                case "ToukishoCode":
                                    ankenCtx.ToukishoCode = getXpathValue(workDoc, packgeInfo.xpath);
                                    break;

                                case "ShinseiBi":
                                    ankenCtx.ShinseiXmlData.ShinseiBi = getXpathValue(workDoc, packgeInfo.xpath);
                                    break;
                                case "SKShinseiBi":
                                    // 申請年月日が、SKの画面構成だった時の対応
                                    XElement obj = getXpathElement(workDoc, packgeInfo.xpath);
                                    if (obj == null)
                                    {
                                        continue;
                                    }
                                    string bi = string.Empty;
                                    try
                                    {
                                        // Era code "0", or any code outside 0-5, adds no era name.
                                        // Example: 元号 "4", 年 "30", 月 "1", 日 "5" gives "平成30年1月5日".
                                        // If a child is missing, the concatenation throws before
                                        // assignment and bi keeps only the era.
                                        switch( obj.Element("元号").Value )
                                        {
                                            case "0": break;
                                            case "1": bi += "明治"; break;
                                            case "2": bi += "大正"; break;
                                            case "3": bi += "昭和"; break;
                                            case "4": bi += "平成"; break;
                                            case "5": bi += "令和"; break;
                                        }
                                        bi = bi + obj.Element("年").Value + "年" + obj.Element("月").Value + "月" + obj.Element("日").Value + "日";
                                    }
                                    catch
                                    {
                                    }
                                    // Assigned even when empty. A missing 元号 child throws before
                                    // anything is appended, so ShinseiBi is cleared rather than
                                    // left as it was.
                                    ankenCtx.ShinseiXmlData.ShinseiBi = bi;
                                    break;
                            }
                        }

                        // Stops after the first matching form, so later forms that share the same
                        // id are never consulted.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        /// <summary>
        /// Returns the string value of the first matching element, which joins all of its
        /// descendant text, or an empty string. It never returns null, so ToLGaijiStr always
        /// receives a string.
        /// </summary>
        private string getXpathValue(XDocument doc, string xpath)
        {
            try
            {
                if (getXpathElement(doc, xpath) != null)
                {
                    return getXpathElement(doc, xpath).Value;
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// XPathSelectElement returns the first match or null. An invalid expression throws
        /// XPathException, which is caught here so that it also yields null.
        /// </summary>
        private XElement getXpathElement(XDocument doc, string xpath)
        {
            try
            {
                return doc.XPathSelectElement(xpath);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Keeps characters outside &amp;...; sequences and replaces each outermost sequence with a
        /// single ■. Example: in "A&amp;x;B", A is kept, &amp; raises level to 1, x is skipped, and
        /// ; returns level to 0 and adds ■, giving "A■B". Nesting counts, so "&amp;a&amp;b;;" gives
        /// one ■. An unclosed &amp; drops the rest of the string. A stray ; at level 0 takes level
        /// to -1, so the characters after it are dropped until the next &amp;.
        /// </summary>
        private string ToLGaijiStr(string value)
        {
            string result = string.Empty;
            int level = 0;
            foreach (char ch in value)
            {
                if (ch == ';')
                {
                    --level;
                    if (level == 0)
                    {
                        result += "■";
                    }
                }
                else if (ch == '&')
                {
                    ++level;
                }
                else if (level == 0)
                {
                    result += ch;
                }
            }
            return result;
        }
    }
}
