/*
 * Computes period boundaries as dates at midnight, with the time of day dropped; the tail methods
 * return the last day at 00:00, so a timestamp later on that day compares greater than the tail.
 */
using System;

namespace JalsaLia.Util
{
    /// <summary>
    /// 年・月・週の始めと終わりの日付（週は日曜始まり）
    /// </summary>
    public static class DateUtility
    {
        public static DateTime GetNow()
        {
            return DateTime.Now;
        }

        public static DateTime GetYearHead(DateTime dt)
        {
            return new DateTime(dt.Year, 1, 1);
        }

        public static DateTime GetYearTail(DateTime dt)
        {
            return new DateTime(dt.Year, 12, 31);
        }

        public static DateTime GetMonthHead(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1);
        }

        public static DateTime GetMonthTail(DateTime dt)
        {
            // DaysInMonth accounts for leap years, giving 29 for February 2024.
            return new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month));
        }

        public static DateTime GetWeekHead(DateTime dt)
        {
            // DayOfWeek counts Sunday as 0, so a Wednesday (3) steps back three days to Sunday and
            // a Sunday stays where it is.
            return dt.Date.AddDays(-(int)dt.DayOfWeek);
        }

        public static DateTime GetWeekTail(DateTime dt)
        {
            return GetWeekHead(dt).AddDays(6);
        }
    }
}
