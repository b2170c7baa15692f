/*
 * Text helpers for blank tests, null-tolerant comparison, quoting, and conversion between
 * half-width and full-width forms and between katakana and hiragana. The width converters share
 * two parallel tables in which the character at each index of HANKAKU_KANA matches the one at the
 * same index of ZENKAKU_KANA. They rely on the Unicode katakana block placing each voiced kana
 * directly after its plain form and each semi-voiced one two after it. The converters return null
 * and empty input unchanged.
 */
using System.Text;

namespace JalsaLia.Util
{
    /// <summary>
    /// 文字列の判定・引用符・全角半角・ひらがなカタカナの変換
    /// </summary>
    public static class StringUtility
    {
        /// <summary>
        /// null、空、空白だけの文字列なら true
        /// </summary>
        public static bool IsBlank(this string s)
        {
            return string.IsNullOrEmpty(s) || s.Trim().Length == 0;
        }

        /// <summary>
        /// 同じ文字列なら true（null と空文字は同じとみなす）
        /// </summary>
        public static bool IsEqual(this string a, string b)
        {
            // Null and "" count as equal, but " " equals neither of them.
            if (string.IsNullOrEmpty(a)) return string.IsNullOrEmpty(b);
            // Otherwise the comparison is ordinal and case-sensitive, so "a" and "A" differ.
            return string.Equals(a, b);
        }

        /// <summary>
        /// 比較・キー用の正規形（前後の空白を除き小文字にする）。null は空文字
        /// </summary>
        public static string Cannonicate(this string s)
        {
            return (s == null) ? string.Empty : s.Trim().ToLowerInvariant();
        }

        /// <summary>
        /// 最初の区切り文字列より前の部分。区切りが無ければ元の文字列
        /// </summary>
        public static string LeftBefore(this string s, string delimiter)
        {
            int pos = s.IndexOf(delimiter, System.StringComparison.Ordinal);
            // Cuts at the first match: "a=b=c" with "=" gives "a"; an empty delimiter matches at
            // position 0 and gives an empty string.
            return (pos < 0) ? s : s.Substring(0, pos);
        }

        /// <summary>
        /// 単引用符で囲む
        /// </summary>
        public static string EnQuote(string s)
        {
            return EnQuote(s, "'");
        }

        public static string EnQuote(string s, string quote)
        {
            return EnQuote(s, quote, quote);
        }

        public static string EnQuote(string s, string left, string right)
        {
            return left + s + right;
        }

        /// <summary>
        /// 両端が quote なら外す
        /// </summary>
        public static string DeQuote(this string s, string quote)
        {
            if (s == null || string.IsNullOrEmpty(quote)) return s;
            // The length check stops a lone quote from counting as both ends: "'" stays as it is,
            // while "''" becomes empty.
            if (s.Length >= quote.Length * 2 && s.StartsWith(quote) && s.EndsWith(quote))
            {
                return s.Substring(quote.Length, s.Length - quote.Length * 2);
            }
            return s;
        }

        #region 全角・半角

        // 半角カタカナ（U+FF61-U+FF9F）と対応する全角文字
        private const string HANKAKU_KANA = "｡｢｣､･ｦｧｨｩｪｫｬｭｮｯｰｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜﾝﾞﾟ";
        private const string ZENKAKU_KANA = "。「」、・ヲァィゥェォャュョッーアイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワン゛゜";
        private const char DAKUTEN = 'ﾞ';
        private const char HANDAKUTEN = 'ﾟ';

        /// <summary>
        /// 半角の英数記号・空白・カタカナを全角にする（濁点・半濁点は前の文字と合わせる）
        /// </summary>
        public static string HankakuToZenkaku(this string s)
        {
            if (string.IsNullOrEmpty(s)) return s;
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == ' ')
                {
                    sb.Append('\u3000');
                }
                else if (c >= '!' && c <= '~')
                {
                    // '!'..'~' are contiguous both in ASCII and in the full-width block starting
                    // at U+FF01, so 'A' (0x41) shifts to U+FF21.
                    sb.Append((char)(c - '!' + '\uFF01'));
                }
                else if (HANKAKU_KANA.IndexOf(c) >= 0)
                {
                    char z = ZENKAKU_KANA[HANKAKU_KANA.IndexOf(c)];
                    // '\0' marks the end of the string, so the mark checks below fail on the last
                    // character.
                    char next = (i + 1 < s.Length) ? s[i + 1] : '\0';
                    // ウ is handled apart because its voiced form ヴ does not sit next to it in code
                    // order.
                    if (next == DAKUTEN && z == 'ウ')
                    {
                        z = 'ヴ';
                        i++;
                    }
                    else if (next == DAKUTEN && ((z >= 'カ' && z <= 'ト') || (z >= 'ハ' && z <= 'ホ')) && IsVoiceable(z))
                    {
                        // In the katakana block the voiced form follows the plain one, so カ
                        // (U+30AB) becomes ガ (U+30AC); IsVoiceable excludes the small and voiced
                        // letters that also lie in the カ..ト range. i++ consumes the mark so it is
                        // not emitted again.
                        z = (char)(z + 1);
                        i++;
                    }
                    else if (next == HANDAKUTEN && z >= 'ハ' && z <= 'ホ' && IsVoiceable(z))
                    {
                        // Semi-voiced forms sit two after the plain form, so ハ becomes パ; a mark
                        // after any other letter is left to be converted on its own through the
                        // table.
                        z = (char)(z + 2);
                        i++;
                    }
                    sb.Append(z);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 全角の英数記号・空白・カタカナを半角にする（濁音・半濁音は2文字になる）
        /// </summary>
        public static string ZenkakuToHankaku(this string s)
        {
            if (string.IsNullOrEmpty(s)) return s;
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '\u3000')
                {
                    sb.Append(' ');
                }
                else if (c >= '\uFF01' && c <= '\uFF5E')
                {
                    // Reverses the ASCII shift; U+FF5E is the full-width '~', the last character
                    // of the range.
                    sb.Append((char)(c - '\uFF01' + '!'));
                }
                else if (ZENKAKU_KANA.IndexOf(c) >= 0)
                {
                    // The table is tried first, so plain kana, small kana and marks map directly
                    // before the voiced checks run.
                    sb.Append(HANKAKU_KANA[ZENKAKU_KANA.IndexOf(c)]);
                }
                else if (c == 'ヴ')
                {
                    // ヴ becomes ｳ plus the voiced mark because it does not sit one code after ウ.
                    sb.Append('ｳ').Append(DAKUTEN);
                }
                else if (ZENKAKU_KANA.IndexOf((char)(c - 1)) >= 0 && IsVoiceable((char)(c - 1)))
                {
                    // ガ、ザ、ダ、バ…（清音の次のコード）
                    sb.Append(HANKAKU_KANA[ZENKAKU_KANA.IndexOf((char)(c - 1))]).Append(DAKUTEN);
                }
                else if (c >= 'パ' && c <= 'ポ' && ZENKAKU_KANA.IndexOf((char)(c - 2)) >= 0 && IsVoiceable((char)(c - 2)) && (c - 'パ') % 3 == 0)
                {
                    // Codes from パ to ポ follow the order plain, voiced, semi-voiced, so the
                    // semi-voiced ones are those whose offset from パ is a multiple of 3: ピ (offset
                    // 3) gives ﾋﾟ, while ビ (offset 2) has already matched the voiced branch.
                    sb.Append(HANKAKU_KANA[ZENKAKU_KANA.IndexOf((char)(c - 2))]).Append(HANDAKUTEN);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 濁点が付く清音（カ行・サ行・タ行・ハ行）
        /// </summary>
        private static bool IsVoiceable(char z)
        {
            // Membership test against the twenty plain letters whose voiced form directly follows
            // them; the ハ-row letters also have a semi-voiced form two after them.
            return "カキクケコサシスセソタチツテトハヒフヘホ".IndexOf(z) >= 0;
        }

        #endregion

        #region ひらがな・カタカナ

        /// <summary>
        /// 全角カタカナをひらがなにする
        /// </summary>
        public static string ToHiragana(this string s)
        {
            if (string.IsNullOrEmpty(s)) return s;
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                // Full-width katakana from ァ (U+30A1) to ヶ (U+30F6) sit 0x60 above the matching
                // hiragana, so ア (U+30A2) becomes あ (U+3042); other characters, including
                // half-width kana and ヷ, pass through unchanged.
                sb.Append((c >= 'ァ' && c <= 'ヶ') ? (char)(c - 0x60) : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// ひらがなを全角カタカナにする
        /// </summary>
        public static string ToKatakana(this string s)
        {
            if (string.IsNullOrEmpty(s)) return s;
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                // Applies the inverse shift over ぁ (U+3041) to ゖ (U+3096).
                sb.Append((c >= 'ぁ' && c <= 'ゖ') ? (char)(c + 0x60) : c);
            }
            return sb.ToString();
        }

        #endregion
    }
}
