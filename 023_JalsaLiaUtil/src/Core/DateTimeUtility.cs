/*
 * Converts dates to and from text in several fixed layouts. Formatting uses the invariant culture,
 * so separators and digits do not change with regional settings. The parsers come in two styles:
 * the format-string and simple-layout ones return a nullable DateTime that is null on failure,
 * while the ISO 8601 ones return DateTime.MinValue instead. The Japanese-era helpers take the era
 * name and era year from JapaneseCalendar and append the Gregorian month, day and time.
 */
using System;
using System.Globalization;

namespace JalsaLia.Util
{
    /// <summary>
    /// 日時と文字列の変換：簡易形式（yyyyMMdd / yyyyMMddHHmmss）、ISO 8601、和暦
    /// </summary>
    public static class DateTimeUtility
    {
        /// <summary>
        /// In custom formats "/" and ":" stand for the culture's separators; with the invariant
        /// culture used here they come out as a literal slash and colon.
        /// </summary>
        private const string FORMAT_DEFAULT = "yyyy/MM/dd HH:mm:ss";
        private const string FORMAT_SIMPLE_DATE = "yyyyMMdd";
        private const string FORMAT_SIMPLE_DATETIME = "yyyyMMddHHmmss";
        private const string FORMAT_ISO8601 = "yyyy-MM-ddTHH:mm:ss";
        private const string FORMAT_ISO8601_SHORT = "yyyyMMddTHHmmss";

        #region 書式指定

        /// <summary>
        /// yyyy/MM/dd HH:mm:ss の文字列。null は空文字
        /// </summary>
        public static string GetDateTimeString(this DateTime? dt)
        {
            return GetDateTimeString(dt, FORMAT_DEFAULT);
        }

        public static string GetDateTimeString(this DateTime? dt, string format)
        {
            // No time zone or offset is written, and fractions of a second are dropped.
            return dt.HasValue ? dt.Value.ToString(format, CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>
        /// 書式どおりの文字列を日時にする。読めなければ null
        /// </summary>
        public static DateTime? GetDateTimeFromFormatString(this string s, string format)
        {
            DateTime value;
            // Exact match after trimming: with yyyyMMdd, "20230401" parses but "2023/04/01" or
            // "202341" gives null.
            if (s != null && DateTime.TryParseExact(s.Trim(), format, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// yyyy/MM/dd HH:mm:ss の文字列
        /// </summary>
        public static string FormatString(DateTime dt)
        {
            return dt.ToString(FORMAT_DEFAULT, CultureInfo.InvariantCulture);
        }

        #endregion

        #region 簡易形式

        /// <summary>
        /// yyyyMMdd の文字列。null は空文字
        /// </summary>
        public static string GetSimpleDateString(this DateTime? dt)
        {
            return GetDateTimeString(dt, FORMAT_SIMPLE_DATE);
        }

        /// <summary>
        /// yyyyMMddHHmmss の文字列。null は空文字
        /// </summary>
        public static string GetSimpleDateTimeString(this DateTime? dt)
        {
            return GetDateTimeString(dt, FORMAT_SIMPLE_DATETIME);
        }

        /// <summary>
        /// yyyyMMdd の文字列を日付にする。読めなければ null
        /// </summary>
        public static DateTime? GetDateTimeFromSimpleDateString(this string s)
        {
            return GetDateTimeFromFormatString(s, FORMAT_SIMPLE_DATE);
        }

        /// <summary>
        /// yyyyMMddHHmmss の文字列を日時にする。読めなければ null
        /// </summary>
        public static DateTime? GetDateTimeFromSimpleDateTimeString(this string s)
        {
            return GetDateTimeFromFormatString(s, FORMAT_SIMPLE_DATETIME);
        }

        #endregion

        #region ISO 8601

        /// <summary>
        /// yyyy-MM-ddTHH:mm:ss の文字列
        /// </summary>
        public static string ToIso8601(DateTime dt)
        {
            return dt.ToString(FORMAT_ISO8601, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// ISO 8601 の文字列を日時にする。空または読めなければ DateTime.MinValue
        /// </summary>
        public static DateTime FromIso8601(string s)
        {
            DateTime value;
            // Unlike the exact parsers, TryParse accepts many layouts, and a string carrying an
            // offset such as Z is converted to local time; blank input is rejected first, so it
            // maps to MinValue.
            if (!StringUtility.IsBlank(s) && DateTime.TryParse(s.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                return value;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// 基本形式 yyyyMMddTHHmmss の文字列
        /// </summary>
        public static string ToIso8601Short(DateTime dt)
        {
            return dt.ToString(FORMAT_ISO8601_SHORT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 基本形式 yyyyMMddTHHmmss（または yyyyMMdd）の文字列を日時にする。読めなければ DateTime.MinValue
        /// </summary>
        public static DateTime FromIso8601Short(string s)
        {
            DateTime value;
            string[] formats = { FORMAT_ISO8601_SHORT, FORMAT_SIMPLE_DATE };
            // The date-only layout is also accepted, so "20230401" yields midnight; output from
            // ToIso8601Short always matches the first layout.
            if (s != null && DateTime.TryParseExact(s.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                return value;
            }
            return DateTime.MinValue;
        }

        #endregion

        /// <summary>
        /// 秒までが同じなら true（文字列で保存すると秒未満は落ちるため）
        /// </summary>
        public static bool IsEqual(DateTime a, DateTime b)
        {
            // Subtracting each value's ticks past the whole second truncates rather than rounds:
            // 10:00:00.9 and 10:00:00.1 are equal, but 10:00:00.999 and 10:00:01.000 are not.
            // DateTime equality compares ticks only, so Kind is ignored.
            return a.AddTicks(-(a.Ticks % TimeSpan.TicksPerSecond)) == b.AddTicks(-(b.Ticks % TimeSpan.TicksPerSecond));
        }

        #region 和暦

        /// <summary>
        /// 和暦の日付（例：令和5年4月1日）。null は空文字
        /// </summary>
        public static string GetWarekiDateString(DateTime? dt)
        {
            return dt.HasValue ? ToWareki(dt.Value, "年M月d日") : string.Empty;
        }

        /// <summary>
        /// 和暦の日時（例：令和5年4月1日 9時5分）。null は空文字
        /// </summary>
        public static string GetWarekiDateTimeString(DateTime? dt)
        {
            return dt.HasValue ? ToWareki(dt.Value, "年M月d日 H時m分") : string.Empty;
        }

        /// <summary>
        /// 元号名と元号の年に、月日以降を西暦の日時から書き足す
        /// </summary>
        private static string ToWareki(DateTime dt, string rest)
        {
            JapaneseCalendar cal = new JapaneseCalendar();
            DateTimeFormatInfo fmt = new CultureInfo("ja-JP").DateTimeFormat;
            // ja-JP uses the Gregorian calendar by default; switching this new instance to
            // JapaneseCalendar lets GetEraName resolve the era number that cal.GetEra returns.
            fmt.Calendar = cal;
            string era = fmt.GetEraName(cal.GetEra(dt));
            // For the documented example this is era 令和, era year 5, then "年4月1日" from the
            // Gregorian month and day, which the Japanese calendar shares. The first year of an
            // era prints as 1, and dates before the calendar's supported range throw from GetEra.
            return era + cal.GetYear(dt).ToString(CultureInfo.InvariantCulture) + dt.ToString(rest, CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
