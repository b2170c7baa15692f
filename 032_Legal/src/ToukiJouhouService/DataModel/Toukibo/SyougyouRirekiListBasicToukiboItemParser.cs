/*
 * Collects the rows of one named section of a commercial register history listing into
 * TkbSyougyouToukiLine records, and splits each record's trailing registration-date line. The base
 * class Parse walks the rows and stops at the first row that is neither a content row nor a
 * divider. Each content row goes to OnMatchContent, which adds to the record being built in
 * _tkLine. Each divider row goes to OnDelimTouki, which finishes that record, and OnFinish does
 * the same when the rows stop. Finishing runs EvalToukiLineGennin, which takes a final 年…月…日登記
 * line, joins the same-indented lines above it, and splits the result into cause (Gennin) and
 * registration date (ToukiHizuke).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    // 商号又は名称及び本店に関する事項
    // 役員に関する事項
    // 目的に関する事項
    // 支配人の氏名に関する事項
    // 株 式 会 社 の 発 行 す る 株 式 の 総 数 
    // 発行済株式の総数 並びに種類及び数に関する事項
    // 資 本 金 の 額
    // 支配人の選任及び解任に関する事項
    // 登記記録に関する事項
    // 株式の譲渡制限に関する規定
    // 監査役の監査の範囲を会計に関するものに限定する旨の規定
    // 株主名簿管理人に関する事項
    // 組織変更に関する事項
    // 取締役会設置会社に関する事項
    // 監査役設置会社に関する事項　
    // 会計監査人設置会社に関する事項 
    // 取締役の氏名
    // 代表取締役
    // 取締役の職務の執行に関する事項
    // 監査役の氏名
    // 監査役の職務の執行に関する事項
    internal class SyougyouRirekiListBasicToukiboItemParser : SyougyouRirekiListParserBase
    {
        /// <summary>
        /// The record being assembled from content rows; it is null between records, so the next
        /// content row starts a fresh one.
        /// </summary>
        TkbSyougyouBasicToukiboItem _targetItem;
        TkbSyougyouToukiLine _tkLine;

        /// <summary>
        /// The item is added to the register at construction, so it is present even when the
        /// section yields no rows.
        /// </summary>
        public SyougyouRirekiListBasicToukiboItemParser(AnalyzerBase analyzer, TkbSyougyouToukibo toukibo, string itemName)
            : base(analyzer,toukibo, itemName)
        {
            _targetItem = new TkbSyougyouBasicToukiboItem(itemName);
            toukibo.ToukiboItems.AddItem(_targetItem);
        }

        /// <summary>
        /// Creates the record on the first content row after a divider, or at the start, then
        /// passes that row's content capture and the record's Content text to the reader.
        /// </summary>
        protected override void OnMatchContent(Group item, Group content)
        {
            if (_tkLine == null)
            {
                _tkLine = new TkbSyougyouToukiLine();
            }

            Reader.AddCurrentLineMatchGroupValue(content, _tkLine.Content);
        }

        /// <summary>
        /// Runs for each divider row, and with null from OnFinish; with no record pending it does
        /// nothing, so consecutive dividers create no empty records.
        /// </summary>
        protected override void OnDelimTouki(Group item)
        {
            if (_tkLine != null)
            {
                EvalToukiLineGennin(_tkLine);
                _targetItem.ToukiLines.Add(_tkLine);
                _tkLine = null;
            }
        }

        /// <summary>
        /// Flushes the record still open when the rows end without a closing divider.
        /// </summary>
        protected override void OnFinish()
        {
            OnDelimTouki(null);
        }

        private void EvalToukiLineGennin(TkbSyougyouToukiLine tkLine)
        {
            if (tkLine.Content == null || tkLine.Content.Lines.Count < 1)
            {
                return;
            }

            // 原因及び年月日を分離する必要あり
            TJSCharString lastLine = tkLine.Content.Lines[tkLine.Content.Lines.Count - 1];
            // Only records whose last line looks like a registration date (…年…月…日登記) are split;
            // the others stay as read.
            if (!lastLine.IsRegexMatch("年.+月.+日登記"))
            {
                return;
            }

            tkLine.Content.Lines.Remove(lastLine);

            // leading whitespace of lastLine
            TJSCharString indent = new TJSCharString();
            int idx;
            // Collects the exact leading whitespace; the merge test below requires a preceding
            // line to start with this same prefix followed directly by a non-space character.
            for (idx = 0; idx < lastLine.Length; idx++)
            {
                if (!lastLine[idx].IsWhiteSpace)
                {
                    break;
                }

                indent.Append(lastLine[idx]);
            }

            // merging
            TJSCharString concated = null;
            TJSCharString concating;
            // Walks upward while more than one line is left, so the first content line is never
            // merged; each line with the same indent is removed from Content and prefixed to the
            // text built so far.
            while (tkLine.Content.Lines.Count > 1)
            {
                concating = tkLine.Content.Lines[tkLine.Content.Lines.Count - 1];
                if (!concating.IsRegexMatch("^" + indent.ToString() + @"[^\s]+"))
                {
                    break;
                }

                if (concated == null)
                {
                    concated = lastLine.Trim();
                }

                tkLine.Content.Lines.Remove(concating);
                concating = concating.TrimStart();
                concating.Append(concated);
                concated = concating;
            }

            if (concated != null)
            {
                lastLine = concated;
            }

            // 原因及び登記日付
            Match mc = lastLine.RegexMatch("年.+月.+日.+(?<delim>　　).+年.+月.+日登記");
            if (mc.Success)
            {
                Group delim = mc.Groups["delim"];
                if (tkLine.Gennin == null)
                {
                    tkLine.Gennin = new TJSCharText();
                }

                tkLine.Gennin.Lines.Add(lastLine.Substring(0, delim.Index));
                if (tkLine.ToukiHizuke == null)
                {
                    tkLine.ToukiHizuke = new TJSCharText();
                }

                tkLine.ToukiHizuke.Lines.Add(lastLine.Substring(delim.Index));
            }
            else
            {
                // Without the separator, the whole merged line is taken as the registration date
                // and Gennin is left as it was.
                if (tkLine.ToukiHizuke == null)
                {
                    tkLine.ToukiHizuke = new TJSCharText();
                }

                tkLine.ToukiHizuke.Lines.Add(lastLine);
            }
        }
    }
}
