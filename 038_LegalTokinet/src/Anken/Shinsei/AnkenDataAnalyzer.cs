/*
 * Turns a case's stored data into display strings looked up by key. AnkenDataAnalyzer opens the
 * folder's trace on its first GetKeyValue call and answers from its last status entry, receipt
 * numbers and payment records. ShinseiDataAnalyzer.Load passes an application XML through two
 * embedded XSLT stylesheets in sequence, then answers keys with XPath queries against the result.
 * Before a successful Load its GetKeyValue gives empty strings. ShinseiInfo flattens the root's
 * child elements into a case-insensitive name-to-text dictionary. Both GetKeyValue methods return
 * an empty string for a key they do not know.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Legal.FENROBEX.Tokinet.DataModel;

using JalsaLia.Util;

namespace Legal.Tokinet.Anken.Shinsei
{
    /// <summary>
    /// 案件データ分析クラス
    /// </summary>
    public class AnkenDataAnalyzer
    {
        /// <summary>
        /// 案件フォルダ
        /// </summary>
        private SdsAnkenFolder _ankenFolder;

        /// <summary>
        /// トレースデータ
        /// </summary>
        private ShinseiAnkenTrace _trace;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ankenfolder"></param>
        public AnkenDataAnalyzer(SdsAnkenFolder ankenfolder)
        {
            _ankenFolder = ankenfolder;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ankenfolderpath"></param>
        public AnkenDataAnalyzer(string ankenfolderpath)
        {
            // The folder is opened from the path here, so any failure in SdsAnkenFolder.Open
            // surfaces from the constructor.
            _ankenFolder = SdsAnkenFolder.Open(ankenfolderpath);
        }

        /// <summary>
        /// キーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetKeyValue(string key)
        {
            // The trace is created on the first call with OPEN_ALWAYS and is reused by every later
            // call on this instance.
            if (_trace == null)
            {
                _trace = ShinseiAnkenTrace.CreateFile(_ankenFolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_ALWAYS);
            }

            try
            {
                // Keys are lower-cased, so "ShinseiBango" and "shinseibango" match. Any exception
                // in a lookup is absorbed by the catch, and the caller gets an empty string.
                switch (key.ToLower())
                {
                    case "uketsukenengappi":    // 受付年月日（令和x年x月x日）
                        {
                            // Only the last status entry is used. A null entry or a null receipt
                            // date falls through to break and yields an empty string.
                            ShinseiAnkenShoriJokyoShokai item = _trace.GetLastJokyo();
                            if (item != null && item.UketsukeNengappi != null)
                            {
                                return StringUtility.HankakuToZenkaku(DateTimeUtility.GetWarekiDateString(item.UketsukeNengappi));
                            }
                        }
                        break;

                    case "shinseibango":    // 申請番号（H2606080001）
                        {
                            return (StringUtility.HankakuToZenkaku(_trace.ShinseiBango));
                        }

                    case "uketsukebango":   // 受付番号（285263）
                        {
                            // Only the first receipt number is used. Its string form depends on
                            // ShogyoHojinKubun. With an empty list, First throws and the result is
                            // an empty string.
                            var item = _trace.JuryoJoho.UketsukeBangos.First();
                            string bango = item.GetUketsukeBangoString(_trace.JuryoJoho.ShogyoHojinKubun);

                            return (StringUtility.HankakuToZenkaku(bango));
                        }
                    case "nofukingaku":     // 納付金額
                    case "nofugakugokei":   // 納付額合計
                        {
                            ShinseiAnkenNofuJoho gokeiResult = null;
                            // Keeps the entry with the latest NofuJohoHakkoNichiji. A kept entry
                            // with no date is replaced by the next one, but a dateless entry never
                            // displaces a dated one. For example, dates [none, 10:00, 09:00] give
                            // none, then 10:00, and 10:00 stays.
                            foreach (var q in _trace.GetLastNofuJohoResponse().GetNofuJohos())
                            {
                                if (gokeiResult == null) gokeiResult = q;
                                else if (gokeiResult.NofuJohoHakkoNichiji != null)
                                {
                                    if (q.NofuJohoHakkoNichiji.HasValue && q.NofuJohoHakkoNichiji.Value > gokeiResult.NofuJohoHakkoNichiji.Value)
                                    {
                                        gokeiResult = q;
                                    }
                                }
                                else
                                {
                                    gokeiResult = q;
                                }
                            }

                            if (gokeiResult != null && gokeiResult.NofuGaku != null)
                            {
                                // The amount gets thousands separators and 円, so 15000 becomes
                                // "15,000円" before the width conversion.
                                return (StringUtility.HankakuToZenkaku(gokeiResult.NofuGaku.Value.ToString("#,##0") + "円"));
                            }
                        }
                        break;
                }
            }
            catch { }

            // Reached for unknown keys, absent data or any absorbed exception.
            return string.Empty;

        }

    }

    /// <summary>
    /// 申請データ分析クラス
    /// </summary>
    public class ShinseiDataAnalyzer
    {
        /// <summary>
        /// 申請データ
        /// </summary>
        private System.Xml.XmlDocument _doc;

        /// <summary>
        /// 申請データを読み込む
        /// </summary>
        /// <param name="shinseifilepath"></param>
        public void Load(string shinseifilepath)
        {
            // If the file does not exist, _doc is left as it was, which on a new instance means
            // null.
            if (System.IO.File.Exists(shinseifilepath))
            {
                System.Xml.XmlReaderSettings readerSettings = new System.Xml.XmlReaderSettings();
                // DTDs are ignored and the null resolver means no external resource is fetched
                // while parsing.
                readerSettings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
                readerSettings.XmlResolver = null;

                System.Xml.XPath.XPathDocument xpdoc;
                using (System.Xml.XmlReader shinseiReader = System.Xml.XmlReader.Create(shinseifilepath, readerSettings))
                {
                    // The whole input is read into the XPathDocument before the reader is
                    // disposed.
                    xpdoc = new System.Xml.XPath.XPathDocument(shinseiReader);
                }


                System.IO.StringWriter sw = new System.IO.StringWriter();
                System.Xml.Xsl.XslCompiledTransform xslt = new System.Xml.Xsl.XslCompiledTransform();
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                using (System.IO.Stream xsl = asm.GetManifestResourceStream("Legal.Tokinet.Anken.Shinsei.FenrobexToLegalGaiji.xsl"))
                {
                    using (System.Xml.XmlReader xslReader = System.Xml.XmlReader.Create(xsl))
                    {
                        xslt.Load(xslReader);
                    }
                }

                // The transform output is collected as a string and reparsed into an XmlDocument,
                // which GetKeyValue then queries by XPath.
                xslt.Transform(xpdoc, null, sw);
                _doc = new XmlDocument();
                _doc.LoadXml(sw.ToString());

                // The character conversion runs on the output of the first stylesheet, so the two
                // transforms must run in this order.
                ConvertKosekiChar();
            }
        }


        /// <summary>
        /// 戸籍文字を法務ドリームなどで利用できる文字に変換する
        /// </summary>
        public void ConvertKosekiChar()
        {
            // GetTempFileName creates an empty file on disk. The finally block removes it whether
            // the conversion succeeds or not.
            string tempFile = System.IO.Path.GetTempFileName();

            try
            {
                if (_doc != null)
                {
                    // The current document goes through the temporary file because the
                    // XPathDocument is built from a file path.
                    _doc.Save(tempFile);
                    System.Xml.XPath.XPathDocument xpdoc = new System.Xml.XPath.XPathDocument(tempFile);

                    System.IO.StringWriter sw = new System.IO.StringWriter();
                    System.Xml.Xsl.XslCompiledTransform xslt = new System.Xml.Xsl.XslCompiledTransform();
                    System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
                    using (System.IO.Stream xsl = asm.GetManifestResourceStream("Legal.Tokinet.Anken.Shinsei.KosekiCharToLegalChar.xsl"))
                    {
                        using (System.Xml.XmlReader xslReader = System.Xml.XmlReader.Create(xsl))
                        {
                            xslt.Load(xslReader);
                        }
                    }

                    xslt.Transform(xpdoc, null, sw);

                    // _doc is replaced only after the transform succeeds. If anything throws
                    // earlier, the catch leaves the previous document in place.
                    _doc = new XmlDocument();
                    _doc.LoadXml(sw.ToString());
                }
            }
            catch
            {
            }
            finally
            {
                if (System.IO.File.Exists(tempFile))
                {
                    try
                    {
                        // A failed delete is ignored, so the temporary file may remain.
                        System.IO.File.Delete(tempFile);
                    }
                    catch { }
                }
            }
        }


        /// <summary>
        /// XmlドキュメントからXPATHの文字列値を返す（値が空白、またはノードが存在しない場合は空白文字列）
        /// </summary>
        /// <param name="xpath"></param>
        /// <returns></returns>
        private string GetNodeValue(string xpath)
        {
            string result = string.Empty;

            // Returns the InnerXml (markup and escaped entities included) of the first match whose
            // InnerXml is non-empty. For example, matches with InnerXml "" and "東京" give "東京", and
            // no match gives an empty string.
            XmlNodeList fudoimyNodeList = _doc.SelectNodes(xpath);
            if (fudoimyNodeList != null && fudoimyNodeList.Count > 0)
            {
                foreach (XmlNode item in fudoimyNodeList)
                {
                    if (!string.IsNullOrEmpty(item.InnerXml))
                    {
                        result = item.InnerXml;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// キーの値を取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetKeyValue(string key)
        {
            // With no document loaded, every key yields an empty string.
            if (_doc == null)
            {
                return string.Empty;
            }

            switch (key.ToLower())
            {
                case "uketorininjuusho":                // 受取人住所（受け取り人の住所）
                    return GetNodeValue("//交付方法/発送先/住所");

                case "uketorininshimei":                // 受取人氏名（受け取り人の氏名）
                    return GetNodeValue("//交付方法/発送先/氏名");

                case "atesakitokishomei":               // 宛先登記所名（あて先登記所名）
                    return GetNodeValue("//宛先登記所/宛先登記所名");

                case "shinseininjusho":                 // 申請人住所（申請人の住所）
                case "shinseininshimeimeisho":          // 申請人氏名または名称（申請人氏名は嘱託者の押印[署名]から名称なら申請人の氏名名称）
                    {
                        XmlNode itemnode = null;

#region 嘱託者氏名
                        // 嘱託者氏名があればそれを返す
                        if (key.ToLower() == "shinseininshimeimeisho")
                        {
                            // Whenever 嘱託者氏名 exists it wins, even if its content is empty.
                            itemnode = _doc.SelectSingleNode("//嘱託者/嘱託者氏名");
                            if (itemnode != null)
                            {
                                return (itemnode.InnerXml);
                            }
                        }
#endregion

                        // The roles are tried in the order listed, and the first role with any
                        // match anywhere under 申請書情報 is chosen. Document order does not decide
                        // which one is used.
                        string xpath = @"//申請書情報//代位者|//申請書情報//権利者|//申請書情報//申請人|//申請書情報//所有者|//申請書情報//相続人|//申請書情報//抵当権者|//申請書情報//根抵当権者|//申請書情報//合併による権利承継者|//申請書情報//権利承継者|//申請書情報//先取得権者|//申請書情報//質権者|//申請書情報//転質権者|//申請書情報//被代位者|//申請書情報//義務者|//申請書情報//設定者";

                        string[] itemtexts = xpath.Split('|');

                        foreach (string itemtext in itemtexts)
                        {
                            itemnode = _doc.SelectSingleNode(itemtext);
                            if (itemnode != null)//0023298:[申請情報作成]分析読込時の改修 20091026修正
                            {
                                break;
                            }
                        }

                        if (itemnode != null)
                        {
                            // Only the first 名義人情報 is used. For the name key, 氏 and a non-empty 代
                            // are joined with a full-width space; for the address key, 住 is used.
                            XmlNodeList nodeList = itemnode.SelectNodes("名義人情報");
                            if (nodeList != null && nodeList.Count > 0)
                            {
                                string result = string.Empty;
                                if (key.ToLower() == "shinseininshimeimeisho")
                                {
                                    if (nodeList.Item(0).SelectSingleNode("氏") != null)
                                    {
                                        result = nodeList.Item(0).SelectSingleNode("氏").InnerXml;
                                    }

                                    if ((nodeList.Item(0).SelectSingleNode("代") != null) && (!string.IsNullOrEmpty(nodeList.Item(0).SelectSingleNode("代").InnerXml)))
                                    {
                                        result += (@"　" + nodeList.Item(0).SelectSingleNode("代").InnerXml);
                                    }
                                }
                                else
                                {
                                    if (nodeList.Item(0).SelectSingleNode("住") != null)
                                    {
                                        result = nodeList.Item(0).SelectSingleNode("住").InnerXml;
                                    }
                                }

                                // ほか is appended when the chosen role has several 名義人情報 entries.
                                if (nodeList.Count > 1)
                                {
                                    return result + @"　ほか";
                                }

                                // 複数の情報がメソッドを通じて分割されて渡るのはしゃくので、直接チェックする。
                                nodeList = _doc.SelectNodes(xpath);
                                if (nodeList != null && nodeList.Count > 1)
                                {
                                    return result + @"　ほか";
                                }

                                return result;
                            }
                        }


                    }
                    // Reached when no role matches or the chosen node has no 名義人情報, giving an
                    // empty string.
                    break;
                case "renrakusaki":         // 連絡先（代理人の電話番号）
                case "dairininjusho":       // 代理人住所（代理人の住所）
                case "dairininshimeimeisho":    // 代理人氏名（代理人の氏名）
                case "shimeimeisho":       // 申請人又は代理人の代表者の氏名 
                    {
                        XmlNode itemnode = null;

                        // The agent roles are tried in order in the same way. Unlike the applicant
                        // keys, no ほか suffix is added here.
                        string xpath = @"//申請書情報//代理人|//申請書情報//権利者代理人|//申請書情報//義務者代理人|//申請書情報//復代理人|//申請書情報//申請人兼義務者代理人";

                        string[] itemtexts = xpath.Split('|');

                        foreach (string itemtext in itemtexts)
                        {
                            itemnode = _doc.SelectSingleNode(itemtext);
                            if (itemnode != null)
                            {
                                break;
                            }
                        }

                        if (itemnode != null)
                        {
                            XmlNodeList nodeList = itemnode.SelectNodes("名義人情報");
                            if (nodeList != null && nodeList.Count > 0)
                            {
                                string result = string.Empty;
                                // dairininjusho reads 住, renrakusaki reads 電, and the two name
                                // keys read 氏.
                                if (key.ToLower() == "dairininjusho")
                                {
                                    if (nodeList.Item(0).SelectSingleNode("住") != null)
                                    {
                                        result = nodeList.Item(0).SelectSingleNode("住").InnerXml;
                                    }
                                }
                                else if (key.ToLower() == "renrakusaki")
                                {
                                    if (nodeList.Item(0).SelectSingleNode("電") != null)
                                    {
                                        result = nodeList.Item(0).SelectSingleNode("電").InnerXml;
                                    }
                                }
                                else
                                {
                                    if (nodeList.Item(0).SelectSingleNode("氏") != null)
                                    {
                                        result = nodeList.Item(0).SelectSingleNode("氏").InnerXml;
                                    }

                                    if ((nodeList.Item(0).SelectSingleNode("代") != null) && (!string.IsNullOrEmpty(nodeList.Item(0).SelectSingleNode("代").InnerXml)))
                                    {
                                        // The verbatim literal puts a line break between the name
                                        // and a non-empty 代, where the applicant keys use a
                                        // full-width space.
                                        result += @"
" + nodeList.Item(0).SelectSingleNode("代").InnerXml;
                                    }
                                }

                                return result;
                            }
                        }
                    }
                    break;

                case "fudosanshozaijiko":       // 不動産所在事項（申請対象不動産の所在事項）
                    {
                        var nodeList = _doc.SelectNodes("//申請書情報/申請物件情報/申請物件");
                        if (nodeList != null && nodeList.Count > 0)
                        {
                            string result = string.Empty;
                            // count is the number of properties included. The text comes only from
                            // the first counted property, except that a 一棟 entry can supply a
                            // prefix.
                            int count = 0;
                            bool tatemonoIttoh = false;		// 一棟の建物の所在を記録済みかどうか

                            foreach (XmlNode node in nodeList)
                            {
                                // 申請対象土地
                                switch (node.SelectSingleNode("物件特定情報/物件区分").InnerText)
                                {
                                    case "土地":
                                        {
                                            if (node.SelectSingleNode("土地の表示/冠記") != null)
                                            {
                                                string kankiText = node.SelectSingleNode("土地の表示/冠記").InnerText;
                                                // Land marked 要役地 or 前登記の表示 is skipped and not
                                                // counted.
                                                if (kankiText == @"要役地" || kankiText == @"前登記の表示")
                                                {
                                                    continue;
                                                }
                                            }

                                            if (count == 0)
                                            {
                                                // Built as the location, a full-width space, then
                                                // the lot number.
                                                result = node.SelectSingleNode("土地の表示/土地の所在欄/土地の所在").InnerXml + @"　" + node.SelectSingleNode("土地の表示/土地の表示履歴欄/地番").InnerXml;
                                            }
                                            count++;
                                        }
                                        break;

                                    // 申請対象建物
                                    case "建物":
                                        {
                                            if (node.SelectSingleNode("建物の表示/冠記") != null)
                                            {
                                                string kankiText = node.SelectSingleNode("建物の表示/冠記").InnerText;
                                                // A building marked 前登記の表示 is skipped and not
                                                // counted.
                                                if (kankiText == @"前登記の表示")
                                                {
                                                    continue;
                                                }
                                            }


                                            if (count == 0)
                                            {
                                                result = node.SelectSingleNode("建物の表示/建物の所在欄/建物の所在/地番区域").InnerXml + @"　" + node.SelectSingleNode("建物の表示/建物の所在欄/建物の所在/敷地番").InnerXml + @"　" + node.SelectSingleNode("建物の表示/建物の家屋番号欄/家屋番号").InnerXml;
                                            }

                                            count++;
                                        }
                                        break;

                                    // 申請対象一棟の建物
                                    case "一棟":
                                        {
                                            if (node.SelectSingleNode("一棟の建物の表示/冠記") != null)
                                            {
                                                string kankiText = node.SelectSingleNode("一棟の建物の表示/冠記").InnerText;
                                                if (kankiText == @"前登記の表示")
                                                {
                                                    continue;
                                                }
                                            }


                                            // A 一棟 entry is used only before anything has been
                                            // counted, and it is never counted itself. It sets
                                            // tatemonoIttoh, so a following 区建 appends just its
                                            // 家屋番号 to the 一棟 location.
                                            if (count != 0)
                                            {
                                                continue;
                                            }

                                            result = node.SelectSingleNode("一棟の建物の表示/一棟の所在欄/一棟の所在/地番区域").InnerXml + @"　" + node.SelectSingleNode("一棟の建物の表示/一棟の所在欄/一棟の所在/敷地番").InnerXml;
                                            tatemonoIttoh = true;

                                            continue;
                                        }

                                    // 申請対象区分建物
                                    case "区建":
                                        {
                                            if (node.SelectSingleNode("専有部分の建物の表示/冠記") != null)
                                            {
                                                string kankiText = node.SelectSingleNode("専有部分の建物の表示/冠記").InnerText;
                                                if (kankiText == @"前登記の表示")
                                                {
                                                    continue;
                                                }
                                            }


                                            if (count == 0)
                                            {
                                                if (tatemonoIttoh)
                                                {
                                                    result = result + @"　" + node.SelectSingleNode("専有部分の建物の表示/専有部分の家屋番号欄/専有部分の家屋番号/家屋番号").InnerXml;
                                                }
                                                else
                                                {
                                                    // Without a preceding 一棟, a 区建 entry gives its own
                                                    // 地番区域 and 家屋番号.
                                                    result = node.SelectSingleNode("専有部分の建物の表示/専有部分の家屋番号欄/専有部分の家屋番号/地番区域").InnerXml + @"　" + node.SelectSingleNode("専有部分の建物の表示/専有部分の家屋番号欄/専有部分の家屋番号/家屋番号").InnerXml;
                                                }
                                            }

                                            count++;
                                        }
                                        break;
                                }
                            }

                            if (count > 1)
                            {
                                result = result + @"　ほか";
                            }

                            return result;
                        }

                    }
                    break;

                case "kankatsutokisho":                     // 管轄登記所（宛先登記所名）
                    return GetNodeValue("//あて先情報/あて先");

                case "kaishahojinbango":                    // 会社法人等番号（申請情報の法人番号）
                    // The number is passed through HankakuToZenkaku; the other simple lookups
                    // return the raw InnerXml.
                    return StringUtility.HankakuToZenkaku(GetNodeValue("//会社法人等番号情報/会社順序番号"));

                case "shogo":       // 商号
                    return GetNodeValue("//商号");

                case "honten":     // 本店
                    return GetNodeValue("//本店");

                case "shiten":      // 支店(営業所)
                    return GetNodeValue("//支店営業所情報/支店営業所");

                case "shinseininjohoshikaku":         // 申請人欄資格（申請人の資格）
                    return GetNodeValue("//申請人情報/資格");

                case "shinseininjohoshimei":     // 申請人欄氏名（申請人の氏名又は名称）
                    return GetNodeValue("//申請人情報/氏名");

                case "dairininjohojusho":    // 代理人欄住所（代理人の住所）
                    return GetNodeValue("//代理人情報/住所");

                case "dairininjohoshimei":   // 代理人欄氏名（代理人の資格氏名）
                    return GetNodeValue("//代理人情報/氏名");

                case "torokumenkyozeigaku":	// 登録免許税額
                    // An empty value gives an empty string. Otherwise, for example, "30000"
                    // becomes "30,000円". Text that int.Parse rejects, such as "30,000" or a value
                    // beyond the int range, is absorbed by the catch and also gives an empty
                    // string.
                    string torokumenkyo = GetNodeValue("//登録免許税");
                    if (string.IsNullOrEmpty(torokumenkyo))
                    {
                        break;
                    }
                    try
                    {
                        int kingaku = int.Parse(torokumenkyo);
                        return StringUtility.HankakuToZenkaku(kingaku.ToString("#,##0") + @"円");
                    }
                    catch { }
                    break;

                case "hontenshozaichibun":	// 免許税本店
                    // Formatted the same way as the registration tax: a missing or unparsable
                    // value gives an empty string.
                    string hontenkingaku = GetNodeValue("//免許税本店");
                    if (string.IsNullOrEmpty(hontenkingaku))
                    {
                        break;
                    }
                    try
                    {
                        int kingaku = int.Parse(hontenkingaku);
                        return StringUtility.HankakuToZenkaku(kingaku.ToString("#,##0") + @"円");
                    }
                    catch { }
                    break;

                case "shitenshozaichibun":	 // 免許税支店
                    // Same formatting and the same empty-result cases as the two amounts above.
                    string shitenkingaku = GetNodeValue("//免許税支店");
                    if (string.IsNullOrEmpty(shitenkingaku))
                    {
                        break;
                    }
                    try
                    {
                        int kingaku = int.Parse(shitenkingaku);
                        return StringUtility.HankakuToZenkaku(kingaku.ToString("#,##0") + @"円");
                    }
                    catch { }
                    break;

                case "tokitesuryogaku": // 登記手数料金額
                    // This key reads the 登録手数料 element and formats it like the tax amounts.
                    string tesuryo = GetNodeValue("//登録手数料");
                    if (string.IsNullOrEmpty(tesuryo))
                    {
                        break;
                    }
                    try
                    {
                        int kingaku = int.Parse(tesuryo);
                        return StringUtility.HankakuToZenkaku(kingaku.ToString("#,##0") + @"円");
                    }
                    catch { }
                    break;

                case "tempusyorui":				// 添付書類
                    {
                        // The attachment list is returned as raw InnerXml without any formatting.
                        return GetNodeValue("//添付書類");
                    }


            }

            return string.Empty;
        }
    }


    //0023298:[申請情報作成]分析読込時の改修 20091026追加分析情報の作成
    public class ShinseiInfo
    {
        /// <summary>
        /// The invariant-culture, case-insensitive comparer lets "mokuteki" and "Mokuteki" find the
        /// same entry.
        /// </summary>
        protected Dictionary<string, string> _dic = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        public string GetValue(string key)
        {
            string val;
            // A missing key gives an empty string, never null.
            if (_dic.TryGetValue(key, out val))
            {
                return val;
            }
            return string.Empty;
        }

        public string Mokuteki
        {
            get
            {
                // This is the text of the root child element named Mokuteki, or an empty string.
                return GetValue("Mokuteki");
            }
        }

        public void Load(string filepath)
        {
            // A missing file leaves the dictionary unchanged. The dictionary is never cleared, so
            // a second Load merges into the first, and its values win for repeated names.
            if (System.IO.File.Exists(filepath))
            {
                using (System.IO.StreamReader reader = new System.IO.StreamReader(filepath))
                {
                    var doc = System.Xml.Linq.XDocument.Load(reader);
                    if (doc.Root != null)
                    {
                        // Only direct children of the root are read. Value joins all descendant
                        // text, so nested elements are flattened into one string.
                        foreach (var element in doc.Root.Elements())
                        {
                            var name = element.Name.ToString();
                            switch (name)
                            {
//※IndexInfo、FileInfos、RuleはKeyがUNIQUEではないため除外
                                case "FileInfos":
                                case "IndexInfo":
                                case "Rule":
                                    break;
                                default:
                                    // The key is the element's full name, including any namespace
                                    // in {namespace}local form. A repeated name keeps only its
                                    // last element's text.
                                    _dic[element.Name.ToString()] = element.Value;
                                    break;
                            }
                        }
                    }
                }
            }
        }
    }
}
