/*
 * Checks a string against one of four character rule sets and hands the outcome back as a
 * CharCheckResult. Each wrapper creates a new list and passes it to FenrobexCharChecker, which
 * appends every rejected character. The wrapper then inverts the checker's "NG" flag into an OK
 * flag and stores it with the collected characters. CharCheckResult keeps both, and
 * GetErrorCharsString joins the characters with commas for display.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Legal.FENROBEX.Tokinet.DataModel.CharCheck;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 文字チェックユーティリティです。
    /// </summary>
    public static class CharCheckUtil
    {
        /// <summary>
        /// 申請書XML文字チェック
        /// </summary>
        /// <param name="value">チェック対象文字列</param>
        /// <param name="isFudosan">不動産のため丸数字を許可する場合は、true</param>
        /// <returns>チェック結果</returns>
        public static CharCheckResult CheckShinseishoXml(string value, bool isFudosan)
        {
            // Starting from an empty string means a null or empty input is checked as empty, which
            // gives an OK result with no error characters.
            string value1 = string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                // A tab is checked as if it were a space. IsBasicLatin accepts 0x20 but not 0x09,
                // so a tab would otherwise be open to rejection whenever JIS conversion fails for
                // it.
                value1 = value.Replace('\t', ' ');
            }
            List<Char> notAcceptableChar = new List<Char>();
            // Rejected characters are added in the order they occur and duplicates are kept, so
            // "〜〜" produces two entries.
            bool isNg = FenrobexCharChecker.CheckShinseisho(value1, isFudosan, notAcceptableChar);
            // The checker returns true when something was rejected, so negating it gives the value
            // stored as IsOk.
            isNg = !isNg;
            return new CharCheckResult(isNg, notAcceptableChar.ToArray());
        }

        /// <summary>
        /// 添付ファイル文字チェック
        /// </summary>
        /// <param name="value">添付ファイル名</param>
        /// <param name="isFudosan">不動産のため丸数字を許可する場合は、true</param>
        /// <returns>チェック結果</returns>
        public static CharCheckResult CheckTempuFileName(string value, bool isFudosan)
        {
            List<Char> typeECSList = new List<Char>();
            bool isNg = FenrobexCharChecker.CheckTempuFileName(value, isFudosan, typeECSList);
            isNg = !isNg;
            return new CharCheckResult(isNg, typeECSList.ToArray());
        }


        /// <summary>
        /// ワイド文字チェック
        /// </summary>
        /// <param name="value">チェック対象文字列</param>
        /// <param name="isFudosan">不動産のため丸数字を許可する場合は、true</param>
        /// <returns>チェック結果</returns>
        public static CharCheckResult CheckWide(string value, bool isFudosan)
        {
            List<Char> typeECSList = new List<Char>();
            bool isNg = FenrobexCharChecker.CheckWide(value, isFudosan, typeECSList);
            isNg = !isNg;
            return new CharCheckResult(isNg, typeECSList.ToArray());
        }

        /// <summary>
        /// 申請人・請求先のみマイナスも正常
        /// </summary>
        /// <param name="value">チェック対象文字列</param>
        /// <param name="isFudosan">不動産のため丸数字を許可する場合は、true</param>
        /// <returns>チェック結果</returns>
        public static CharCheckResult CheckShinseishaJusho(string value, bool isFudosan)
        {
            List<Char> typeECSList = new List<Char>();
            bool isNg = FenrobexCharChecker.CheckShinseishaJusho(value, isFudosan, typeECSList);
            isNg = !isNg;
            return new CharCheckResult(isNg, typeECSList.ToArray());
        }

        /// <summary>
        /// Returns true only for U+FF0D, the fullwidth hyphen-minus, which the applicant address
        /// and XML checks accept even when JIS conversion fails.
        /// </summary>
        public static bool IsMainasu(char c)
        {
            return FenrobexCharChecker.IsMainasu(c);
        }
    }

    /// <summary>
    /// 文字チェック結果を保持するクラスです。
    /// </summary>
    public class CharCheckResult
    {
        private bool _isOk;
        private char[] _errChars;

        /// <summary>
        /// A null array is replaced with an empty one, so ErrorChars and GetErrorCharsString never
        /// have to handle null.
        /// </summary>
        internal CharCheckResult(bool isOk, char[] errChars)
        {
            _isOk = isOk;
            _errChars = errChars;
            if (_errChars == null)
            {
                _errChars = new char[] { };
            }
        }

        /// <summary>
        /// OKかどうかを返します。
        /// </summary>
        public bool IsOk
        {
            get { return _isOk; }
        }

        /// <summary>
        /// エラー文字列から半角コンマにて連結した文字列を返します。
        /// </summary>
        public string GetErrorCharsString()
        {
            StringBuilder sb = new StringBuilder();
            if (_errChars != null)
            {
                // A comma goes before every character except the first, so { '〜', '−' } gives
                // "〜,−" and an empty array gives "".
                for (int j = 0; j < _errChars.Length; j++)
                {
                    if (j > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(_errChars[j]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// エラー文字配列を返します。
        /// </summary>
        public char[] ErrorChars
        {
            // The stored array itself is returned, so changes made to it by a caller are seen by
            // this result.
            get { return _errChars; }
        }
    }

}
