/*
 * Normalizes area strings line by line. ToCommonFormat strips 平方メートル, passes each line through
 * ZenkakuToHankaku, drops one trailing ㎡ and turns any remaining ㎡ into a decimal point. ToFormat
 * first applies ToCommonFormat, then adds the unit style chosen by MensekiFormat and can convert
 * the result with HankakuToZenkaku. Lines are rejoined with AppendLine, so the output uses
 * Environment.NewLine whatever separators the input had.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using JalsaLia.Util;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 面積ユーティリティクラス
    /// </summary>
    public static class MensekiUtility
    {
        /// <summary>
        /// 平方メートル 和語
        /// </summary>
        public const string SquareMeter_JP = "平方メートル";

        /// <summary>
        /// 平方メートル 記号
        /// </summary>
        public const string SquareMeter_Symbol = "㎡";

        /// <summary>
        /// 面積値を共通フォーマットへ変換
        /// </summary>
        /// <param name="menseki">面積値</param>
        /// <returns>共通フォーマット値</returns>
        public static string ToCommonFormat(string menseki)
        {
            // 面積値文字列を行単位で処理する
            var sb = new StringBuilder();
            // A null menseki makes the StringReader constructor throw ArgumentNullException. An
            // empty string reads no lines and returns "".
            using (var sread = new StringReader(menseki))
            {
                string line = null;
                while ((line = sread.ReadLine()) != null)
                {
                    // 改行
                    if (sb.Length > 0) { sb.AppendLine(); }

                    // 末尾の空白を削除
                    line = line.TrimEnd();
                    // 平方メートル(和語)の除去
                    // 漢数字変換は行わない（面積の値に漢数字が含まれることは無い想定）
                    line = line.Replace(SquareMeter_JP, "");

                    // 全角を半角に
                    line = line.ZenkakuToHankaku();

                    // 平方メートルの除去
                    if (line.Length > 0 && SquareMeter_Symbol.Equals(line.Substring(line.Length - 1)))
                    {
                        // Only one trailing symbol is removed. If the converted line is "50㎡" it
                        // becomes "50", and "123㎡45" keeps its middle ㎡ for the decimal step,
                        // giving "123.45".
                        line = line.Substring(0, line.Length - 1);
                    }

                    // 小数点に変換
                    line = line.Replace(SquareMeter_Symbol, ".");

                    sb.Append(line);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// 面積値を指定フォーマットへ変換
        /// </summary>
        /// <param name="menseki">面積値</param>
        /// <param name="format">フォーマット種別</param>
        /// <param name="zenkaku">全角に変換するか</param>
        /// <returns>指定フォーマット値</returns>
        public static string ToFormat(string menseki, MensekiFormat format, bool zenkaku)
        {
            // まず共通フォーマットへ変換しておく
            menseki = ToCommonFormat(menseki);

            // 面積値文字列を行単位で処理する
            var sb = new StringBuilder();
            using (var sread = new StringReader(menseki))
            {
                string line = null;
                while ((line = sread.ReadLine()) != null)
                {
                    // 改行
                    if (sb.Length > 0) { sb.AppendLine(); }

                    // 指定フォーマット
                    switch (format)
                    {
                        case MensekiFormat.CenterUnit:
                            // 小数点を平方メートルへ変換
                            if (line.IndexOf('.') >= 0)
                            {
                                // CenterUnit puts the symbol where the decimal point was: "123.45"
                                // becomes "123㎡45", and "50" with no point becomes "50㎡". Every
                                // dot is replaced, not only the first.
                                line = line.Replace(".", SquareMeter_Symbol);
                            }
                            else
                            {
                                line += SquareMeter_Symbol;
                            }
                            break;
                        // NoneUnit has no case, so its lines stay in the common format.
                        case MensekiFormat.EndUnit:
                            line += SquareMeter_Symbol;
                            break;
                        case MensekiFormat.EndUnitJP:
                            line += SquareMeter_JP;
                            break;
                    }

                    // 全角に変換？
                    if (zenkaku) { line = line.HankakuToZenkaku(); }

                    sb.Append(line);

                }
            }

            return sb.ToString();
        }

    }
}
