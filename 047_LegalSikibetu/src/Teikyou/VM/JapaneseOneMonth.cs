/*
 * Fills the list with one new T per day of the requested month, from day 1 to the month's last
 * day, and stamps each with its date. The title, weekday-offset and row-count properties all read
 * the first element, which the constructor always adds.
 */
using System;
using System.Collections.Generic;


namespace Legal.Sikibetu.Teikyou.VM
{
    /// <summary>
    /// 日本語カレンダー表示用の月（T型）
    /// </summary>
    public class JapaneseOneMonth<T> : List<T> where T : JapaneseDayInfo, new()
    {
        /// <summary>
        /// 今年の、今月
        /// </summary>
        public JapaneseOneMonth()
            : this(DateTime.Today.Year, DateTime.Today.Month)
        {
        }

        /// <summary>
        /// 年、月をまたいだ所定の月
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        public JapaneseOneMonth(int year, int month)
        {
            DateTime dt;
            try
            {
                dt = new DateTime(year, month, 1);
            }
            catch
            {
                // An invalid year or month, for example month 13, makes the DateTime constructor
                // throw, so the current month is built instead.
                dt = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            }
            int max = DateTime.DaysInMonth(dt.Year, dt.Month);
            while (true)
            {
                T t = new T();
                t.DateTime = dt;
                this.Add(t);
                // The loop stops once the last day of the month has been added, so the list never
                // holds a day from the next month.
                if (dt.Day == max)
                {
                    break;
                }
                dt = dt.AddDays(1);
            }
        }

        /// <summary>
        /// 画面表示用タイトル
        /// </summary>
        public string Title
        {
            get
            {
                return this[0].DateTime.ToString("yyyy年MM月");
            }
        }

        /// <summary>
        /// 元号付きの画面表示用タイトル
        /// </summary>
        public string TitleWithGengou
        {
            get
            {
                // An Era of 0 falls back to the plain year-and-month title.
                if (this[0].Era == 0) 
                {
                    return this.Title; 
                }
                DateTime dt = this[0].DateTime;
                // Era year 1 is written as 元年; other years are zero-padded to two digits.
                return dt.ToString("yyyy年(") + this[0].EraStr +
                    (this[0].JYear == 1 ? "元年" : this[0].JYear.ToString("00年")) + dt.ToString(")MM月");
            }
        }

        /// <summary>
        /// １日目のDayOfWeek
        /// </summary>
        public int FirstDayOfWeek
        {
            get
            {
                return (int)this[0].DayOfWeek;
            }
        }


        /// <summary>
        /// 行数
        /// </summary>
        public int Weeks
        {
            get
            {                
                // The first day's weekday offset is added to the day count. For example, 31 days
                // with an offset of 5 gives (31+5-1)/7+1 = 6 rows.
                return ((this.Count + this.FirstDayOfWeek - 1) / 7) + 1;
            }
        }
    }
}
