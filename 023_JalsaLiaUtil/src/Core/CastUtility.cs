/*
 * Lenient conversions from text: each parser trims the input, treats null like unparsable text and
 * returns a fixed fallback instead of throwing, so callers cannot tell a fallback from input that
 * really held that value. The digit helpers pack a DateTime into a long such as yyyyMMddHHmmss and
 * unpack it again, using the invariant culture so the digits do not depend on the machine's
 * calendar settings.
 */
using System;
using System.Globalization;

namespace JalsaLia.Util
{
    /// <summary>
    /// 文字列から数値・真偽値・日時への変換と、日時の数字表現（yyyyMMddHHmmss / yyyyMMdd）
    /// </summary>
    public static class CastUtility
    {
        /// <summary>
        /// 整数に変換する。変換できなければ -1
        /// </summary>
        public static int ToInt(this string s)
        {
            return ToInt(s, -1);
        }

        public static int ToInt(this string s, int defaultValue)
        {
            int value;
            // Trim lets " 42 " parse as 42; "abc", "" and null all give defaultValue, and so does
            // an out-of-range value such as "3000000000".
            return (s != null && int.TryParse(s.Trim(), out value)) ? value : defaultValue;
        }

        public static int ToInteger(this string s)
        {
            return ToInt(s);
        }

        public static int ToInteger(this string s, int defaultValue)
        {
            return ToInt(s, defaultValue);
        }

        /// <summary>
        /// 長整数に変換する。変換できなければ -1
        /// </summary>
        public static long ToLong(this string s)
        {
            long value;
            // The fallback is fixed at -1, so the text "-1" and unreadable text give the same
            // result.
            return (s != null && long.TryParse(s.Trim(), out value)) ? value : -1;
        }

        /// <summary>
        /// 実数に変換する。変換できなければ 0
        /// </summary>
        public static double ToDouble(this string s)
        {
            double value;
            // double.TryParse uses the current culture, so which decimal separator is accepted
            // depends on the machine; failures give 0.
            return (s != null && double.TryParse(s.Trim(), out value)) ? value : 0;
        }

        public static decimal ToDecimal(this string s)
        {
            decimal value;
            return (s != null && decimal.TryParse(s.Trim(), out value)) ? value : 0;
        }

        /// <summary>
        /// "1" または "true"（大文字小文字を問わない）なら true
        /// </summary>
        public static bool ToBool(string s)
        {
            return ToBool(s, false);
        }

        /// <summary>
        /// "1"/"true" なら true、"0"/"false" なら false、それ以外は既定値
        /// </summary>
        public static bool ToBool(string s, bool defaultValue)
        {
            if (s == null) return defaultValue;
            string v = s.Trim();
            // Only these four spellings are recognised after trimming: " TRUE " is true, while
            // "yes" or "2" fall back to defaultValue, which is false for the one-argument
            // overload.
            if (v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase)) return true;
            if (v == "0" || string.Equals(v, "false", StringComparison.OrdinalIgnoreCase)) return false;
            return defaultValue;
        }

        /// <summary>
        /// 日時に変換する。変換できなければ DateTime.MinValue
        /// </summary>
        public static DateTime ToDateTime(string s)
        {
            return ToDateTime(s, DateTime.MinValue);
        }

        public static DateTime ToDateTime(string s, DateTime defaultValue)
        {
            DateTime value;
            return (s != null && DateTime.TryParse(s.Trim(), out value)) ? value : defaultValue;
        }

        /// <summary>
        /// 日時を yyyyMMddHHmmss の数字にする
        /// </summary>
        public static long TimeToDigit(DateTime dt)
        {
            // The invariant culture keeps Gregorian digits, e.g. 9:05:07 on 1 April 2023 becomes
            // 20230401090507.
            return long.Parse(dt.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// yyyyMMddHHmmss の数字（または yyyyMMdd）を日時にする。日時でなければ DateTime.MinValue
        /// </summary>
        public static DateTime TimeFromDigit(long digit)
        {
            string s = digit.ToString(CultureInfo.InvariantCulture);
            string[] formats = { "yyyyMMddHHmmss", "yyyyMMdd" };
            DateTime value;
            // The long is tried against both layouts: 20230401 parses as midnight of that day,
            // while a 12-digit value or 0 matches neither and yields DateTime.MinValue.
            return DateTime.TryParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : DateTime.MinValue;
        }

        /// <summary>
        /// 日付を yyyyMMdd の数字にする
        /// </summary>
        public static long DateToDigit(DateTime dt)
        {
            // Drops the time; TimeFromDigit reads the result back as midnight of that day.
            return long.Parse(dt.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
        }
    }
}
