/*
 * Describes one Gregorian day with its Japanese era and era year, holiday code and Rokki index,
 * each paired with a name from a static table. The date is fixed by its first real assignment.
 * Each derived value starts at -1, is computed by a static checker on first read, and is then
 * cached. All instances share the calendars, the name tables and the per-year day tables used by
 * the holiday rules. Dates outside a checker's supported range get code 0, which every name table
 * maps to an empty string.
 */
using System;
using System.Globalization;
using JalsaLia.UI.Core.Util;

namespace JalsaLia.UI.Core.Ledger
{
    /// <summary>
    /// 和暦1日の日情報
    /// </summary>
    public class JapaneseDayInfo : VMBase
    {
        // ロード時に最初の1回のみ初期化されるパラメータ
        private static string[] _rokkiName = { "", "大安", "赤口", "先勝", "友引", "先負", "仏滅" };
        /// <summary>
        /// Indexed by the codes HolidayChecker returns: 0 is no holiday, 1 is a substitute holiday,
        /// 2 is the in-between national holiday, and 3 to 18 are named holidays.
        /// </summary>
        private static string[] _holidayName = {
                                                "",
                                                "振替休日", "国民の休日",
                                                "元日", "成人の日", "建国記念の日", "春分の日", "昭和の日", "憲法記念日",
                                                "みどりの日", "こどもの日", "海の日", "敬老の日", "秋分の日", "体育の日",
                                                "文化の日", "勤労感謝の日", "天皇誕生日", "山の日"
                                               };
        /// <summary>
        /// Indexed by the era number JapaneseCalendar.GetEra returns, with 0 left for dates
        /// EraChecker does not handle.
        /// </summary>
        private static string[] _eraName = { "", "明治", "大正", "昭和", "平成", "令和" };
        private static JapaneseCalendar _jc = new JapaneseCalendar();
        private static JapaneseLunisolarCalendar _jlc = new JapaneseLunisolarCalendar();
        /// <summary>
        /// Dates before this start get era 0 and year 0 instead of being passed to
        /// JapaneseCalendar.
        /// </summary>
        private static DateTime _jcMinSupportedDateTime = new DateTime(1873, 1, 1);
        /// <summary>
        /// This field and the next bound the span HolidayChecker evaluates; every day outside it
        /// has code 0.
        /// </summary>
        private static DateTime _minHolidaySupportedDateTime = new DateTime(2007, 1, 1);
        private static DateTime _maxHolidaySupportedDateTime = new DateTime(2050, 12, 31, 23, 59, 59, 999);
        /// <summary>
        /// Holds 44 entries, one per year of the holiday span, indexed by Year - 2007. In March the
        /// entry's day is code 6, and the following day is code 1 when it is a Monday.
        /// </summary>
        private static byte[] _Syunbun = {
                                             21, 20, 20, 21, 21, 20, 20, 21, 21, 20, 20, 21, 21,
                                             20, 20, 21, 21, 20, 20, 20, 21, 20, 20, 20, 21, 20,
                                             20, 20, 21, 20, 20, 20, 21, 20, 20, 20, 21, 20, 20,
                                             20, 21, 20, 20, 20
                                         };
        /// <summary>
        /// Uses the same layout for September: the entry's day is code 13 and anchors the code 1
        /// and code 2 rules next to it.
        /// </summary>
        private static byte[] _Syuubun = {
                                             23, 23, 23, 23, 23, 22, 23, 23, 23, 22, 23, 23, 23,
                                             22, 23, 23, 23, 22, 23, 23, 23, 22, 23, 23, 23, 22,
                                             23, 23, 23, 22, 23, 23, 23, 22, 23, 23, 23, 22, 22,
                                             23, 23, 22, 22, 23
                                         };

        // ロード時にスクロール毎に初期化されるパラメータ
        private DateTime _dateTime = DateTime.MinValue;
        /// <summary>
        /// -1 means not yet computed, so a result of 0 is also cached and checked only once.
        /// </summary>
        private int _era = -1;
        private int _jyear = -1;
        private int _holiday = -1;
        private int _rokki = -1;

        /// <summary>
        /// 日付
        /// </summary>
        public DateTime DateTime
        {
            get { return _dateTime; }
            set
            {
                // Only the first assignment of a value other than DateTime.MinValue takes effect.
                // Later sets are ignored, so cached values can never belong to an earlier date.
                if (_dateTime == DateTime.MinValue)
                {
                    _dateTime = value;
                }
            }
        }
        /// <summary>
        /// 西暦年
        /// </summary>
        public int Year
        {
            get { return _dateTime.Year; }
        }
        /// <summary>
        /// 月
        /// </summary>
        public int Month
        {
            get { return _dateTime.Month; }
        }
        /// <summary>
        /// 日
        /// </summary>
        public int Day
        {
            get { return _dateTime.Day; }
        }
        /// <summary>
        /// 曜日
        /// </summary>
        public DayOfWeek DayOfWeek
        {
            get { return _dateTime.DayOfWeek; }
        }
        /// <summary>
        /// 年号
        /// </summary>
        public int Era
        {
            get
            {
                if (_era == -1)
                    EraChecker(_dateTime, out _era, out _jyear);
                return _era;
            }
        }
        /// <summary>
        /// 年号文字
        /// </summary>
        public string EraStr
        {
            get { return _eraName[Era]; }
        }
        /// <summary>
        /// 和暦年
        /// </summary>
        public int JYear
        {
            get
            {
                if (_jyear == -1)
                    EraChecker(_dateTime, out _era, out _jyear);
                return _jyear;
            }
        }
        /// <summary>
        /// 祝日
        /// </summary>
        public int Holiday
        {
            get
            {
                if (_holiday == -1)
                    _holiday = HolidayChecker(_dateTime);
                return _holiday;
            }
        }
        /// <summary>
        /// 祝日文字
        /// </summary>
        public string HolidayStr
        {
            get { return _holidayName[Holiday]; }
        }
        /// <summary>
        /// 祝日フラグ
        /// </summary>
        public bool IsHoliday
        {
            get { return Holiday != 0; }
        }
        /// <summary>
        /// 六輝
        /// </summary>
        public int Rokki
        {
            get
            {
                if (_rokki == -1)
                    _rokki = RokkiChecker(_dateTime);
                return _rokki;
            }
        }
        /// <summary>
        /// 六輝文字
        /// </summary>
        public string RokkiStr
        {
            get
            {
                return _rokkiName[Rokki];
            }
        }
        /// <summary>
        /// 年号情報取得
        /// </summary>
        /// <param name="dateTime"></param>
        /// <param name="era"></param>
        /// <param name="jyear"></param>
        private static void EraChecker(DateTime dateTime, out int era, out int jyear)
        {
            if (_jcMinSupportedDateTime <= dateTime && dateTime <= _jc.MaxSupportedDateTime)
            {
                era = _jc.GetEra(dateTime);
                jyear = _jc.GetYear(dateTime);
            }
            else
            {
                era = 0;
                jyear = 0;
            }
        }
        /// <summary>
        /// 六輝情報取得
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private static int RokkiChecker(DateTime dateTime)
        {
            if (dateTime < _jlc.MinSupportedDateTime || _jlc.MaxSupportedDateTime < dateTime)
            {
                return 0;
            }
            // A year reported as 0 is treated as 1 before the leap month is looked up.
            int y = _jlc.GetYear(dateTime);
            if (y == 0)
                y = 1;
            int m = _jlc.GetMonth(dateTime);
            // GetLeapMonth gives the leap month's position in the year's month sequence, or 0.
            // Subtracting one from it and every later position turns positions back into month
            // numbers: with leap month 5, positions 5 and 6 become 4 and 5.
            int leapMonth = _jlc.GetLeapMonth(y, _jlc.GetEra(dateTime));
            if (leapMonth != 0 && m >= leapMonth)
                m--;
            // The result always lies in 1 to 6, a valid index into _rokkiName. For example, month
            // 1 and day 1 give (1 + 1) % 6 + 1 = 3, "先勝".
            return ((m + _jlc.GetDayOfMonth(dateTime)) % 6) + 1;
        }
        /// <summary>
        /// 休日情報取得
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private static int HolidayChecker(DateTime dateTime)
        {
            if (dateTime < _minHolidaySupportedDateTime || _maxHolidaySupportedDateTime < dateTime)
            {
                return 0;
            }
            switch (dateTime.Month)
            {
                case 1:
                    if (dateTime.Day == 1)
                        return 3;
                    if (dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        if (dateTime.Day == 2)
                            return 1;
                        // (Day - 1) / 7 is the zero-based week of the month. A value of 1 selects
                        // days 8 to 14, which with the Monday test is the second Monday; a value
                        // of 2 selects days 15 to 21, the third Monday.
                        if ((dateTime.Day - 1) / 7 == 1)
                            return 4;
                    }
                    break;
                case 2:
                    if (dateTime.Day == 11)
                        return 5;
                    if (dateTime.Day == 12 && dateTime.DayOfWeek == DayOfWeek.Monday)
                        return 1;
                    // The year tests move code 17 from day 23 of month 12, before 2019, to day 23
                    // of month 2, from 2020. Code 18 starts in 2016.
                    if (dateTime.Day == 23 && dateTime.Year >= 2020)
                        return 17;
                    if (dateTime.Day == 24 && dateTime.DayOfWeek == DayOfWeek.Monday && dateTime.Year >= 2020)
                        return 1;
                    break;
                case 3:
                    if (dateTime.Day == _Syunbun[dateTime.Year - 2007])
                        return 6;
                    if (dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        if (dateTime.Day == _Syunbun[dateTime.Year - 2007] + 1)
                            return 1;
                    }
                    break;
                case 4:
                    if (dateTime.Day == 29)
                        return 7;
                    if (dateTime.Day == 30 && dateTime.DayOfWeek == DayOfWeek.Monday)
                        return 1;
                    break;
                case 5:
                    if (dateTime.Day == 3)
                        return 8;
                    if (dateTime.Day == 4)
                        return 9;
                    if (dateTime.Day == 5)
                        return 10;
                    // DayOfWeek values 1 to 3 are Monday to Wednesday, so day 6 is code 1 exactly
                    // when one of days 3 to 5 fell on a Sunday.
                    if (dateTime.Day == 6 && (int)dateTime.DayOfWeek >= 1 && (int)dateTime.DayOfWeek <= 3)
                        return 1;
                    break;
                case 7:
                    if (dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        if ((dateTime.Day - 1) / 7 == 2)
                            return 11;
                    }
                    break;
                case 8:
                    if (dateTime.Day == 11 && dateTime.Year >= 2016)
                        return 18;
                    if (dateTime.Day == 12 && dateTime.DayOfWeek == DayOfWeek.Monday && dateTime.Year >= 2016)
                        return 1;
                    break;
                case 9:
                    if (dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        // The third-Monday test runs before the table-day test, so a day that
                        // meets both returns 12.
                        if ((dateTime.Day - 1) / 7 == 2)
                            return 12;
                    }
                    if (dateTime.Day == _Syuubun[dateTime.Year - 2007])
                        return 13;
                    if (dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        if (dateTime.Day == _Syuubun[dateTime.Year - 2007] + 1)
                            return 1;
                    }
                    if (dateTime.DayOfWeek == DayOfWeek.Tuesday)
                    {
                        // (Day - 2) / 7 == 2 holds for days 16 to 22, so the Monday before is the
                        // third Monday (code 12). The Tuesday between that Monday and the table
                        // day is code 2.
                        if (dateTime.Day + 1 == _Syuubun[dateTime.Year - 2007] && (dateTime.Day - 2) / 7 == 2)
                            return 2;
                    }
                    break;
                case 10:
                    if (dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        if ((dateTime.Day - 1) / 7 == 1)
                            return 14;
                    }
                    break;
                case 11:
                    if (dateTime.Day == 3)
                        return 15;
                    if (dateTime.Day == 23)
                        return 16;
                    if (dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        // Day 4 or 24 on a Monday means day 3 or 23 fell on a Sunday.
                        if (dateTime.Day == 4 || dateTime.Day == 24)
                            return 1;
                    }
                    break;
                case 12:
                    if (dateTime.Day == 23 && dateTime.Year < 2019)
                        return 17;
                    if (dateTime.Day == 24 && dateTime.DayOfWeek == DayOfWeek.Monday && dateTime.Year < 2019)
                        return 1;
                    break;
            }
            return 0;
        }
    }
}
