/*
 * Reads the cause-and-date text of a site-right row and tells whether the right belongs to an
 * annexed building.
 */
using System.Text.RegularExpressions;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 区分建物の表題部の表題部の原因及びその日付の欄を読みこみ、
    /// 区分建物の場合、附属建物である情報を提供します。
    /// </summary>
    public class TkbShikichikenGennin
    {
        private bool _isFuzoku;
        private string _fuzokuFugou = string.Empty;

        internal TkbShikichikenGennin(TJSCharText gText)
        {
            // Whitespace is removed before matching, so spaced-out text still matches. Example:
            // 符号1の附属建物の敷地権 gives the symbol 1 and IsFuzokuTatemonoShikichiken true. Without a
            // match the symbol stays empty and the flag stays false.
            string chk = gText.ToNoWhitespaceText().ToPlainFixLenString();

            Match mc = Regex.Match(chk, "符号(?<fugou>\\d+)の附属建物.*敷地権");
            if (mc.Success)
            {
                _fuzokuFugou = mc.Groups["fugou"].Value;
                if (!string.IsNullOrEmpty(_fuzokuFugou))
                    _isFuzoku = true;
            }
        }

        /// <summary>
        /// 区分建物の場合、附属建物に所属する敷地権である情報を保持しているか調べます。
        /// </summary>
        public bool IsFuzokuTatemonoShikichiken
        {
            get
            {
                return _isFuzoku;
            }
        }

        /// <summary>
        /// 区分建物の場合、登記上で附属建物に付された符号を返します。
        /// </summary>
        public string FuzokuTatemonoFugou
        {
            get
            {
                return _fuzokuFugou;
            }
        }
    }
}
