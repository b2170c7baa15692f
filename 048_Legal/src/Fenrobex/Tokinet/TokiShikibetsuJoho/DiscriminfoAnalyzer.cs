/*
 * Splits a 62-character barcode string into the eight fields of an AnalyzedDiscriminfo, checking
 * each field's characters as it is cut. The first field that fails stops the work with an
 * exception whose message names that field. IsHankakuNumberChars is also used by
 * AnalyzedDiscriminfo to classify UketsukeJoho.
 */
using System;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    /// <summary>
    /// バーコードを解析して登記識別情報を取り出すクラスです
    /// </summary>
    public class DiscriminfoAnalyzer
    {
        /// <summary>
        /// バーコードより解析済情報を取得する
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public AnalyzedDiscriminfo Analyze(string barcode)
        {
            // A null barcode fails here with NullReferenceException; any other wrong length throws
            // before any field is cut.
            if (barcode.Length != 62)
            {
                throw CreateException("桁数");
            }

            var ai = new AnalyzedDiscriminfo();

            // The fields run back to back with lengths 13, 1, 17, 3, 2, 7, 12 and 7. These add up
            // to the 62 checked above, so each Substring stays in range.
            ai.FudosanBango = barcode.Substring(0, 13);
            if (!IsHankakuNumberChars(ai.FudosanBango))
            {
                throw CreateException("不動産番号");
            }
            ai.YoshiKubun = barcode.Substring(13, 1);
            if (!IsHankakuNumberChars(ai.YoshiKubun))
            {
                throw CreateException("用紙区分");
            }
            ai.UketsukeJoho = barcode.Substring(14, 17);
            if (!IsHankakuNumberChars(ai.UketsukeJoho))
            {
                throw CreateException("受年受番順位番号情報");
            }
            ai.DojuniFugo = barcode.Substring(31, 3);
            if (!IsHankakuNumberChars(ai.DojuniFugo))
            {
                throw CreateException("同順位符号");
            }
            ai.MeigininKomoku = barcode.Substring(34, 2);
            if (!IsHankakuNumberChars(ai.MeigininKomoku))
            {
                throw CreateException("名義人項目");
            }
            ai.ShutsugenJun = barcode.Substring(36, 7);
            if (!IsHankakuNumberChars(ai.ShutsugenJun))
            {
                throw CreateException("出現順シーケンス");
            }
            // Only the last two fields also allow ASCII letters.
            ai.TokiShikibetsuJoho = barcode.Substring(43, 12);
            if (!IsHankakualAhabetNumberChars(ai.TokiShikibetsuJoho))
            {
                throw CreateException("登記識別情報");
            }
            ai.TokiJikoBango = barcode.Substring(55, 7);
            if (!IsHankakualAhabetNumberChars(ai.TokiJikoBango))
            {
                throw CreateException("登記事項番号");
            }

            return ai;
        }

        /// <summary>
        /// 文字列に0-9以外の文字が含まれているかを判定する
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsHankakuNumberChars(string str)
        {
            // Returns true when the string matches ^[0-9]+$, so an empty string gives false and
            // full-width digits fail.
            return System.Text.RegularExpressions.Regex.IsMatch(str, @"^[0-9]+$");
        }

        /// <summary>
        /// 文字列に0-9,A-Z,a-z以外の文字が含まれているかを判定する
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsHankakualAhabetNumberChars(string str)
        {
            // Follows the same rule as IsHankakuNumberChars, with ASCII letters of either case
            // also allowed.
            return System.Text.RegularExpressions.Regex.IsMatch(str, @"^[a-zA-Z0-9]+$");
        }

        private Exception CreateException(string message)
        {
            // Wraps the field name in a fixed message; callers throw the returned exception.
            return new Exception("バーコード情報を解析できません（" + message + "）");
        }
    }
}
