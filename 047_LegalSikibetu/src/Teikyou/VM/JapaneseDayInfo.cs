/*
 * Describes one calendar day for display: it holds a write-once date and derives from it the
 * Japanese era and era year, a public-holiday code and a six-day rokki code, each turned into its
 * name through a static table. These three derivations run lazily on first read and are cached in
 * fields that start at -1, so the date must be set before any of them is read. Era and year come
 * from JapaneseCalendar and the rokki from JapaneseLunisolarCalendar. Holidays come from fixed
 * month and day rules plus per-year equinox tables for 2007 through 2050. The colour properties
 * and the click command go through the owning week and its parent to mark the selected day, today
 * and out-of-month days, and to report clicks upward.
 */
using System;
using System.Globalization;
using System.Windows.Media;

using JalsaLia.UI.Core.Util;
using System.Windows.Input;

namespace Legal.Sikibetu.Teikyou.VM
{
    public class JapaneseDayInfo : VMBase
    {
        /// <summary>
        /// Indexed by RokkiChecker's result; index 0 is the blank entry used for dates outside the
        /// lunisolar calendar's range.
        /// </summary>
        private static string[] _rokkiName = { string.Empty, "大安", "赤口", "先勝", "友引", "先負", "仏滅" };
        /// <summary>
        /// The order must match the 1..18 codes returned by HolidayChecker.
        /// </summary>
        private static string[] _holidayName = { 
            string.Empty, "振替休日", "国民の休日", "元日", "成人の日", "建国記念の日", "春分の日", "昭和の日", "憲法記念日", "みどりの日", 
            "こどもの日", "海の日", "敬老の日", "秋分の日", "体育の日", "文化の日", "勤労感謝の日", "天皇誕生日", "山の日"
        };
        /// <summary>
        /// Indexed by the era number from EraChecker; index 0 is the blank entry used when the date
        /// falls outside the supported range.
        /// </summary>
        private static string[] _eraName = { string.Empty, "明治", "大正", "昭和", "平成", "令和" };
        /// <summary>
        /// Shared by all instances and used only for queries in EraChecker and RokkiChecker.
        /// </summary>
        private static JapaneseCalendar _jc = new JapaneseCalendar();
        private static JapaneseLunisolarCalendar _jlc = new JapaneseLunisolarCalendar();

        /// <summary>
        /// Lower bound that EraChecker applies together with the calendar's own maximum; earlier
        /// dates give era 0 and year 0.
        /// </summary>
        private static DateTime _jcMinSupportedDateTime = new DateTime(1873, 1, 1);

        /// <summary>
        /// HolidayChecker returns 0 outside this range, which also keeps Year - 2007 within the 44
        /// entries of each equinox table below.
        /// </summary>
        private static DateTime _minHolidaySupportedDateTime = new DateTime(2007, 1, 1);
        private static DateTime _maxHolidaySupportedDateTime = new DateTime(2050, 12, 31, 23, 59, 59, 999);
        /// <summary>
        /// One March day-of-month per year, indexed by Year - 2007 for 2007 through 2050;
        /// HolidayChecker uses it for the spring equinox day and its Monday substitute.
        /// </summary>
        private static byte[] _Syunbun = {
				21, 20, 20, 21, 21, 20, 20, 21, 21, 20, 20, 21, 21, 20, 20, 21, 21, 20, 20, 20, 21, 20, 20, 20, 21, 20, 20, 20, 21, 20, 20, 20, 21, 20, 20, 20, 21, 20, 20, 20, 21, 20, 20, 20
			};
        /// <summary>
        /// One September day-of-month per year, indexed by Year - 2007 for 2007 through 2050;
        /// HolidayChecker uses it for the autumn equinox, its Monday substitute and the Tuesday
        /// 国民の休日.
        /// </summary>
        private static byte[] _Syuubun = {
				23, 23, 23, 23, 23, 22, 23, 23, 23, 22, 23, 23, 23, 22, 23, 23, 23, 22, 23, 23, 23, 22, 23, 23, 23, 22, 23, 23, 23, 22, 23, 23, 23, 22, 23, 23, 23, 22, 22, 23, 23, 22, 22, 23
			};

        /// <summary>
        /// Owning week row; BackgroundColor and DayClickExecuted both go through its Parent, so it
        /// must be set before either is used.
        /// </summary>
        private OneWeekList _OneWeekParent = null;
        public OneWeekList OneWeekParent 
        {
            get { return _OneWeekParent; }
            set { _OneWeekParent = value; }
        }
        private DateTime _dateTime;

        /// <summary>
        /// These four caches use -1 to mean not yet computed, and the constructor starts them
        /// there.
        /// </summary>
        private int _era;
        private int _jyear;
        private int _holiday;
        private int _rokki;

        private bool _IsNowMonth = true;

        public JapaneseDayInfo()
        {
            _dateTime = DateTime.MinValue;
            _era = -1;
            _jyear = -1;
            _holiday = -1;
            _rokki = -1;
        }
        public DateTime DateTime
        {
            get { return _dateTime; }
            // Write-once: the value is taken only while the field still holds DateTime.MinValue,
            // so later assignments are ignored, and assigning MinValue itself leaves it unset. The
            // cached era, holiday and rokki fields are never cleared, which stays consistent only
            // because the date cannot change once set.
            set
            {
                if (_dateTime == DateTime.MinValue)
                {
                    _dateTime = value;
                }
            }
        }

        /// <summary>
        /// 西暦での年
        /// </summary>
        public int Year { get { return _dateTime.Year; } }
        /// <summary>
        /// 西暦での月
        /// </summary>
        public int Month { get { return _dateTime.Month; } }
        /// <summary>
        /// 日
        /// </summary>
        public int Day { get { return _dateTime.Day; } }
        /// <summary>
        /// 曜日
        /// </summary>
        public DayOfWeek DayOfWeek { get { return _dateTime.DayOfWeek; } }

        /// <summary>
        /// 和暦での元号
        /// EraStrバージョンで使うことが多い
        /// </summary>
        public int Era
        {
            get
            {
                // EraChecker fills both _era and _jyear in one call, so whichever of Era or JYear
                // is read first computes both.
                if (_era == -1)
                {
                    EraChecker(_dateTime, out _era, out _jyear);
                }
                return _era;
            }
        }
        /// <summary>
        /// 和暦での元号
        /// 1＝明治  2＝大正  3＝昭和  4＝平成
        /// 戻り値が0の場合はその他（明治より以前）
        /// </summary>
        public string EraStr { get { return _eraName[this.Era]; } }
        /// <summary>
        /// 和暦での年
        /// </summary>
        public int JYear
        {
            get
            {
                // Same lazy fill as Era; a read of Era beforehand has already set this field.
                if (_jyear == -1)
                {
                    EraChecker(_dateTime, out _era, out _jyear);
                }
                return _jyear;
            }
        }
        /// <summary>
        /// 祝日
        /// HolidayStrバージョンで使うことが多い
        /// </summary>
        public int Holiday { get { 
            // HolidayChecker returns a value from 0 to 18, so after the first read the cache is
            // never -1 again.
            if (_holiday == -1)
            {
                _holiday = HolidayChecker(_dateTime);
            }
            return _holiday;
        } }
        /// <summary>
        /// 祝日
        /// </summary>
        public string HolidayStr { get { return _holidayName[this.Holiday]; } }
        /// <summary>
        /// 祝日系かどうか
        /// 文字列なら　HolidayStr　プロパティから取得してください
        /// </summary>
        public bool IsHoliday { get { return (Holiday != 0); } }

        /// <summary>
        /// 六輝
        /// 六曜と別の日は勘弁
        /// RokkiStrバージョンで使うことが多い
        /// </summary>
        public int Rokki { get {
            // RokkiChecker returns a value from 0 to 6, so the check runs only on the first read.
            if (_rokki== -1)
            {
                _rokki = RokkiChecker(_dateTime);
            }
            return _rokki;
        } }
        /// <summary>
        /// 六輝
        /// </summary>
        public string RokkiStr { get { return _rokkiName[this.Rokki]; } }

        /// <summary>
        /// その月かどうかを判定して文字Blackを切り替える
        /// </summary>
        public bool IsNowMonth { set { _IsNowMonth = value; } get { return _IsNowMonth; } }

        /// <summary>
        /// 表示する日にちの背景を決める
        /// 選択された日＞今日＞その他
        /// </summary>
        public Brush BackgroundColor
        { 
            get
            {
                // Checks run in priority order: the parent's selected day wins even outside the
                // current month, then out-of-month grey, then today green; null leaves no
                // background brush.
                if (this.DateTime.Year == OneWeekParent.Parent.Year && this.DateTime.Month == OneWeekParent.Parent.Month && this.DateTime.Day == OneWeekParent.Parent.Day)
                { return Brushes.LightSkyBlue; }
                else if (!_IsNowMonth)
                { return Brushes.LightGray; }
                else if (this.DateTime.Year == DateTime.Now.Year && this.DateTime.Month == DateTime.Now.Month && this.DateTime.Day == DateTime.Now.Day)
                { return Brushes.LightGreen; }
                else
                { return null; }
            }
        }

        /// <summary>
        /// 表示する日にちの文字色を決める
        /// </summary>
        public Brush ForegroundColor
        {
            get
            {
                // First match wins: out-of-month days are grey even on holidays, then any holiday
                // code from 1 to 18 and Sunday (DayOfWeek value 0) are red, Saturday is blue and
                // every other day is black.
                if (!_IsNowMonth)
                { return Brushes.Gray; }
                else if (Holiday >= 1)
                { return Brushes.Red; }
                else if ((int)DayOfWeek == 0)
                { return Brushes.Red; }
                else if (DayOfWeek == DayOfWeek.Saturday)
                { return Brushes.Blue; }
                else
                { return Brushes.Black; }
            }
        }

        #region 内部処理
        /// <summary>
        /// 和暦の元号を判定する
        /// 1＝明治  2＝大正  3＝昭和  4＝平成
        /// 戻り値が0の場合はその他（明治よりも以前）
        /// </summary>
        private static void EraChecker(DateTime dateTime, out int era, out int jyear)
        {
            // GetEra and GetYear are called only inside both bounds; outside them, era and year
            // are both 0.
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
        /// 六輝を判定する
        /// 1＝大安  2＝赤口  3＝先勝  4＝友引  5＝先負  6＝仏滅
        /// 戻り値が0の場合は計算できず
        /// </summary>
        private static int RokkiChecker(DateTime dateTime)
        {
            // Out-of-range dates give 0, the blank rokki; in range the formula below always yields
            // a value from 1 to 6.
            if (dateTime < _jlc.MinSupportedDateTime || _jlc.MaxSupportedDateTime < dateTime)
            {
                return 0;
            }

            int y = _jlc.GetYear(dateTime);
            // GetLeapMonth is then called with a year of at least 1 rather than 0.
            if (y == 0) y = 1;

            int m = _jlc.GetMonth(dateTime);
            // GetMonth counts a leap month as its own month, so in such a year the months from the
            // leap month on are numbered one higher; GetLeapMonth returns that leap month's
            // number, or 0 if there is none.
            int leapm = _jlc.GetLeapMonth(y, _jlc.GetEra(dateTime));
            // Subtracting 1 gives the leap month the number of the month it repeats and restores
            // the usual numbers after it; for example, with leap month 6, months 6 and 7 become 5
            // and 6.
            if (leapm != 0 && m >= leapm)
            {
                m = m - 1;
            }

            // Lunar month plus lunar day, modulo 6, shifted into 1..6 to index _rokkiName; for
            // month 1, day 1 this is (1 + 1) % 6 + 1 = 3.
            return ((m + _jlc.GetDayOfMonth(dateTime)) % 6) + 1;
        }

        /// <summary>
        /// 祝日を判定する
        /// 1＝振替休日   2＝国民の休日   3＝元日  4＝成人の日  5＝建国記念の日  6＝春分の日  7＝昭和の日  8＝憲法記念日  9＝みどりの日 
        /// 10＝こどもの日  11＝海の日  12＝敬老の日  13＝秋分の日　14＝体育の日  15＝文化の日  16＝勤労感謝の日  17＝天皇誕生日  18＝山の日
        /// 戻り値が0の場合はその他の日
        /// </summary>
        private static int HolidayChecker(DateTime dateTime)
        {
            if (dateTime < _minHolidaySupportedDateTime || _maxHolidaySupportedDateTime < dateTime)
            {
                return 0;
            }

            // Within each month the checks return on the first match, so their order matters, and
            // months without a case, such as June, fall through to 0. A Monday the day after a
            // fixed holiday counts as that holiday's substitute, because the holiday then fell on
            // a Sunday.
            switch (dateTime.Month)
            {
                case 1:
                    //元日
                    if (dateTime.Day == 1)
                    {
                        return 3;
                    }
                    // (Day - 1) / 7 is the zero-based week of the month, so on a Monday a value of
                    // 1 (days 8 to 14) means the second Monday and 2 (days 15 to 21) means the
                    // third Monday.
                    if (dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        //振替休日
                        if (dateTime.Day == 2)
                        {
                            return 1;
                        }
                        //成人の日
                        if (((dateTime.Day - 1) / 7) == 1)
                        {
                            return 4;
                        }
                    }
                    break;
                case 2:
                    //建国記念の日
                    if (dateTime.Day == 11)
                    {
                        return 5;
                    }
                    //振替休日
                    if (dateTime.Day == 12 && dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        return 1;
                    }
                    //天皇誕生日
                    if (dateTime.Year >= 2020 && dateTime.Day == 23)
                    {
                        return 17;
                    }
                    //振替休日
                    if (dateTime.Year >= 2020 && dateTime.Day == 24 && dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        return 1;
                    }
                    break;
                case 3:
                    //春分の日
                    if (dateTime.Day == _Syunbun[dateTime.Year - 2007])
                    {
                        return 6;
                    }
                    //振替休日
                    if (dateTime.DayOfWeek == DayOfWeek.Monday && dateTime.Day == _Syunbun[dateTime.Year - 2007] + 1)
                    {
                        return 1;
                    }
                    break;
                case 4:
                    //昭和の日
                    if (dateTime.Day == 29)
                    {
                        return 7;
                    }
                    //振替休日
                    if (dateTime.Day == 30 && dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        return 1;
                    }
                    break;
                case 5:
                    //憲法記念日
                    if (dateTime.Day == 3)
                    {
                        return 8;
                    }
                    //みどりの日
                    if (dateTime.Day == 4)
                    {
                        return 9;
                    }
                    // こどもの日
                    if (dateTime.Day == 5)
                    {
                        return 10;
                    }
                    // 振替休日
                    if (dateTime.Day == 6 && dateTime.DayOfWeek >= DayOfWeek.Monday && dateTime.DayOfWeek <= DayOfWeek.Wednesday)
                    {
                        return 1;
                    }
                    break;
                case 7:
                    //海の日
                    if (dateTime.DayOfWeek == DayOfWeek.Monday && ((dateTime.Day - 1) / 7) == 2)
                    {
                        return 11;
                    }
                    break;
                case 8:
                    //山の日
                    if (dateTime.Year >= 2016 && dateTime.Day == 11)
                    {
                        return 18;
                    }
                    //振替休日
                    if (dateTime.Year >= 2016 && dateTime.Day == 12 && dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        return 1;
                    }
                    break;
                case 9:
                    //敬老の日
                    if (dateTime.DayOfWeek == DayOfWeek.Monday && ((dateTime.Day - 1) / 7) == 2)
                    {
                        return 12;
                    }
                    //秋分の日
                    if (dateTime.Day == _Syuubun[dateTime.Year - 2007])
                    {
                        return 13;
                    }
                    //振替休日
                    if (dateTime.DayOfWeek == DayOfWeek.Monday && dateTime.Day == _Syuubun[dateTime.Year - 2007] + 1)
                    {
                        return 1;
                    }
                    //国民の休日
                    if (dateTime.DayOfWeek == DayOfWeek.Tuesday && dateTime.Day + 1 == _Syuubun[dateTime.Year - 2007] && ((dateTime.Day - 2) / 7) == 2)
                    {
                        return 2;
                    }
                    break;
                case 10:
                    //体育の日
                    if (dateTime.DayOfWeek == DayOfWeek.Monday && ((dateTime.Day - 1) / 7) == 1)
                    {
                        return 14;
                    }
                    break;
                case 11:
                    //文化の日
                    if (dateTime.Day == 3)
                    {
                        return 15;
                    }
                    //勤労感謝の日
                    if (dateTime.Day == 23)
                    {
                        return 16;
                    }
                    //振替休日
                    if (dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        if (dateTime.Day == 4 || dateTime.Day == 24)
                        {
                            return 1;
                        }
                    }
                    break;
                case 12:
                    //天皇誕生日
                    if (dateTime.Year <= 2018 && dateTime.Day == 23)
                    {
                        return 17;
                    }
                    //振替休日
                    if (dateTime.Year <= 2018 && dateTime.Day == 24 && dateTime.DayOfWeek == DayOfWeek.Monday)
                    {
                        return 1;
                    }
                    break;
            }
            return 0;
        }
        #endregion

        # region プロパティ

        ICommand _DayClickCommand = null;
        public ICommand DayClickCommand
        {
            get
            {
                // Created on first read and reused afterwards, so every binding gets the same
                // command instance.
                if (_DayClickCommand == null)
                {
                    _DayClickCommand = new RelayCommand(DayClickExecuted);
                }
                return _DayClickCommand;
            }
        }
        private void DayClickExecuted(object sender)
        {
            // Passes this day's year, month and day to the parent through the owning week;
            // OneWeekParent and its Parent must both be set.
            OneWeekParent.Parent.ClickDayPanel(Year, Month, Day);
        }

        #endregion
	}
}
