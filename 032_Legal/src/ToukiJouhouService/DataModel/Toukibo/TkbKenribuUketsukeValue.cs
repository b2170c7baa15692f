/*
 * Extracts the reception date and number from a reception cell and returns them as plain strings,
 * or as empty strings when absent.
 */
using System;
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部（甲区、乙区）にある受付日と受付番号を保持するクラスです。
    /// </summary>
    public class TkbKenribuUketsukeValue
    {
        private TJSCharString _nengappi;
        private TJSCharString _bangou;

        /// <summary>
        /// 受付年月日を文字列で返します。
        /// </summary>
        public string Nengappi
        {
            get
            {
                if (_nengappi != null)
                    return _nengappi.ToPlainVarLenString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 受付番号を文字列で返します。
        /// </summary>
        public string Bangou
        {
            get
            {
                if (_bangou != null)
                    return _bangou.ToPlainVarLenString();
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Joins the lines without trimming. The pattern takes as the date everything up to the
        /// last 日 after a 月 that precedes the number, and as the number everything from the last 第
        /// that has text after it. Both parts are trimmed. If nothing matches, both fields stay
        /// null and the properties return empty strings.
        /// </summary>
        internal TkbKenribuUketsukeValue(TJSCharText txt)
        {
            TJSCharString str = txt.ToSingleLine(TJSCharText.ConcatOptions.None);
            Match mc = str.RegexMatch("(?<ngp>.*月.*日).*(?<bangou>第.+)");
            if (mc.Success)
            {
                _nengappi = str.GetMatchGroupValue(mc.Groups["ngp"]).Trim();
                _bangou = str.GetMatchGroupValue(mc.Groups["bangou"]).Trim();
            }
        }
    }
}
