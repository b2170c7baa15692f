/*
 * Holds a block of text as an ordered list of character-model lines and turns it into single lines
 * or plain strings in several ways. Queries such as GetMaxLineLength, HasYohakuMark and
 * IsContinuationLine inspect the lines one by one. ToSingleLine, ConcatLines and
 * GetMultiLinePlainString walk the lines in order and join them. ToSingleLine takes a bit set of
 * ConcatOptions that picks the separators placed between lines and the clean-up applied to each
 * line before it is appended. The list of lines is the only state, and Lines exposes that list
 * itself.
 */
using System;
using System.Linq;
using System.Text;

namespace Legal.ToukiJouhouService.DataModel
{
    #region TJSCharText - syozai.xml文字モデルの分機能を持つクラス
    public class TJSCharText
    {
        #region - 定数 -

        /// <summary>
        /// Flags are combined with |. Trim (3) includes the TrimEnd bit (2), so a test for TrimEnd
        /// alone would also match Trim; ToSingleLine tests for Trim first for that reason.
        /// </summary>
        public enum ConcatOptions
        {
            None = 0,

            /// <summary> 文字列を連結するとき、文字列の末尾の空白文字を取り除く。 </summary>
            TrimEnd = 2,
            /// <summary> 文字列を連結するとき、文字列の前後の空白文字を取り除く。 </summary>
            Trim = 3,
            /// <summary> 文字列を連結するとき、文字列の間で改行を挿入する。 </summary>
            NewLine = 4,
            /// <summary> 文字列を連結するとき、文字列の間に全角空白を挿入する。 </summary>
            ZenkakuSpace = 8,
            /// <summary> 全角の英数字・記号を半角にする（空白は除く）。 </summary>
            Halve = 16,
            /// <summary> 各行の行頭の字下げ（位置合わせの空白）を取り除く。 </summary>
            IndentCount = 32,
            /// <summary> 文字列を連結するとき、文字列の間に読点「、」を挿入する。 </summary>
            Comma = 64,
            /// <summary> 下線付きの文字（抹消された記録）を取り除く。 </summary>
            UnderLineChar = 128
        }

        #endregion

        #region - プライベート変数 -

        private TJSCharStringList _lines = new TJSCharStringList();
        #endregion

        #region - プロパティ -

        /// <summary>
        /// Returns the list itself, not a copy, so adding or removing lines through it changes this
        /// text for every later call.
        /// </summary>
        public TJSCharStringList Lines
        {
            get { return _lines; }
        }

        #endregion

        #region - メソッド -

        public void Clear()
        {
            _lines.Clear();
        }


        /// <summary> 行の文字数の最大値を得る </summary>
        public int GetMaxLineLength()
        {
            // The result is zero when there are no lines.
            int max = 0;
            foreach(TJSCharString line in _lines)
            {
                max = Math.Max(max, line.Length);
            }
            return max;
        }

        public bool HasYohakuMark()
        {
            foreach(TJSCharString line in _lines)
            {
                // The loop stops at the first line that reports a mark.
                if (line.HasYohakuMark()) return true;
            }
            return false;
        }

        public bool HasUnderlineChar()
        {
            foreach(TJSCharString line in _lines)
            {
                if (line.HasUnderlinChar()) return true;
            }
            return false;
        }

        /// <summary> 空白文字を除いた文字列を得る（行頭の＊印や、定型ブロックエリアは除く）</summary>
        public TJSCharString ToNoWhitespaceText()
        {
            TJSCharString s = new TJSCharString();
            TJSCharString ns;
            foreach (TJSCharString line in _lines)
            {
                ns = line.ToNoWhitespaceText();
                if (ns.Length > 0)
                    s.Append(ns);
            }
            return s;
        }

        /// <summary> 指定された行が継続行かどうか判定する。
        /// 指定された行の末尾の文字が空白文字でない場合に継続行だと判断する。
        /// </summary>
        public bool IsContinuationLine(int lineIdx)
        {
            // An index outside the list returns false instead of throwing. A line ending in a
            // non-space char returns true; a line ending in a space, or an empty line (idx = -1),
            // returns false.
            if (lineIdx >= 0 && lineIdx < _lines.Count)
            {
                TJSCharString line = _lines[lineIdx];
                int idx = line.Length - 1;
                if (idx >= 0 && !line[idx].IsWhiteSpace)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsEmptyContent()
        {
            // A text with no lines counts as empty.
            if (_lines.Count > 0)
            {
                foreach (TJSCharString line in _lines)
                {
                    if (!line.IsEmptyContent()) return false;
                }
            }
            return true;
        }

        /// <summary> 文字列に含まれる個別コードの集合を返す。
        /// 個別コードは重複して集計はしない。
        /// </summary>
        public UdcCharSet GetUdcSet()
        {
            UdcCharSet ucs = new UdcCharSet();
            SetUdcSet(ucs);
            return ucs;
        }

        public void SetUdcSet(UdcCharSet ucs)
        {
            // A null set is ignored. Each line adds its codes into the set passed in, so one set
            // can collect codes from several texts.
            if (ucs != null)
            {
                foreach (TJSCharString line in _lines)
                {
                    line.SetUdc(ucs);
                }
            }
        }

        /// <summary> すべての行を1行に結合した文字列を返す。
        /// opt に NewLine を指定すると行の間に改行文字列を挿入し、Trim または TrimEnd を指定すると各行の空白文字を取り除く。
        /// </summary>
        /// <param name="opt">連結時のオプション</param>
        public TJSCharString ToSingleLine(TJSCharText.ConcatOptions opt)
        {
            TJSCharString line = new TJSCharString();
            for (int i = 0; i < _lines.Count; i++)
            {
                // Separators go before every line but the first. If several separator flags are
                // set, all of them appear in the order newline, full-width space, comma; for
                // example, NewLine | Comma gives a line break followed by 「、」.
                if (i > 0 && ((opt & TJSCharText.ConcatOptions.NewLine) == TJSCharText.ConcatOptions.NewLine))
                    line.Append(Environment.NewLine);
                if (i > 0 && ((opt & TJSCharText.ConcatOptions.ZenkakuSpace) == TJSCharText.ConcatOptions.ZenkakuSpace))
                    line.Append("　");
                if (i > 0 && ((opt & TJSCharText.ConcatOptions.Comma) == TJSCharText.ConcatOptions.Comma))
                    line.Append("、");
                TJSCharString current = _lines[i];
                // Underlined chars are dropped first, so any indent or trailing space they leave
                // behind is still removed by the steps below.
                if ((opt & TJSCharText.ConcatOptions.UnderLineChar) == TJSCharText.ConcatOptions.UnderLineChar)
                    current = new TJSCharString(current.Where(ch => !ch.Underline).ToArray());
                if ((opt & TJSCharText.ConcatOptions.IndentCount) == TJSCharText.ConcatOptions.IndentCount)
                    current = current.TrimStart();
                if ((opt & TJSCharText.ConcatOptions.Halve) == TJSCharText.ConcatOptions.Halve)
                    current = ToHalfWidth(current);
                // opt & Trim keeps only bits 1 and 2. For example, TrimEnd | NewLine (6) gives 2,
                // so only the end of each line is trimmed; Trim | Comma (67) gives 3, so both ends
                // are trimmed.
                if ((opt & TJSCharText.ConcatOptions.Trim) != 0)
                {
                    if ((opt & TJSCharText.ConcatOptions.Trim) == ConcatOptions.Trim)
                        current = current.Trim();
                    else if ((opt & TJSCharText.ConcatOptions.TrimEnd) == ConcatOptions.TrimEnd)
                        current = current.TrimEnd();
                }
                line.Append(current);
            }
            return line;
        }

        /// <summary>
        /// Copies each char and moves full-width ASCII forms down by 0xFEE0 while keeping the
        /// underline flag. For example, 'Ａ' (U+FF21) becomes 'A' (U+0041). The full-width space
        /// U+3000 lies outside the range and stays as it is.
        /// </summary>
        private static TJSCharString ToHalfWidth(TJSCharString src)
        {
            TJSCharString dst = new TJSCharString();
            foreach (TJSChar ch in src)
            {
                // Only plain characters in the full-width ASCII block (U+FF01 to U+FF5E) change.
                char c = (ch is TJSNormalChar) ? ch.PlainChar : '\0';
                if (c >= '\uFF01' && c <= '\uFF5E')
                    dst.Append((char)(c - 0xFEE0), ch.Underline);
                else
                    dst.Append(ch);
            }
            return dst;
        }

        /// <summary> すべての行を区切り文字なしで1行に結合した文字列を返す。
        /// </summary>
        public TJSCharString ConcatToSingleLine()
        {
            return ConcatLines(string.Empty);
        }

        /// <summary> すべての行を1行に結合した文字列を返す。
        /// </summary>
        /// <param name="delimString">行の間に挿入する区切り文字列。null または空文字列の場合は挿入しない。</param>
        public TJSCharString ConcatLines(string delimString)
        {
            TJSCharString line = new TJSCharString();
            for (int i = 0; i < _lines.Count; i++)
            {
                // A null or empty delimiter joins the lines directly. The delimiter never appears
                // before the first line or after the last.
                if (i > 0 && !string.IsNullOrEmpty(delimString))
                    line.Append(delimString);
                line.Append(_lines[i]);
            }
            return line;
        }

        public string GetMultiLinePlainString()
        {
            StringBuilder sb = new StringBuilder();
            int cnt = 0;
            foreach (TJSCharString curLine in Lines)
            {
                // Line breaks go only between lines, so the result has no trailing newline. Each
                // line loses its trailing whitespace but keeps its leading indent.
                if (cnt > 0)
                    sb.AppendLine();
                cnt++;
                sb.Append(curLine.ToPlainVarLenString().TrimEnd());
            }

            return sb.ToString();
        }

        #endregion
    }
    #endregion
}
