/*
 * Provides the base for register cells, which keep their raw text in a TJSCharText and judge
 * whether it holds a meaningful value. It also provides an area cell that reformats its text.
 * TkbMensekiItemCell.GetValue splits each non-余白 line into a designation, an integer part and a
 * fraction around a full-width colon. It pads the designation and integer columns with full-width
 * spaces so they line up, puts the fraction after 「・」, and joins the lines into one string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 登記簿項目の値を表現するクラス。
    /// </summary>
    public abstract class TkbToukiItemCell
    {
        /// <summary>
        /// Created with the cell and never replaced, so parsers fill it in place through RawText.
        /// </summary>
        private TJSCharText _text = new TJSCharText();

        /// <summary>
        /// テキスト。
        /// </summary>
        public TJSCharText RawText
        {
            get
            {
                return _text;
            }
        }

        /// <summary>
        /// セルの値は表す意味合いのある値であるか判断する。
        /// </summary>
        /// <returns>有効なセルの値か否か</returns>
        public virtual bool IsYuukouCell()
        {
            // Any underline character, a 余白 mark or empty content makes the cell not meaningful.
            if (RawText.HasUnderlineChar() || RawText.HasYohakuMark() || RawText.IsEmptyContent())
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 面積項目セル。
    /// </summary>
    public class TkbMensekiItemCell : TkbToukiItemCell
    {
        class MensekiLine
        {
            public TJSCharString Shitei { get; set; }
            public TJSCharString Seisuu { get; set; }
            public TJSCharString Syousuu { get; set; }
        }

        class MensekiLineFormatter : List<MensekiLine>
        {
            /// <summary>
            /// The integer part must be preceded by whitespace and followed by a full-width colon.
            /// The designation is the possibly empty non-space run before that whitespace, and the
            /// fraction is the non-space run after the colon. A line with no whitespace before its
            /// integer part does not match and is left out.
            /// </summary>
            const string MatchPttern = @"(?<shitei>[^\s]*)\s+(?<seisuu>[^\s：]+)：\s*(?<syousuu>[^\s]*)";

            public MensekiLineFormatter(TJSCharText text)
            {
                if (text == null) return;

                Match mc;
                Group grp;
                MensekiLine item;
                foreach (TJSCharString tmp in text.Lines)
                {
                    // Lines carrying a 余白 mark are dropped before matching.
                    if (!tmp.HasYohakuMark())
                    {
                        mc = tmp.RegexMatch(MatchPttern);
                        if (mc.Success)
                        {
                            grp = mc.Groups["seisuu"];
                            if (grp.Length > 0)
                            {
                                item = new MensekiLine();
                                item.Seisuu = tmp.GetMatchGroupValue(grp);

                                grp = mc.Groups["shitei"];
                                if (grp.Length > 0)
                                {
                                    item.Shitei = tmp.GetMatchGroupValue(grp);
                                }

                                grp = mc.Groups["syousuu"];
                                if (grp.Length > 0)
                                {
                                    item.Syousuu = tmp.GetMatchGroupValue(grp);
                                }

                                Add(item);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns -1 when no line has a designation, which turns off the designation column in
            /// GetTextValue.
            /// </summary>
            int GetMaxShitei()
            {
                int maxShitei = -1;
                foreach (MensekiLine item in this)
                {
                    if (item.Shitei != null)
                    {
                        maxShitei = Math.Max(maxShitei, item.Shitei.Length);
                    }
                }

                return maxShitei;
            }

            int GetMaxSeisuu()
            {
                int maxSeisuu = -1;
                foreach (MensekiLine item in this)
                {
                    if (item.Seisuu != null)
                    {
                        maxSeisuu = Math.Max(maxSeisuu, item.Seisuu.Length);
                    }
                }

                return maxSeisuu;
            }

            public TJSCharText GetTextValue()
            {
                TJSCharText ret = new TJSCharText();

                // １．位置を指定して下さいの部分を右揃へで整形する
                int maxShitei = GetMaxShitei();

                // ２．整数部を右揃へで整形する
                int maxSeisuu = GetMaxSeisuu();

                // ３．位置の記述部分と整数部分を連結する
                TJSCharString line;
                bool needGap;
                int gap;
                int idx;
                int len;
                foreach (MensekiLine item in this)
                {
                    line = new TJSCharString();
                    needGap = false;
                    // Applies only when some line has a designation; shorter or missing
                    // designations are padded on the left with full-width spaces up to the longest
                    // one.
                    if (maxShitei > 0)
                    {
                        needGap = true;

                        len = (item.Shitei == null) ? 0 : item.Shitei.Length;
                        gap = maxShitei - len;

                        for (idx = 0; idx < gap; idx++)
                        {
                            line.Append("　");
                        }

                        if (item.Shitei != null)
                        {
                            line.Append(item.Shitei);
                        }
                    }

                    len = (item.Seisuu == null) ? 0 : item.Seisuu.Length;
                    gap = maxSeisuu - len;
                    // One extra full-width space separates the designation column from the integer
                    // column.
                    if (needGap)
                    {
                        gap++;
                    }

                    for (idx = 0; idx < gap; idx++)
                    {
                        line.Append("　");
                    }

                    if (item.Seisuu != null)
                    {
                        line.Append(item.Seisuu);
                    }

                    // The fraction, if any, follows 「・」 in place of the colon and is not padded.
                    if (item.Syousuu != null && item.Syousuu.Length > 0)
                    {
                        line.Append("・");
                        line.Append(item.Syousuu);
                    }

                    ret.Lines.Add(line);
                }

                return ret;
            }

            public TJSCharString GetValue()
            {
                return GetTextValue().ToSingleLine(TJSCharText.ConcatOptions.IndentCount |
                    TJSCharText.ConcatOptions.Comma | TJSCharText.ConcatOptions.UnderLineChar);
            }
        }
        /// <summary>
        /// A 余白 mark in the text gives an empty string without any parsing.
        /// </summary>
        public virtual TJSCharString GetValue()
        {
            if (RawText.HasYohakuMark())
            {
                return new TJSCharString();
            }

            MensekiLineFormatter tmp = new MensekiLineFormatter(RawText);
            
            return tmp.GetValue();
        }

        public virtual string GetPlainVarString()
        {
            return GetValue().ToPlainVarLenString().Trim();
        }
    }
}
