/*
 * Creates, reads and compares the XML files for registration identification data: offer forms,
 * claim forms and right-holder-specific files. Each Create method copies a template from the
 * latest downloaded form folder into a temp file, fills nodes by XPath through SetXPathValue, and
 * writes the result through ShikibetsuXMLFormatter. Each Load method parses a file back into a
 * model object, reading nodes through GetNodeValue. Dates move between yyyyMMdd or yyyyMMddHHmmss
 * Gregorian strings, built by GetGlobalDateTime, and full-width Japanese-era text, through
 * DateStrToWareki and WarekiToDateStr. The comparison helpers treat "■" as a wildcard character;
 * all members are static and share no state.
 */
using System;
using System.Xml;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography;

using JalsaLia.Util;

using Legal.G2Bridge.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.Sikibetu.Teikyou.Model;
using Legal.Sikibetu.Viewer.VM;
using Legal.Sikibetu.Viewer.UI;
using Legal.Sikibetu.Kenrisya.Model;
using ZXing;
using ZXing.Common;

namespace Legal.Sikibetu.Util.Private
{
    /// <summary>
    /// 識別情報用のユーティリティクラス
    /// </summary>
    public class SikibetuUtil
    {
        #region 列挙体 / 定義
        /// <summary>
        /// 文字列の変換形式
        /// </summary>
        public enum CheckHanZenType
        {
            /// <summary>
            /// Zenkaku accepts a value only if half-to-full-width conversion leaves it unchanged,
            /// and Hankaku only if the reverse conversion does (see CheckStringValue).
            /// </summary>
            Zenkaku,
            Hankaku
        }
        /// <summary>
        /// 文字列のチェックタイプ
        /// </summary>
        public enum CheckStringType
        {
            /// <summary>
            /// The checks use Unicode character classes, so Eiji and NumberEiji accept letters from
            /// any script, including kana and kanji, not only Latin letters.
            /// </summary>
            NumberEiji,
            Number,
            Eiji,
            All
        }

        /// <summary>
        /// Returned by CheckShikibetsuVersionType: New or Old only for offer forms, Humei for claim
        /// and right-specific files, and Error for unreadable files or unknown names.
        /// </summary>
        public enum ShikibetsuVersionType
        {
            Humei,
            Old,
            New,
            Error
        }
        #endregion

        #region ファイル関連
        /// <summary>
        /// 識別情報用の様式フォルダパスを取得する
        /// </summary>
        public static string SikibetuYousikiFolder()
        {
            // Every Create method calls this before copying its template, so a missing resource
            // folder or a missing 様式\登識 subfolder stops creation with the exception below.
            string dataFolder = ResourceUpdateManager.Instance.GetLastestResouceFolder(DownloadResourceType.Yoshiki);

            if (!string.IsNullOrEmpty(dataFolder))
            {
                dataFolder = System.IO.Path.Combine(dataFolder, @"様式\登識");

                if (System.IO.Directory.Exists(dataFolder))
                {
                    return dataFolder;
                }
            }

            throw new Exception("様式フォルダが存在しません。");
        }
        #endregion

        #region 識別情報用ファイルの基本チェック
        /// <summary>
        /// 識別情報のバージョンタイプを取得する
        /// </summary>
        public static ShikibetsuVersionType CheckShikibetsuVersionType(string filepath)
        {
            // The kind is decided by a substring of the lower-cased file name, so
            // "OfferForm_x.xml" matches "offerform_" as well.
            string fileName = System.IO.Path.GetFileName(filepath);

            fileName = fileName.ToLower();

            try
            {
                XmlDocument xml = new XmlDocument();
                // A missing or malformed file throws here; the empty catch turns that into Error.
                xml.Load(filepath);

                // Each pass removes the first Signature element and searches again until none
                // remain, so signed and unsigned files are judged on the same content.
                while (xml.GetElementsByTagName("Signature").Count > 0)
                {
                    // 署名情報要素は破棄する
                    XmlNode elem = xml.GetElementsByTagName("Signature")[0];
                    elem.ParentNode.RemoveChild(elem);
                }

                if (fileName.Contains("offerform_"))
                {
                    // Only an offer form that has a 同順位符号 element anywhere counts as New; without
                    // one it is Old.
                    if (xml.GetElementsByTagName("同順位符号").Count > 0)
                    {
                        return ShikibetsuVersionType.New;
                    }
                    else
                    {
                        return ShikibetsuVersionType.Old;
                    }
                }
                else if (fileName.Contains("claimform_"))
                {
                    return ShikibetsuVersionType.Humei;
                }
                else if (fileName.Contains("rightspecific"))
                {
                    return ShikibetsuVersionType.Humei;
                }
            }
            catch
            {
            }

            // Reached after a load failure, or when the name contains none of the three keys.
            return ShikibetsuVersionType.Error;
        }

        /// <summary>
        /// 不正な文字が含まれているかどうか
        /// </summary>
        private static bool IsIncludeFenrobexGaiji(string st)
        {
            // Each UTF-16 unit is checked on its own by CharCheckUtil.CheckShinseishoXml; the
            // first rejected one returns true, and an empty string returns false.
            bool ret = false;

            for (int i = 0; i < st.Length; ++i)
            {
                CharCheckResult result = CharCheckUtil.CheckShinseishoXml(st.Substring(i, 1), true);

                if (!result.IsOk)
                {
                    // 使用できない文字の場合はエラー
                    ret = true;
                    break;
                }
            }

            return ret;
        }
        #endregion

        #region 識別情報ファイルの出力
        /// <summary>
        /// XMLにXPATHの値を格納する
        /// </summary>
        private static void SetXPathValue(XmlDocument motoXML, string xpath, string value)
        {
            try
            {
                // A null or empty value leaves the template's existing text in place, so fields
                // that callers blank out keep whatever the template holds.
                if (!string.IsNullOrEmpty(value))
                {
                    // If the XPath matches nothing, SelectSingleNode returns null and the
                    // resulting exception is swallowed, so that field is skipped without an error.
                    motoXML.SelectSingleNode(xpath).InnerText = value;
                }
            }
            catch { }
        }

        /// <summary>
        /// 識別情報提供情報出力
        /// </summary>
        public static void CreateOfferform(TSJTeikyouData data)
        {
            // Without a creation stamp, a 14-digit stamp is taken from the current time, moved
            // back one second at a time until no offerform file with that stamp exists in the work
            // folder; it is stored back so the file name and 作成年月日 share it.
            if (string.IsNullOrEmpty(data.ExtCreateDate))
            {
                data.ExtCreateDate = GetToshikiFileTime(data.ExtWorkPath, "offerform", DateTime.Now);
            }

            #region 変数の加工
            string syozai = data.Syozai;
            string tiban = data.Tiban;
            string hdoBango = data.HdoBangou;
            // Only one way of identifying the property is written: the location and lot for 所在,
            // otherwise the real-estate number; the other fields are blanked.
            if (data.BukkenKind == "所在")
            {
                hdoBango = string.Empty;
            }
            else
            {
                syozai = string.Empty;
                tiban = string.Empty;
            }

            string date = data.UketukeDate;
            string honban = data.UketukeHonban;
            string edaban = data.UketukeEdaban;
            string doujuni = data.UketukeDoujuniHugou;
            string juni = data.UketukeJuniBangou;
            // Likewise, only one of receipt number (date, main, branch and same-rank code) or rank
            // number is kept, chosen by UketukeSyubetu.
            if (data.UketukeSyubetu == "受付番号")
            {
                juni = string.Empty;
            }
            else
            {
                date = string.Empty;
                doujuni = string.Empty;
                edaban = string.Empty;
                honban = string.Empty;
            }
            #endregion

            string teikyouForm = Path.Combine(SikibetuYousikiFolder(), "offerform.xml");

            // The template is copied to a randomly named temp file, and the document is loaded
            // from that copy.
            string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            System.IO.File.Copy(teikyouForm, tempPath);

            XmlDocument xmlDoc = new XmlDocument();
            // Keeps the template's whitespace layout when the document is written out.
            xmlDoc.PreserveWhitespace = true;
            xmlDoc.Load(tempPath);

            // ExtCreateDate is 14 digits here; DateStrToWareki uses only the first 8.
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/作成年月日/年月日", DateStrToWareki(data.ExtCreateDate));

            #region 物件情報
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/登記の目的", data.Mokuteki);
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/権利者/氏名", data.KenrisyaSummaryStr);
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/物件特定情報/物件種別", data.BukkenSyubetu);
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/物件特定情報/地番区域情報", syozai);
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/物件特定情報/地番家屋番号情報", tiban);
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/不動産番号", hdoBango);
            #endregion

            #region 識別情報対象者情報
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/識別情報対象情報/登記名義人/名義人情報/住", data.GimusyaJuusyo);
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/識別情報対象情報/登記名義人/名義人情報/氏", data.GimusyaSimei);
            #endregion

            #region 受付情報
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/受付情報/用紙区分", data.UketukeKubun);
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/受付情報/受付年月日/年月日", DateStrToWareki(date));
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/受付情報/受付番号情報/本番", honban);
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/受付情報/受付番号情報/枝番", edaban);
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/受付情報/受付番号情報/同順位符号", doujuni);
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/受付情報/順位番号情報/順位番号", juni);
            #endregion

            #region 暗号化情報
            SetXPathValue(xmlDoc, "/添付書類/識別情報提供情報/暗号化情報/登記識別情報", data.CryptSikibetu);
            #endregion

            // 署名情報を破棄する
            if (!data.IsSigned)
            {
                // For unsigned data, every Signature element from the template is removed; a live
                // list is re-queried on each pass.
                while (xmlDoc.GetElementsByTagName("Signature").Count > 0)
                {
                    // 署名情報要素は破棄する
                    XmlNode elem = xmlDoc.GetElementsByTagName("Signature").Item(0);
                    elem.ParentNode.RemoveChild(elem);
                }
            }

            // 作成
            string toshikiFile = string.Empty;
            // Only a bare file name is built; if it already exists, the stamp is lowered until the
            // name is free.
            toshikiFile = GetToshikiFileName(data.ExtWorkPath, "offerform", data.ExtCreateDate);

            // With no work path, the document is built but never saved, and ExtFile, NewExtFile
            // and IsCreated stay unchanged.
            if (string.IsNullOrEmpty(data.ExtWorkPath))
            {
                return;
            }

            if (!System.IO.Directory.Exists(data.ExtWorkPath))
            {
                System.IO.Directory.CreateDirectory(data.ExtWorkPath);
            }

            string toshikiFile2 = System.IO.Path.Combine(data.ExtWorkPath, toshikiFile);

            ShikibetsuXMLFormatter.Instance.CreateToFile(xmlDoc, toshikiFile2);

            // The earlier file name is kept in OldExtFile before ExtFile is replaced.
            if (!string.IsNullOrEmpty(data.ExtFile))
            {
                data.OldExtFile = data.ExtFile;
            }

            // NewExtFile and ExtFile both hold the bare file name, not the full path in
            // ExtWorkPath.
            data.NewExtFile = toshikiFile;
            data.ExtFile = toshikiFile;
            data.IsCreated = true;
        }

        /// <summary>
        /// 登識用のファイル名を作成
        /// </summary>
        private static string GetToshikiFileName(string wkDir, string key, string timestr)
        {
            // The stamp T gives "key_T_0.xml"; on a collision T is lowered as a plain integer, so
            // a stamp ending "120000" becomes one ending "119999", not a valid clock time.
            string ret = key + "_" + timestr + "_0.xml";

            long count = long.Parse(timestr);

            while (File.Exists(Path.Combine(wkDir, ret)))
            {
                count -= 1;
                ret = key + "_" + count.ToString() + "_0.xml";
            }

            return ret;
        }

        /// <summary>
        /// 登識用のファイル名を作成(時間)
        /// </summary>
        private static string GetToshikiFileTime(string wkDir, string key, DateTime dt)
        {
            // Unlike GetToshikiFileName, this steps back by real seconds (12:00:00 becomes
            // 11:59:59) and returns only the 14-digit stamp, not the file name.
            DateTime checkDate = dt;
            string ret = key + "_" + GetGlobalDateTime(checkDate, "yyyyMMddHHmmss") + "_0.xml";

            while (File.Exists(Path.Combine(wkDir, ret)))
            {
                checkDate = checkDate.AddSeconds(-1);
                ret = key + "_" + GetGlobalDateTime(checkDate, "yyyyMMddHHmmss") + "_0.xml";
            }

            return GetGlobalDateTime(checkDate, "yyyyMMddHHmmss");
        }

        /// <summary>
        /// 識別情報要求情報出力
        /// </summary>
        public static void CreateClaimform(TSJTodokedeData data, string path)
        {
            // The creation stamp is always replaced with the current time as 14 digits, even if
            // the caller set one.
            data.ExtCreateDate = GetDateTimeStrDateAndTime(DateTime.Now);

            string teikyouForm = Path.Combine(SikibetuYousikiFolder(), "claimform.xml");

            string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            System.IO.File.Copy(teikyouForm, tempPath);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.PreserveWhitespace = true;
            xmlDoc.Load(tempPath);

            SetXPathValue(xmlDoc, "/添付書類/識別情報要求情報/作成年月日/年月日", DateStrToWareki(data.ExtCreateDate));
            SetXPathValue(xmlDoc, "/添付書類/識別情報要求情報/権利者/名義人情報/住", data.KeinrisyaJuusyo);
            SetXPathValue(xmlDoc, "/添付書類/識別情報要求情報/権利者/名義人情報/氏", data.KenrisyaSimei);
            // The birth date is written as given, with no era conversion.
            SetXPathValue(xmlDoc, "/添付書類/識別情報要求情報/権利者/名義人情報/生", data.KenrisyaBirthDate);
            SetXPathValue(xmlDoc, "/添付書類/識別情報要求情報/申請物件情報/公開鍵情報", data.PublicKey);

            // Written straight to the caller's path; unlike the offer form, Signature elements in
            // the template are left in place.
            ShikibetsuXMLFormatter.Instance.CreateToFile(xmlDoc, path);
            data.IsCreated = true;
        }

        /// <summary>
        /// 権利者特定情報ファイルを作成する
        /// </summary>
        public static void CreateRightspecific(TSJTokuteiFileData data, string path)
        {
            // Always replaced with the current time as yyyyMMddHHmmss; the date part feeds 年月日 and
            // the last six digits feed 時分秒.
            data.ExtCreateDate = GetDateTimeStrDateAndTime(DateTime.Now);

            string teikyouForm = Path.Combine(SikibetuYousikiFolder(), "rightspecific.xml");

            string tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            System.IO.File.Copy(teikyouForm, tempPath);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.PreserveWhitespace = true;
            xmlDoc.Load(tempPath);

            SetXPathValue(xmlDoc, "/権利者特定情報/作成年月日/年月日", DateStrToWareki(data.ExtCreateDate));
            SetXPathValue(xmlDoc, "/権利者特定情報/作成年月日/時分秒", GetDateStrTime(data.ExtCreateDate));
            SetXPathValue(xmlDoc, "/権利者特定情報/権利者/名義人情報/住", data.KenrisyaJuusyo);
            SetXPathValue(xmlDoc, "/権利者特定情報/権利者/名義人情報/氏", data.KenrisyaSimei);
            SetXPathValue(xmlDoc, "/権利者特定情報/権利者/名義人情報/生", data.KenrisyaBirthDate);
            SetXPathValue(xmlDoc, "/権利者特定情報/権利者識別情報", data.KenrisyaSikibetu);

            ShikibetsuXMLFormatter.Instance.CreateToFile(xmlDoc, path);
            data.IsCreated = true;
        }
        #endregion

        #region ファイル / XMLの読込
        /// <summary>
        /// 西暦の日付文字列を yyyy/MM/dd HH:mm:ss 形式で返す
        /// </summary>
        public static string DateStrToNormalDateFormat(string datestr)
        {
            // Null or empty gives an empty string instead of a parse error.
            if (string.IsNullOrEmpty(datestr))
            {
                return string.Empty;
            }

            string datestr8 = datestr;

            // Exactly 14 characters are read as a full date and time, or as the current time when
            // they are not one. Any other length longer than 8 is cut to yyyyMMdd with time
            // 00:00:00. Input shorter than 8, or with non-digits, throws.
            if (datestr8.Length == 14)
            {
                DateTime dt2;
                if (!DateTime.TryParseExact(datestr8, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt2))
                    dt2 = DateTime.Now;
                return SikibetuUtil.GetGlobalDateTime(dt2, "yyyy/MM/dd HH:mm:ss");
            }

            if (datestr8.Length > 8)
            {
                datestr8 = datestr8.Substring(0, 8);
            }

            // The digits are read by position: characters 0-3 give the year, 4-5 the month and 6-7
            // the day.
            DateTime dt = new DateTime(int.Parse(datestr8.Substring(0, 4)), int.Parse(datestr8.Substring(4, 2)), int.Parse(datestr8.Substring(6, 2)));
            return SikibetuUtil.GetGlobalDateTime(dt, "yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// 西暦8桁の文字列から和暦を返す
        /// </summary>
        /// <param name="datestr">西暦8桁の文字列</param>
        public static string DateStrToWareki(string datestr)
        {
            if (string.IsNullOrEmpty(datestr))
            {
                return string.Empty;
            }

            string datestr8 = datestr;

            // Only the first 8 characters are used, so 14-digit stamps from the Create methods are
            // accepted.
            if (datestr8.Length > 8)
            {
                datestr8 = datestr8.Substring(0, 8);
            }

            DateTime dt = new DateTime(int.Parse(datestr8.Substring(0, 4)), int.Parse(datestr8.Substring(4, 2)), int.Parse(datestr8.Substring(6, 2)));

            // With JapaneseCalendar set, "gg" prints the era name and "y" the era year without
            // zero padding.
            System.Globalization.CultureInfo cultureInfoJa = new System.Globalization.CultureInfo("ja-JP", true);

            cultureInfoJa.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();

            datestr8 = dt.ToString("ggy年M月d日", cultureInfoJa);

            // Digits are turned full-width, which is the form WarekiToDateStr converts back to
            // half-width before parsing.
            datestr8 = JalsaLia.Util.StringUtility.HankakuToZenkaku(datestr8);

            return datestr8;
        }

        /// <summary>
        /// 日付文字列を返す(日付のみ)
        /// </summary>
        public static string GetDateTimeStrDate(DateTime d)
        {
            // Goes through GetGlobalDateTime, so the digits are Gregorian whatever the thread
            // culture is.
            return GetGlobalDateTime(d, "yyyyMMdd");
        }

        /// <summary>
        /// 日付文字列を返す(日付・時間)
        /// </summary>
        public static string GetDateTimeStrDateAndTime(DateTime d)
        {
            return GetGlobalDateTime(d, "yyyyMMddHHmmss");
        }

        /// <summary>
        /// 日付・時間の文字列から時間のみを返す
        /// </summary>
        public static string GetDateStrTime(string datestr)
        {
            // Only a 14-character stamp yields a time; the result is its last six characters,
            // HHmmss.
            if (datestr.Length != 14)
            {
                return string.Empty;
            }

            return datestr.Substring(8);
        }

        /// <summary>
        /// 識別情報提供情報を読み込む
        /// </summary>
        public static TSJTeikyouData LoadOfferform(string filepath)
        {
            XmlDocument xml = new XmlDocument();

            try
            {
                // An unreadable or malformed file gives null rather than a partly filled object.
                xml.Load(filepath);
            }
            catch
            {
                return null;
            }

            XmlNode node = xml.FirstChild;

            // Skips the XML declaration and any comments to reach the root element; the XPaths
            // below are relative to it.
            while (node.NodeType != XmlNodeType.Element)
            {
                node = node.NextSibling;
            }

            TSJTeikyouData ret = new TSJTeikyouData();

            XmlNode kpNode = node.SelectSingleNode("識別情報提供情報");

            try
            {
                ret.Mokuteki = GetNodeValue(kpNode, "登記の目的");
                ret.KenrisyaSummaryStr = GetNodeValue(kpNode, "権利者/氏名");
                ret.GimusyaJuusyo = GetNodeValue(kpNode, "識別情報対象情報/登記名義人/名義人情報/住");
                ret.GimusyaSimei = GetNodeValue(kpNode, "識別情報対象情報/登記名義人/名義人情報/氏");
                ret.GimusyaBirthDate = GetNodeValue(kpNode, "識別情報対象情報/登記名義人/名義人情報/生");

                ret.BukkenSyubetu = GetNodeValue(kpNode, "物件特定情報/物件種別");
                ret.Syozai = GetNodeValue(kpNode, "物件特定情報/地番区域情報");
                ret.Tiban = GetNodeValue(kpNode, "物件特定情報/地番家屋番号情報");
                ret.HdoBangou = GetNodeValue(kpNode, "不動産番号");

                // BukkenKind is set only when a real-estate number is present; otherwise it keeps
                // the model's default.
                if (!string.IsNullOrEmpty(ret.HdoBangou))
                {
                    ret.BukkenKind = "不動産番号";
                }

                ret.UketukeKubun = GetNodeValue(kpNode, "受付情報/用紙区分");
                // The era date text is turned back into 8 Gregorian digits; unparsable text
                // becomes empty.
                ret.UketukeDate = WarekiToDateStr(GetNodeValue(kpNode, "受付情報/受付年月日/年月日"));
                ret.UketukeHonban = GetNodeValue(kpNode, "受付情報/受付番号情報/本番");
                ret.UketukeEdaban = GetNodeValue(kpNode, "受付情報/受付番号情報/枝番");
                ret.UketukeDoujuniHugou = GetNodeValue(kpNode, "受付情報/受付番号情報/同順位符号");

                ret.UketukeJuniBangou = GetNodeValue(kpNode, "受付情報/順位番号情報/順位番号");

                // A non-empty rank number selects 順位番号; otherwise 受付番号 is used, matching how
                // CreateOfferform blanks the fields.
                if (!string.IsNullOrEmpty(ret.UketukeJuniBangou))
                {
                    ret.UketukeSyubetu = "順位番号";
                }
                else
                {
                    ret.UketukeSyubetu = "受付番号";
                }

                ret.CryptSikibetu = GetNodeValue(kpNode, "暗号化情報/登記識別情報");

                // Both the raw era text and its 8-digit Gregorian form are kept.
                ret.SakuseiNengappi = GetNodeValue(kpNode, "作成年月日/年月日");
                ret.SakuseiDate = WarekiToDateStr(GetNodeValue(kpNode, "作成年月日/年月日"));

                // ExtWorkPath is the file's own folder and WorkPath is that folder's parent.
                ret.ExtWorkPath = System.IO.Path.GetDirectoryName(filepath);
                ret.WorkPath = System.IO.Path.GetDirectoryName(ret.ExtWorkPath);
                ret.ExtFile = System.IO.Path.GetFileName(filepath);
                ret.IsCreated = true;

                // Only direct children of the root are checked, so a Signature element nested
                // deeper does not set IsSigned.
                foreach (XmlNode item in node.ChildNodes)
                {
                    if (item.Name.ToLower() == "signature")
                    {
                        ret.IsSigned = true;
                        break;
                    }
                }
            }
            catch
            {
            }

            xml = null;
            return ret;
        }

        /// <summary>
        /// 識別情報要求情報を読み込む
        /// </summary>
        public static TSJTodokedeData LoadClaimform(string filepath)
        {
            XmlDocument xml = new XmlDocument();

            try
            {
                xml.Load(filepath);
            }
            catch
            {
                return null;
            }

            XmlNode node = xml.FirstChild;

            while (node.NodeType != XmlNodeType.Element)
            {
                node = node.NextSibling;
            }

            TSJTodokedeData ret = new TSJTodokedeData();

            XmlNode kyNode = node.SelectSingleNode("識別情報要求情報");

            try
            {
                // After loading, ExtCreateDate is 8 digits, while CreateClaimform stores 14; the
                // birth date is not read back.
                ret.ExtCreateDate = WarekiToDateStr(GetNodeValue(kyNode, "作成年月日/年月日"));
                ret.KeinrisyaJuusyo = GetNodeValue(kyNode, "権利者/名義人情報/住");
                ret.KenrisyaSimei = GetNodeValue(kyNode, "権利者/名義人情報/氏");
                ret.PublicKey = GetNodeValue(kyNode, "申請物件情報/公開鍵情報");
                ret.PrivateKey = string.Empty;
                ret.ExtFile = System.IO.Path.GetFileName(filepath);
                ret.IsCreated = true;

                foreach (XmlNode item in node.ChildNodes)
                {
                    if (item.Name.ToLower() == "signature")
                    {
                        ret.IsSigned = true;
                        break;
                    }
                }
            }
            catch
            {
            }

            return ret;
        }

        /// <summary>
        /// 権利者用識別情報ファイルを読み込む
        /// </summary>
        public static TSJTokuteiFileData LoadRightspecific(string filepath)
        {
            XmlDocument xml = new XmlDocument();

            try
            {
                xml.Load(filepath);
            }
            catch
            {
                return null;
            }

            XmlNode node = xml.FirstChild;

            while (node.NodeType != XmlNodeType.Element)
            {
                node = node.NextSibling;
            }

            TSJTokuteiFileData ret = new TSJTokuteiFileData();

            XmlNode ksNode = node;

            // The root may be 権利者特定情報 itself or contain it as a child.
            if (ksNode.Name != "権利者特定情報")
            {
                ksNode = node.SelectSingleNode("権利者特定情報");
            }

            try
            {
                // The 8 date digits plus the 時分秒 text rebuild the 14-digit stamp written by
                // CreateRightspecific; with no time node only 8 digits remain.
                ret.ExtCreateDate = WarekiToDateStr(GetNodeValue(ksNode, "作成年月日/年月日")) + GetNodeValue(ksNode, "作成年月日/時分秒");
                ret.KenrisyaJuusyo = GetNodeValue(ksNode, "権利者/名義人情報/住");
                ret.KenrisyaSimei = GetNodeValue(ksNode, "権利者/名義人情報/氏");
                ret.KenrisyaSikibetu = GetNodeValue(ksNode, "権利者識別情報");

                ret.ExtFile = System.IO.Path.GetFileName(filepath);
                ret.IsCreated = true;
            }
            catch
            {
            }

            return ret;
        }
        #endregion

        #region 日付の処理
        /// <summary>
        /// 和暦の年号から8桁の西暦を返す
        /// </summary>
        public static string WarekiToDateStr(string wareki)
        {
            if (string.IsNullOrEmpty(wareki))
            {
                return string.Empty;
            }

            try
            {
                // The text is made half-width first so the digit counts and ParseExact see ASCII
                // digits.
                string datestr = JalsaLia.Util.StringUtility.ZenkakuToHankaku(wareki);
                // wY counts everything before 年, era name included: "令和5年" gives 3 and the pattern
                // "ggy年", while "令和05年" gives 4 and "ggyy年"; without 年 the Substring throws and
                // the outer catch returns empty.
                int wY = datestr.Substring(0, datestr.IndexOf("年")).Length;
                if (wY == 0)
                {
                    return string.Empty;
                }

                // wD holds the digit count of the month and wM that of the day (the trailing 日 is
                // subtracted), so the pattern's M/MM and d/dd match the text's padding.
                int wD = datestr.Substring(datestr.IndexOf("年") + 1, datestr.IndexOf("月") - datestr.IndexOf("年") - 1).Length;
                int wM = datestr.Substring(datestr.IndexOf("月") + 1).Length - 1;

                string day = string.Empty;

                if (wY == 4)
                {
                    day = "ggyy年";
                }
                else
                {
                    day = "ggy年";
                }

                if (wD == 2)
                {
                    day += "MM月";
                }
                else
                {
                    day += "M月";
                }

                if (wM == 2)
                {
                    day += "dd日";
                }
                else
                {
                    day += "d日";
                }

                System.Globalization.CultureInfo ci;
                DateTime dt;

                try
                {
                    // datestrを和暦の書式でParse
                    ci = new System.Globalization.CultureInfo("ja-JP", true);

                    ci.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();

                    // ParseExact needs the text to match the built pattern exactly; any mismatch
                    // returns empty.
                    dt = DateTime.ParseExact(datestr, day, ci);
                }
                catch
                {
                    return string.Empty;
                }

                return GetGlobalDateTime(dt, "yyyyMMdd");
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// グローバルDateTime(西暦固定)
        /// </summary>
        public static string GetGlobalDateTime(DateTime dt, string formatter)
        {
            // Gregorian is forced on ja-JP, so yyyy gives the Gregorian year whatever calendar the
            // thread culture uses.
            System.Globalization.CultureInfo ci2 = new System.Globalization.CultureInfo("ja-JP", true);

            System.Globalization.GregorianCalendar gc = new System.Globalization.GregorianCalendar();

            gc.CalendarType = System.Globalization.GregorianCalendarTypes.Localized;

            ci2.DateTimeFormat.Calendar = gc;

            return dt.ToString(formatter, ci2);
        }
        #endregion

        #region XML読込
        /// <summary>
        /// XPathで指定したノードの値を返す
        /// </summary>
        private static string GetNodeValue(XmlNode node, string xpath)
        {
            string ret = string.Empty;
            try
            {
                // A missing node makes nn null, and the exception is caught, so absent and empty
                // elements both give an empty string.
                XmlNode nn = node.SelectSingleNode(xpath);

                if (nn.ChildNodes.Count > 0)
                {
                    ret = node.SelectSingleNode(xpath).InnerText;
                }
            }
            catch
            {
            }
            return ret;
        }
        #endregion

        #region その他ユーティリティ
        /// <summary>
        /// MD5のハッシュ値を返す
        /// </summary>
        public static string CompHashValue(string str)
        {
            string src = str;

            // ASCII encoding replaces each non-ASCII character with '?' before hashing, so strings
            // that differ only in such characters give the same hash.
            System.Byte[] srcBytes = System.Text.Encoding.ASCII.GetBytes(src);

            System.Security.Cryptography.MD5CryptoServiceProvider md5CSP
                = new System.Security.Cryptography.MD5CryptoServiceProvider();

            System.Byte[] dstBytes1 = md5CSP.ComputeHash(srcBytes);

            System.Text.StringBuilder sb = new StringBuilder();

            foreach (byte by in dstBytes1)
            {
                // The 16 MD5 bytes become 32 lowercase hex characters.
                sb.Append(by.ToString("x2"));
            }

            return sb.ToString();
        }

        /// <summary>
        /// 外字を無視して文字列が一致しているかチェック
        /// </summary>
        public static bool IsCompareStrInGaiji(string strCompare1, string strCompare2)
        {
            try
            {
                // A null argument throws here and the catch returns false.
                string strComp1 = strCompare1.Trim();
                string strComp2 = strCompare2.Trim();

                // Two values that are empty after trimming count as equal; exactly one empty
                // counts as different.
                if (string.IsNullOrEmpty(strComp1) || string.IsNullOrEmpty(strComp2))
                {
                    if (strComp1 == strComp2) return true;
                    else return false;
                }

                //文字数が違っていたら
                if (strComp1.Length != strComp2.Length) return false;

                bool flg = true;
                int firstPos = 0;
                int firstPos2 = 0;

                int maxLength = strComp1.Length;

                if (strComp2.Length < maxLength)
                {
                    maxLength = strComp2.Length;
                }

                for (firstPos = 0; firstPos < maxLength; firstPos++)
                {
                    //外字は無視
                    string st1 = string.Empty;
                    string st2 = string.Empty;

                    st1 = strComp1.Substring(firstPos, 1);
                    st2 = strComp2.Substring(firstPos2, 1);

                    //文字が違っていたら
                    if (!st1.Equals("■", StringComparison.OrdinalIgnoreCase) && !st2.Equals("■", StringComparison.OrdinalIgnoreCase) && string.Compare(st1, st2) != 0)
                    {
                        flg = false;
                        break;
                    }

                    firstPos2++;
                }

                return flg;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// 登記情報同士の比較内容を返す
        /// </summary>
        public static bool IsCompareSikibetu(ISikibetuTeikyou sikibetu1, ISikibetuTeikyou sikibetu2)
        {
            // Two offers match only if debtor names, property and receipt data all pass, checked
            // in that order.
            if (sikibetu1 == null || sikibetu2 == null)
            {
                return false;
            }

            #region 義務者が一致しているかチェック
            // Debtor names are compared with ■ as a wildcard.
            if (!IsCompareStrInGaiji(sikibetu1.GimusyaSimei, sikibetu2.GimusyaSimei))
            {
                return false;
            }
            #endregion

            #region 不動産情報の比較
            if (sikibetu1.BukkenSyubetu == sikibetu2.BukkenSyubetu)
            {
                bool flg = false;
                // With the same property type, sikibetu1's BukkenKind decides: 所在 compares
                // location and lot with wildcards, anything else compares real-estate numbers
                // exactly.
                if (sikibetu1.BukkenKind == "所在")
                {
                    if (IsCompareStrInGaiji(sikibetu1.Syozai, sikibetu2.Syozai) && IsCompareStrInGaiji(sikibetu1.Tiban, sikibetu2.Tiban))
                    {
                        flg = true;
                    }
                }
                else
                {
                    if (sikibetu1.HdoBangou == sikibetu2.HdoBangou)
                    {
                        flg = true;
                    }
                }

                if (!flg)
                {
                    return false;
                }
            }
            else
            {
                // With different types, location is compared if both have one, otherwise
                // real-estate numbers if both have one; if neither pair is present the offers do
                // not match.
                bool flg = false;
                if (!string.IsNullOrEmpty(sikibetu1.Syozai) && !string.IsNullOrEmpty(sikibetu2.Syozai))
                {
                    if (IsCompareStrInGaiji(sikibetu1.Syozai, sikibetu2.Syozai) && IsCompareStrInGaiji(sikibetu1.Tiban, sikibetu2.Tiban))
                    {
                        flg = true;
                    }
                }
                else if (!string.IsNullOrEmpty(sikibetu1.HdoBangou) && !string.IsNullOrEmpty(sikibetu2.HdoBangou))
                {
                    if (sikibetu1.HdoBangou == sikibetu2.HdoBangou)
                    {
                        flg = true;
                    }
                }
                if (!flg)
                {
                    return false;
                }
            }
            #endregion

            #region 受付情報の整合性
            // If sikibetu1 has no receipt data at all, the receipt check is skipped and the offers
            // match.
            if (string.IsNullOrEmpty(sikibetu1.UketukeDate) && string.IsNullOrEmpty(sikibetu1.UketukeDoujuniHugou) && string.IsNullOrEmpty(sikibetu1.UketukeEdaban) && string.IsNullOrEmpty(sikibetu1.UketukeHonban) && string.IsNullOrEmpty(sikibetu1.UketukeJuniBangou))
            {
                return true;
            }

            if (sikibetu1.UketukeSyubetu == sikibetu2.UketukeSyubetu)
            {
                if (sikibetu1.UketukeSyubetu == "受付番号")
                {
                    // The receipt date is not compared, only main number, branch number and
                    // same-rank code.
                    if (sikibetu1.UketukeHonban == sikibetu2.UketukeHonban && sikibetu1.UketukeEdaban == sikibetu2.UketukeEdaban && sikibetu1.UketukeDoujuniHugou == sikibetu2.UketukeDoujuniHugou)
                    {
                        return true;
                    }
                }
                else
                {
                    if (sikibetu1.UketukeJuniBangou == sikibetu2.UketukeJuniBangou)
                    {
                        return true;
                    }
                }

                return false;
            }
            else
            {
                return false;
            }
            #endregion
        }
        #endregion

        #region ヘルパーメソッド
        /// <summary>
        /// 文字列のチェックを行う
        /// </summary>
        public static bool CheckStringValue(string val, CheckHanZenType hanzen, CheckStringType type)
        {
            // Null or empty input fails every check.
            if (string.IsNullOrEmpty(val))
            {
                return false;
            }

            try
            {
                string strTemp = string.Empty;
                switch (hanzen)
                {
                    case CheckHanZenType.Hankaku:
                        // Fails if any character would change on conversion, meaning the value is
                        // not purely half-width (or purely full-width in the next case).
                        strTemp = StringUtility.ZenkakuToHankaku(val);
                        if (strTemp != val)
                            return false;
                        break;
                    case CheckHanZenType.Zenkaku:
                        strTemp = StringUtility.HankakuToZenkaku(val);
                        if (strTemp != val)
                            return false;
                        break;
                }

                bool ret = true;
                switch (type)
                {
                    case CheckStringType.NumberEiji:
                        foreach (char jC in val)
                        {
                            if (!Char.IsLetterOrDigit(jC))
                            {
                                ret = false;
                                break;
                            }
                        }
                        break;
                    case CheckStringType.Eiji:
                        foreach (char jC in val)
                        {
                            if (!Char.IsLetter(jC))
                            {
                                ret = false;
                                break;
                            }
                        }
                        break;
                    case CheckStringType.Number:
                        foreach (char jC in val)
                        {
                            // Char.IsNumber also accepts full-width and other non-ASCII numerals.
                            if (!Char.IsNumber(jC))
                            {
                                ret = false;
                                break;
                            }
                        }
                        break;
                    // All applies only the width rule above.
                    case CheckStringType.All:
                        break;
                }
                return ret;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
