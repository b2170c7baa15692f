/*
 * Builds one month of day records as a list, one per day in order from day 1, and derives
 * calendar-grid headings and sizes from the first element.
 */
using System;
using System.Collections.Generic;
namespace JalsaLia.UI.Core.Ledger
{
    /// <summary>
    /// 和暦1ヶ月データ
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class JapaneseOneMonth<T> : List<T> where T : JapaneseDayInfo, new()
    {
        public JapaneseOneMonth() : this(DateTime.Today.Year, DateTime.Today.Month) { }
        /// <summary>
        /// 指定した和暦年月の日数分の和暦1日データを取得する。
        /// </summary>
        public JapaneseOneMonth(int year, int month)
        {
            DateTime date;
            int numDaysInMonth;
            T item;
            // An invalid year or month, such as month 13, makes the constructor fall back to the
            // current month instead of throwing.
            try { date = new DateTime(year, month, 1); }
            catch
            {
                DateTime today = DateTime.Today;
                date = new DateTime(today.Year, DateTime.Today.Month, 1);
            }
            numDaysInMonth = DateTime.DaysInMonth(date.Year, date.Month);
            do
            {
                item = new T();
                item.DateTime = date;
                this.Add(item);
                // The check runs before AddDays so the loop stops on the last day without stepping
                // into the next month; a 28-day month gets exactly 28 entries.
                if (date.Day == numDaysInMonth) break;
                date = date.AddDays(1);
            }
            while (true);
        }
        /// <summary>
        /// 年+月
        /// </summary>
        public string Title
        {
            get
            {
                T item = this[0];
                return item.DateTime.ToString("yyyy年MM月");
            }
        }
        /// <summary>
        /// 和暦年月
        /// </summary>
        public string TitleWithGengou
        {
            get
            {
                if (this[0].Era == 0)
                    return Title;
                else
                {
                    DateTime dt = this[0].DateTime;
                    // Era year 1 is written as "元年", and any other year as two digits, so 5
                    // becomes "05年".
                    return dt.ToString("yyyy年(") +
                        this[0].EraStr +
                        (this[0].JYear != 1 ? this[0].JYear.ToString("00年") : "元年") +
                        dt.ToString(")MM月");
                }
            }
        }
        /// <summary>
        /// 先頭曜日 (日=0～土=6)
        /// </summary>
        public int FirstDayOfWeek
        {
            get { return (int)this[0].DayOfWeek; }
        }
        /// <summary>
        /// 必要週数 (行数)
        /// </summary>
        public int Weeks
        {
            // Gives the rows needed when weeks start on Sunday. A 31-day month starting Saturday
            // (6) needs (31 + 6 - 1) / 7 + 1 = 6 rows; a 28-day month starting Sunday needs 4.
            get { return (Count + FirstDayOfWeek - 1) / 7 + 1; }
        }
    }
}
