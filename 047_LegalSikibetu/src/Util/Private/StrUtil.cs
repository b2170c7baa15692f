/*
 * Turns a string into a spoken reading, one reading per character. The readings come from two
 * tables indexed by the character's offset from '0', 'A' or 'a'.
 */
using System.Text;

namespace Legal.Sikibetu.Util.Private {
    /// <summary>
    /// 文字列ユーティリティ
    /// </summary>
    public static class StrUtil {
        /// <summary>
        /// The index is the digit's value: '7' - '0' = 7 selects ナナ.
        /// </summary>
        private static readonly string[] _Suuji = {
            "ゼロ", "イチ", "ニ", "サン", "ヨン", "ゴ", "ロク", "ナナ", "ハチ", "キュウ"
        };

        /// <summary>
        /// The table has 26 entries in A–Z order; the same entry serves both cases, e.g. 'c' - 'a'
        /// = 2 selects シー.
        /// </summary>
        private static readonly string[] _Eiji = {
            "エー", "ビー", "シー", "ディー", "イー", "エフ", "ジー", "エイチ", "アイ", "ジェー", "ケー", "エル", "エム",
            "エヌ", "オー", "ピー", "キュー", "アール", "エス", "ティー", "ユー", "ブイ", "ダブリュー", "エックス", "ワイ", "ゼット"
        };

        /// <summary>
        /// 識別情報の文字列の読みを返す。数字はその読み、英字は読みに大文字・小文字の別を付け、
        /// 文字ごとに「、」で区切る（例: "A1b" → "エー(大)、イチ、ビー(小)"）。その他の文字はそのまま。
        /// </summary>
        public static string Yomi(string str) {
            if (string.IsNullOrEmpty(str)) {
                return string.Empty;
            }
            var sb = new StringBuilder();
            foreach (char c in str) {
                // The separator goes before every character but the first, so the result never
                // ends with 、.
                if (sb.Length > 0) {
                    sb.Append("、");
                }
                if (c >= '0' && c <= '9') {
                    sb.Append(_Suuji[c - '0']);
                } else if (c >= 'A' && c <= 'Z') {
                    sb.Append(_Eiji[c - 'A']).Append("(大)");
                } else if (c >= 'a' && c <= 'z') {
                    sb.Append(_Eiji[c - 'a']).Append("(小)");
                } else {
                    // Only ASCII digits and letters are read; a full-width character such as '１'
                    // is copied unchanged.
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
