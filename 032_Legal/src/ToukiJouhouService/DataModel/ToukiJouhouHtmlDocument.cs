/*
 * Wraps an HtmlAgilityPack document of a register-information page and reads its data from the
 * param elements of the applet that carries a p_data param. Each Get method reads one named
 * parameter through GetAppletAttributeValue. GetToukiboDataBody also cuts the body out of p_data
 * and maps a fixed set of characters. Load has to run first, or every getter sees an empty
 * document.
 */
using System;
using System.Linq;
using System.Text;
using JalsaLia.Util;
using JalsaLia.Util.Logging;

using HtmlAgilityPack;
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel
{
    public class ToukiJouhouHtmlDocument
    {
        #region メンバフィールド

        /// <summary>
        /// Replaced by Load; before that it is empty, so every lookup finds no node and returns
        /// string.Empty.
        /// </summary>
        private HtmlAgilityPack.HtmlDocument _hdoc = new HtmlAgilityPack.HtmlDocument();

        #endregion

        /// <summary>
        /// appletパラメータの名称
        /// </summary>
        public const string NM_p_seq = "p_seq";
        public const string NM_p_user = "p_user";
        public const string NM_p_kakin = "p_kakin";
        public const string NM_p_kubun = "p_kubun";
        public const string NM_p_tibancd = "p_tibancd";
        public const string NM_p_kind = "p_kind";
        public const string NM_p_ymd = "p_ymd";
        public const string NM_p_shokai = "p_shokai";
        public const string NM_p_limit = "p_limit";
        public const string NM_p_tusu = "p_tusu";
        public const string NM_p_syurui = "p_syurui";
        public const string NM_p_ymdhms = "p_ymdhms";
        public const string NM_p_jiki = "p_jiki";
        public const string NM_p_data = "p_data";
        public const string NM_p_udc = "p_udc";

        /// <summary>
        /// 登記情報Html文書データのファイルからの読み込みを行う
        /// </summary>
        /// <param name="path">HTMLファイルのパス</param>
        public void Load(string path)
        {
            // The page's own charset (meta), which this HtmlAgilityPack's DetectEncodingAndLoad no longer reads.
            Encoding enc;
            // The stream is closed again before Load reopens the file by path, and a null
            // detection result falls back to UTF-8.
            using (System.IO.Stream st = System.IO.File.OpenRead(path)) enc = _hdoc.DetectEncoding(st, true);
            _hdoc.Load(path, enc ?? Encoding.UTF8);
        }

        /// <summary>
        /// 登記情報Html文書データから指定された名前のappletパラメータの値を返す
        /// </summary>
        /// <param name="attrName">appletパラメータの名前</param>
        /// <returns>appletパラメータの値</returns>
        public string GetAppletAttributeValue(string attrName)
        {
            // Matches only a param that is a direct child of an applet directly under /html/body,
            // where that applet also has a p_data param, and the first match wins. The value is
            // HTML-decoded, so entity text such as &lt;DATA&gt; becomes the <DATA> marker searched
            // for later.
            string selectPath = string.Format(
              "/html/body/applet[param[@name='p_data']]/param[@name='{0}']", attrName);
            HtmlAgilityPack.HtmlNode appletNode = _hdoc.DocumentNode.SelectSingleNode(selectPath);
            if (appletNode == null)
            {
                return string.Empty;
            }
            string retHtml = appletNode.GetAttributeValue("value", "");
            return System.Web.HttpUtility.HtmlDecode( retHtml );
        }

        /// <summary>
        /// p_seq
        /// </summary>
        public string GetSeq()
        {
            // This getter and the ones after it return string.Empty for a missing parameter, never
            // null.
            return GetAppletAttributeValue(NM_p_seq);
        }

        /// <summary>
        /// p_kubun
        /// </summary>
        public string GetKubun()
        {
            return GetAppletAttributeValue(NM_p_kubun);
        }
        /// <summary>
        /// p_tibancd
        /// </summary>
        public string GetTibancd()
        {
            return GetAppletAttributeValue(NM_p_tibancd);
        }
        /// <summary>
        /// p_kind
        /// </summary>
        public string GetKind()
        {
            return GetAppletAttributeValue(NM_p_kind);
        }
        /// <summary>
        /// p_ymd
        /// </summary>
        public string GetYmd()
        {
            return GetAppletAttributeValue(NM_p_ymd);
        }
        /// <summary>
        /// p_shokai
        /// </summary>
        public string GetShokai()
        {
            return GetAppletAttributeValue(NM_p_shokai);
        }
        /// <summary>
        /// p_limit
        /// </summary>
        public string GetLimit()
        {
            return GetAppletAttributeValue(NM_p_limit);
        }
        /// <summary>
        /// p_ymdhms
        /// </summary>
        public string GetYmdhms()
        {
            return GetAppletAttributeValue(NM_p_ymdhms);
        }
        /// <summary>
        /// p_jiki
        /// </summary>
        public string GetJiki()
        {
            return GetAppletAttributeValue(NM_p_jiki);
        }
        /// <summary>
        /// p_data
        /// </summary>
        public string GetData()
        {
            return GetAppletAttributeValue(NM_p_data);
        }

        /// <summary>
        /// p_udc
        /// </summary>
        public string GetUdc()
        {
            return GetAppletAttributeValue(NM_p_udc);
        }

        public string GetToukiboDataBody()
        {
            // Turns the literal backslash-r-backslash-n text into CR LF, requires "<DATA>"
            // followed directly by CR LF, and returns everything up to the next "</DATA>" after
            // character mapping. Example: <DATA>\r\nA\r\nB\r\n</DATA> written with literal escapes
            // gives A, CR LF, B, CR LF. A missing p_data gives string.Empty and fails with the
            // start-marker exception.
            string data = GetData();
            string unescaped = data.Replace("\\r\\n", "\r\n");  // 記載と違い実際は<DATA>\r\n～\r\n</DATA>となるようです
            int index = unescaped.IndexOf("<DATA>\r\n");
            if (index < 0)
            {
                throw new Exception("データの先頭である<DATA>\\r\\nが見つかりません。");
            }
            index += "<DATA>\r\n".Length;
            int end = unescaped.IndexOf("</DATA>", index);
            // IndexOf returns -1 when the end marker is absent, which is below index.
            if (end < index)
            {
                throw new Exception("データの最後である</DATA>が見つかりません。");
            }
            string temp = unescaped.Substring(index, end - index);
            string toukiboData = ToCP932(temp);
            return toukiboData;
        }

        /// <summary>
        /// データ本体に含まれるエラーメッセージを取り出す
        /// </summary>
        public static string ExtractToukiboDataBodyErrorMessage( string p_data )
        {
            try
            {
                // Singleline lets the message span lines, and the greedy .* runs from the first
                // <ERROR> to the last </ERROR>, so "<ERROR>x</ERROR>" gives "x". No match, an
                // empty capture, or any exception, such as one from a null input, gives
                // string.Empty.
                Match m = Regex.Match( p_data, "<ERROR>(?<err>.*)<\\/ERROR>", RegexOptions.Singleline );
                if (m.Success)
                {
                    Group g = m.Groups["err"];
                    if (g != null && g.Length > 0)
                    {
                        string errmsg = g.Value;
                        return errmsg;
                    }
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Replaces each of seven listed code points with the fixed value beside it, for example
        /// 0x005C with 0xFF3C, and copies every other character, so the length is unchanged.
        /// </summary>
        private static string ToCP932(string s)
        {
            //.NETのBMPマッピングファイルではこれらの文字へ正しく変換できないため手動で行う
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                int c = s[i];
                switch (c)
                {
                    case 0x005c:
                        c = 0xff3c;
                        break;
                    case 0x00a2:
                        c = 0xffe0;
                        break;
                    case 0x00a3:
                        c = 0xffe1;
                        break;
                    case 0x00ac:
                        c = 0xffe2;
                        break;
                    case 0x301c:
                        c = 0xff5e;
                        break;
                    case 0x2016:
                        c = 0x2225;
                        break;
                    case 0x2212:
                        c = 0xff0d;
                        break;
                    default:
                        break;
                }
                char ch = (char)c;
                sb.Append(ch);
            }
            return sb.ToString();
        }
    }
}
