/*
 * Holds the fields cut from one barcode and derives display text from them. The eight raw string
 * properties are filled by DiscriminfoAnalyzer.Analyze or by callers. Every derived property is
 * computed again on each read from those raw values and three static lookup tables, so nothing is
 * cached and changing a raw field changes its derived values at once. UketsukeJohoPattern sorts
 * the 17-digit UketsukeJoho into a pattern from 0 to 3. The date, reception-number and rank-number
 * properties each return an empty string unless their own pattern matches. ToXElement writes the
 * raw and derived values side by side into one XML element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using JalsaLia.Util;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    /// <summary>
    /// 解析済み登記識別情報
    /// </summary>
    public class AnalyzedDiscriminfo
    {
        /// <summary>
        /// 不動産番号
        /// </summary>
        public string FudosanBango
        { get; set; }
        /// <summary>
        /// 甲乙区分
        /// </summary>
        public string YoshiKubun
        { get; set; }
        /// <summary>
        /// 受付情報
        /// </summary>
        public string UketsukeJoho
        { get; set; }
        /// <summary>
        /// 同順位符号
        /// </summary>
        public string DojuniFugo
        { get; set; }
        /// <summary>
        /// 名義人項目
        /// </summary>
        public string MeigininKomoku
        { get; set; }
        /// <summary>
        /// 出現順シーケンス
        /// </summary>
        public string ShutsugenJun
        { get; set; }
        /// <summary>
        /// 登記識別情報
        /// </summary>
        public string TokiShikibetsuJoho
        { get; set; }
        /// <summary>
        /// 登記事項番号
        /// </summary>
        public string TokiJikoBango
        { get; set; }

        /// <summary>
        /// 解析済み登記識別情報（日本語訳）
        /// </summary>
        public string YoshiKubunJP
        {
            // Only the codes "1" and "2" map to a label; any other value, including null, gives an
            // empty string.
            get
            {
                if (YoshiKubun == "1")
                {
                    return "甲区";
                }
                else if (YoshiKubun == "2")
                {
                    return "乙区";
                }
                return "";
            }
        }

        /// <summary>
        /// 解析済み登記識別情報（日本語訳）
        /// </summary>
        public string MeigininKomokuJP
        {
            get
            {
                // Dictionary.ContainsKey throws ArgumentNullException for a null key, so
                // MeigininKomoku must be set before this getter or ToXElement runs. A code missing
                // from the table, such as "28", gives an empty string.
                if (dicMeiginin.ContainsKey(MeigininKomoku))
                {
                    return dicMeiginin[MeigininKomoku];
                }
                return "";
            }
        }

        /// <summary>
        /// 解析済み登記識別情報（日本語訳）
        /// </summary>
        public string DojuniFugoJP
        {
            get
            {
                // Follows the same lookup rule as MeigininKomokuJP, against dicDojuniFugo:
                // DojuniFugo must not be null, and codes not in the table, such as "000" or "218",
                // give an empty string.
                if (dicDojuniFugo.ContainsKey(DojuniFugo))
                {
                    return dicDojuniFugo[DojuniFugo];
                }
                return "";
            }
        }

        /// <summary>
        /// 受付情報のパターン
        /// </summary>
        public int UketsukeJohoPattern
        {
            // Returns 0 unless UketsukeJoho is exactly 17 digits; otherwise the first digit
            // decides: '8' gives 3, '9' gives 2 and any other digit gives 1. The setter is public,
            // so length and digits are checked again here even though Analyze already did.
            get
            {
                // Null and empty are handled first, so the Length check and the regex below never
                // see null.
                if (string.IsNullOrEmpty(UketsukeJoho))
                {
                    return 0;
                }
                else if ((UketsukeJoho.Length != 17) || (!DiscriminfoAnalyzer.IsHankakuNumberChars(UketsukeJoho)))
                {
                    return 0;
                }
                // Example: "43001020001234005" starts with '4', so it is pattern 1; a value
                // starting with '9' is pattern 2.
                if (UketsukeJoho[0] == '8')
                {
                    return 3;
                }
                else if (UketsukeJoho[0] == '9')
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// 解析済み登記識別情報（日本語訳）
        /// </summary>
        public string UketsukeNengappiJP
        {
            // Builds the date from the first seven digits of a pattern-1 value: digit 0 picks the
            // era, digits 1-2 give the year, 3-4 the month and 5-6 the day. Any part that fails
            // its check returns an empty string rather than a partial date. Traced with
            // "43001020001234005": "4" gives 平成, "30" gives year 30, "01" gives month 1 and "02"
            // gives day 2. Each number goes through HankakuToZenkaku before its 年, 月 or 日 suffix
            // is added.
            get
            {
                if (UketsukeJohoPattern != 1)
                {
                    return "";
                }
                var sb = new System.Text.StringBuilder();
                string nengo = UketsukeJoho.Substring(0, 1);
                // Only era digits 1 to 5 are known; any other leading digit gives an empty string
                // even though the pattern is 1.
                if (!dicNengo.ContainsKey(nengo))
                {
                    return "";
                }
                sb.Append(dicNengo[nengo]);
                int year;
                if (!int.TryParse(UketsukeJoho.Substring(1, 2), out year))
                {
                    return "";
                }
                // Year "00" is rejected; "01" to "99" pass.
                if (year < 1)
                {
                    return "";
                }
                // The parsed int is formatted again, so leading zeros drop: year "05" is written
                // from "5".
                sb.Append(year.ToString().HankakuToZenkaku()).Append("年");
                int month;
                if (!int.TryParse(UketsukeJoho.Substring(3, 2), out month))
                {
                    return "";
                }
                // Month is held to 1 to 12, and the day below to 1 to 31.
                if ((month < 1) || (month > 12))
                {
                    return "";
                }
                sb.Append(month.ToString().HankakuToZenkaku()).Append("月");
                int day;
                if (!int.TryParse(UketsukeJoho.Substring(5, 2), out day))
                {
                    return "";
                }
                if ((day < 1) || (day > 31))
                {
                    return "";
                }
                sb.Append(day.ToString().HankakuToZenkaku()).Append("日");
                return sb.ToString();
            }
        }

        /// <summary>
        /// 受付番号（本番）
        /// </summary>
        public string UketsukeHonban
        {
            // For pattern 1 this is digits 7 to 13 with leading zeros trimmed: "0001234" gives
            // "1234", and "0000000" gives an empty string, which UketsukeBangoJP treats as no
            // number.
            get
            {
                if (UketsukeJohoPattern != 1)
                {
                    return "";
                }
                return UketsukeJoho.Substring(7, 7).TrimStart('0');
            }
        }

        /// <summary>
        /// 受付番号（枝番）
        /// </summary>
        public string UketsukeEdaban
        {
            // Digits 14 to 16 with leading zeros trimmed: "005" gives "5" and "000" gives an empty
            // string.
            get
            {
                if (UketsukeJohoPattern != 1)
                {
                    return "";
                }
                return UketsukeJoho.Substring(14, 3).TrimStart('0');
            }
        }

        /// <summary>
        /// 解析済み登記識別情報（日本語訳）
        /// </summary>
        public string UketsukeBangoJP
        {
            // Joins the trimmed main and branch numbers as 第…号, adding "－" and the branch only
            // when the branch is not empty. With "43001020001234005" the parts are "1234" and "5",
            // each passed through HankakuToZenkaku. An all-zero main number returns an empty
            // string.
            get
            {
                if (UketsukeJohoPattern != 1)
                {
                    return "";
                }
                string h = UketsukeHonban;
                if (string.IsNullOrEmpty(h))
                {
                    return "";
                }
                var sb = new System.Text.StringBuilder("第");
                sb.Append(h.HankakuToZenkaku());
                string e = UketsukeEdaban;
                if (!string.IsNullOrEmpty(e))
                {
                    sb.Append("－").Append(e.HankakuToZenkaku());
                }
                sb.Append("号");
                return sb.ToString();
            }
        }

        /// <summary>
        /// 順位番号（主番）
        /// </summary>
        public string JuniBangoShuban
        {
            // Pattern 2 splits the 16 digits after the leading '9' into a main number (digits 1 to
            // 8) and two suffix numbers (digits 9 to 12 and 13 to 16), each with its leading zeros
            // trimmed.
            get
            {
                if (UketsukeJohoPattern != 2)
                {
                    return "";
                }
                return UketsukeJoho.Substring(1, 8).TrimStart('0');
            }
        }

        /// <summary>
        /// 順位番号（付記番号１）
        /// </summary>
        public string JuniBangoFukiban1
        {
            get
            {
                if (UketsukeJohoPattern != 2)
                {
                    return "";
                }
                return UketsukeJoho.Substring(9, 4).TrimStart('0');
            }
        }

        /// <summary>
        /// 順位番号（付記番号２）
        /// </summary>
        public string JuniBangoFukiban2
        {
            get
            {
                if (UketsukeJohoPattern != 2)
                {
                    return "";
                }
                return UketsukeJoho.Substring(13, 4).TrimStart('0');
            }
        }

        /// <summary>
        /// 解析済み登記識別情報（日本語訳）
        /// </summary>
        public string JuniBangoJP
        {
            // Writes the main number, then 付記N号 and の付記N号 for each non-empty suffix; the two
            // suffixes are tested independently of each other. Example: "90000001200030000" gives
            // main "12", first suffix "3" and an empty second suffix, so the text is 12付記3号, with
            // each number passed through HankakuToZenkaku. An all-zero main number returns an
            // empty string.
            get
            {
                if (UketsukeJohoPattern != 2)
                {
                    return "";
                }
                var sb = new System.Text.StringBuilder();
                string sh = JuniBangoShuban;
                if (string.IsNullOrEmpty(sh))
                {
                    return "";
                }
                sb.Append(sh.HankakuToZenkaku());
                string fb1 = JuniBangoFukiban1;
                if (!string.IsNullOrEmpty(fb1))
                {
                    sb.Append("付記").Append(fb1.HankakuToZenkaku()).Append("号");
                }
                string fb2 = JuniBangoFukiban2;
                if (!string.IsNullOrEmpty(fb2))
                {
                    sb.Append("の付記").Append(fb2.HankakuToZenkaku()).Append("号");
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Maps the two-digit MeigininKomoku codes "01" to "27" to labels; it is read only through
        /// MeigininKomokuJP.
        /// </summary>
        private static Dictionary<string, string> dicMeiginin = new Dictionary<string, string> {
            {"01","所有者"},{"02","登記名義人"},{"03","権利者"},{"04","受託者"},{"05","受益者"},{"06","買戻権者"},
            {"07","共有者"},{"08","前所有者"},{"09","取得者"},{"10","地上権者"},{"11","永小作権者"},{"12","先取特権者"},
            {"13","質権者"},{"14","根質権者"},{"15","転質権者"},{"16","抵当権者"},{"17","転抵当権者"},{"18","根抵当権者"},
            {"19","指定根抵当権者"},{"20","賃借権者"},{"21","転借権者"},{"22","管理人"},{"23","地役権者"},{"24","採石権者"},
            {"25","転根抵当権者"},{"26","転根質権者"},{"27","申請人"}
        };

        /// <summary>
        /// Maps the three-digit DojuniFugo codes "001" to "217" to bracketed symbols. Keys keep
        /// their leading zeros, so "1" does not match "001".
        /// </summary>
        private static Dictionary<string, string> dicDojuniFugo = new Dictionary<string, string> {
            {"001","（あ）"},{"002","（い）"},{"003","（う）"},{"004","（え）"},{"005","（お）"},{"006","（か）"},
            {"007","（き）"},{"008","（く）"},{"009","（け）"},{"010","（こ）"},{"011","（さ）"},{"012","（し）"},
            {"013","（す）"},{"014","（せ）"},{"015","（そ）"},{"016","（た）"},{"017","（ち）"},{"018","（つ）"},
            {"019","（て）"},{"020","（と）"},{"021","（な）"},{"022","（に）"},{"023","（ぬ）"},{"024","（ね）"},
            {"025","（の）"},{"026","（は）"},{"027","（ひ）"},{"028","（ふ）"},{"029","（へ）"},{"030","（ほ）"},
            {"031","（ま）"},{"032","（み）"},{"033","（む）"},{"034","（め）"},{"035","（も）"},{"036","（や）"},
            {"037","（ゆ）"},{"038","（よ）"},{"039","（ら）"},{"040","（り）"},{"041","（る）"},{"042","（れ）"},
            {"043","（ろ）"},{"044","（わ）"},{"045","（を）"},{"046","（ん）"},{"047","（ア）"},{"048","（イ）"},
            {"049","（ウ）"},{"050","（エ）"},{"051","（オ）"},{"052","（カ）"},{"053","（キ）"},{"054","（ク）"},
            {"055","（ケ）"},{"056","（コ）"},{"057","（サ）"},{"058","（シ）"},{"059","（ス）"},{"060","（セ）"},
            {"061","（ソ）"},{"062","（タ）"},{"063","（チ）"},{"064","（ツ）"},{"065","（テ）"},{"066","（ト）"},
            {"067","（ナ）"},{"068","（ニ）"},{"069","（ヌ）"},{"070","（ネ）"},{"071","（ノ）"},{"072","（ハ）"},
            {"073","（ヒ）"},{"074","（フ）"},{"075","（ヘ）"},{"076","（ホ）"},{"077","（マ）"},{"078","（ミ）"},
            {"079","（ム）"},{"080","（メ）"},{"081","（モ）"},{"082","（ヤ）"},{"083","（ユ）"},{"084","（ヨ）"},
            {"085","（ラ）"},{"086","（リ）"},{"087","（ル）"},{"088","（レ）"},{"089","（ロ）"},{"090","（ワ）"},
            {"091","（ヲ）"},{"092","（ン）"},{"093","［Ａ］"},{"094","［Ｂ］"},{"095","［Ｃ］"},{"096","［Ｄ］"},
            {"097","［Ｅ］"},{"098","［Ｆ］"},{"099","［Ｇ］"},{"100","［Ｈ］"},{"101","［Ｉ］"},{"102","［Ｊ］"},
            {"103","［Ｋ］"},{"104","［Ｌ］"},{"105","［Ｍ］"},{"106","［Ｎ］"},{"107","［Ｏ］"},{"108","［Ｐ］"},
            {"109","［Ｑ］"},{"110","［Ｒ］"},{"111","［Ｓ］"},{"112","［Ｔ］"},{"113","［Ｕ］"},{"114","［Ｖ］"},
            {"115","［Ｗ］"},{"116","［Ｘ］"},{"117","［Ｙ］"},{"118","［Ｚ］"},{"119","［１］"},{"120","［２］"},
            {"121","［３］"},{"122","［４］"},{"123","［５］"},{"124","［６］"},{"125","［７］"},{"126","［８］"},
            {"127","［９］"},{"128","［１０］"},{"129","［１１］"},{"130","［１２］"},{"131","［１３］"},{"132","［１４］"},
            {"133","［１５］"},{"134","［１６］"},{"135","［１７］"},{"136","［１８］"},{"137","［１９］"},{"138","［２０］"},
            {"139","［２１］"},{"140","［２２］"},{"141","［２３］"},{"142","［２４］"},{"143","［２５］"},{"144","［２６］"},
            {"145","［２７］"},{"146","［２８］"},{"147","［２９］"},{"148","［３０］"},{"149","［３１］"},{"150","［３２］"},
            {"151","［３３］"},{"152","［３４］"},{"153","［３５］"},{"154","［３６］"},{"155","［３７］"},{"156","［３８］"},
            {"157","［３９］"},{"158","［４０］"},{"159","［４１］"},{"160","［４２］"},{"161","［４３］"},{"162","［４４］"},
            {"163","［４５］"},{"164","［４６］"},{"165","［４７］"},{"166","［４８］"},{"167","［４９］"},{"168","［５０］"},
            {"169","［５１］"},{"170","［５２］"},{"171","［５３］"},{"172","［５４］"},{"173","［５５］"},{"174","［５６］"},
            {"175","［５７］"},{"176","［５８］"},{"177","［５９］"},{"178","［６０］"},{"179","［６１］"},{"180","［６２］"},
            {"181","［６３］"},{"182","［６４］"},{"183","［６５］"},{"184","［６６］"},{"185","［６７］"},{"186","［６８］"},
            {"187","［６９］"},{"188","［７０］"},{"189","［７１］"},{"190","［７２］"},{"191","［７３］"},{"192","［７４］"},
            {"193","［７５］"},{"194","［７６］"},{"195","［７７］"},{"196","［７８］"},{"197","［７９］"},{"198","［８０］"},
            {"199","［８１］"},{"200","［８２］"},{"201","［８３］"},{"202","［８４］"},{"203","［８５］"},{"204","［８６］"},
            {"205","［８７］"},{"206","［８８］"},{"207","［８９］"},{"208","［９０］"},{"209","［９１］"},{"210","［９２］"},
            {"211","［９３］"},{"212","［９４］"},{"213","［９５］"},{"214","［９６］"},{"215","［９７］"},{"216","［９８］"},
            {"217","［９９］"}
        };

        /// <summary>
        /// Maps the first digit of a pattern-1 UketsukeJoho to an era name.
        /// </summary>
        private static Dictionary<string, string> dicNengo = new Dictionary<string, string> {
            {"1","明治"},{"2","大正"},{"3","昭和"},{"4","平成"},{"5","令和"}
        };

        /// <summary>
        /// 解析済情報をXElementとして出力
        /// </summary>
        /// <returns></returns>
        public XElement ToXElement()
        {
            // Each child holds the current value of a raw or derived property. A null raw value
            // gives an empty element, and the int pattern is written as its digits. Because
            // MeigininKomokuJP and DojuniFugoJP are read here, both of their codes must be
            // non-null.
            var elem = new XElement("Analyzed",
                new XElement("FudosanBango", FudosanBango),
                new XElement("YoshiKubun", YoshiKubun),
                new XElement("UketsukeJoho", UketsukeJoho),
                new XElement("DojuniFugo", DojuniFugo),
                new XElement("MeigininKomoku", MeigininKomoku),
                new XElement("ShutsugenJun", ShutsugenJun),
                new XElement("TokiShikibetsuJoho", TokiShikibetsuJoho),
                new XElement("TokiJikoBango", TokiJikoBango),
                new XElement("YoshiKubunJP", YoshiKubunJP),
                new XElement("MeigininKomokuJP", MeigininKomokuJP),
                new XElement("DojuniFugoJP", DojuniFugoJP),
                new XElement("UketsukeJohoPattern", UketsukeJohoPattern),
                new XElement("UketsukeNengappiJP", UketsukeNengappiJP),
                new XElement("UketsukeHonban", UketsukeHonban),
                new XElement("UketsukeEdaban", UketsukeEdaban),
                new XElement("UketsukeBangoJP", UketsukeBangoJP),
                new XElement("JuniBangoShuban", JuniBangoShuban),
                new XElement("JuniBangoFukiban1", JuniBangoFukiban1),
                new XElement("JuniBangoFukiban2", JuniBangoFukiban2),
                new XElement("JuniBangoJP", JuniBangoJP)
            );
            return elem;
        }
    }
}
