/*
 * Builds the view models for two dialogs: a list of a property's registration history, and a
 * calendar date picker that also accepts era input. BukkenKouOtuToolVM reads the 甲区 and 乙区 records
 * of a TkrBukkenData and wraps each record and its FukiList children in KouOtuRirekiVM rows. It
 * stores them in a KouOtuRirekiCollection, whose List property picks the section and, optionally,
 * only the rows naming a given party. CalendarVM keeps year, month and day fields and rebuilds a
 * grid of seven-day OneWeekList rows from them after each month or year command. It also accepts
 * an era date typed piece by piece through commands. Both dialog view models close the Window they
 * hold with DialogResult set to true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Legal.ToukiJouhouBox.Bukken;
using System.Collections.ObjectModel;
using System.Windows.Media;
using JalsaLia.UI.Core.Util;
using System.Windows.Input;
using JalsaLia.Util;
using System.Windows;
using System.Globalization;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.Teikyou.VM
{
    /// <summary>
    /// Wraps one TkrToukiRireki as a display row; apart from JuniBangou, the properties read from
    /// the TkrToukiEntity chosen in the constructor.
    /// </summary>
    public class KouOtuRirekiVM
    {
        private TkrToukiRireki rireki;
        private TkrToukiEntity touki;
        /// <summary>
        /// Row background; InitRirekiList switches every other top-level row to LightGray and gives
        /// child rows their parent's color.
        /// </summary>
        private Brush _titlecolor = Brushes.LightSteelBlue;

        /// <summary>
        /// HonTouki takes priority over KariTouki; when neither flag is set, touki is left
        /// unassigned.
        /// </summary>
        public KouOtuRirekiVM(TkrToukiRireki toukirireki)
        {
            this.rireki = toukirireki;
            if (toukirireki.HasHonTouki)
            {
                this.touki = rireki.HonTouki;
                return;
            }
            if (toukirireki.HasKariTouki)
            {
                this.touki = rireki.KariTouki;
            }
        }

        public Brush TitleColor
        {
            get { return _titlecolor; }
            set { _titlecolor = value; }
        }

        public string YousiKubun
        {
            // Always empty; no value is taken from the record.
            get { return string.Empty; }
        }

        public string JuniBangou
        {
            // Read from the history record itself, not from the chosen entity.
            get { return this.rireki.JunniBangou; }
        }

        public string Mokuteki
        {
            get { return this.touki.ToukiNaiyou.Mokuteki; }
        }

        public string UketukeNengappi
        {
            get{ return this.touki.ToukiNaiyou.UketsukeDate; }
        }

        public string UketukeBangou
        {
            get { return this.touki.ToukiNaiyou.UketsukeBangou; }
        }

        public string Genin
        {
            get { return this.touki.ToukiNaiyou.Gennin; }
        }

        /// <summary>
        /// Concatenates the Name of every HitoList entry with no separator, so names "AB" and "CD"
        /// give "ABCD", and an empty list gives an empty string. The party filter in
        /// KouOtuRirekiCollection does a substring search on this text, so a search for "BC" would
        /// match across the two names.
        /// </summary>
        public string SonotaJikou
        {
            get 
            {
                string ret = string.Empty;
                foreach (TkrHitoValue hito in this.touki.ToukiNaiyou.HitoList)
                {
                    ret += hito.Name;
                }
                return ret;
            }
        }
    }

    /// <summary>
    /// Holds the two row lists and an optional party name; the ViewList properties and List apply
    /// the section choice and the name filter each time they are read.
    /// </summary>
    public class KouOtuRirekiCollection : VMBase
    {
        /// <summary>
        /// Filter text; empty means no filtering. It is set only through ViewListStatus, which
        /// raises no change notification itself, so the caller raises one (BukkenKouOtuToolVM
        /// raises RirekiList).
        /// </summary>
        private string _KanyosyaSimei = string.Empty;
        private ObservableCollection<KouOtuRirekiVM> _Koukulist = new ObservableCollection<KouOtuRirekiVM>();
        private ObservableCollection<KouOtuRirekiVM> _Otukulist = new ObservableCollection<KouOtuRirekiVM>();

        public void ViewListStatus(string simei)
        {
            _KanyosyaSimei = simei;
        }

        public ObservableCollection<KouOtuRirekiVM> KoukuList
        {
            get { return _Koukulist; }
        }

        /// <summary>
        /// Unfiltered, this returns the stored collection itself. Filtered, it returns a new
        /// collection on each read, so rows added to that copy do not reach KoukuList, and a copy
        /// taken earlier does not see later changes. A row is kept when its SonotaJikou contains
        /// the name, compared ordinally and case-sensitively.
        /// </summary>
        public ObservableCollection<KouOtuRirekiVM> KoukuViewList
        {
            get
            {
                if (string.IsNullOrEmpty(_KanyosyaSimei))
                {
                    return _Koukulist;
                }
                else
                {
                    ObservableCollection<KouOtuRirekiVM> ret = new ObservableCollection<KouOtuRirekiVM>();
                    foreach (KouOtuRirekiVM vm in _Koukulist)
                    {
                        if (vm.SonotaJikou.Contains(_KanyosyaSimei))
                        {
                            ret.Add(vm);
                        }
                    }
                    return ret;
                }
            }
        }

        public ObservableCollection<KouOtuRirekiVM> OtukuList
        {
            get { return _Otukulist; }
        }

        /// <summary>
        /// Same filtering rule as KoukuViewList, applied to the 乙区 list.
        /// </summary>
        public ObservableCollection<KouOtuRirekiVM> OtukuViewList
        {
            get
            {
                if (string.IsNullOrEmpty(_KanyosyaSimei))
                {
                    return _Otukulist;
                }
                else
                {
                    ObservableCollection<KouOtuRirekiVM> ret = new ObservableCollection<KouOtuRirekiVM>();
                    foreach (KouOtuRirekiVM vm in _Otukulist)
                    {
                        if (vm.SonotaJikou.Contains(_KanyosyaSimei))
                        {
                            ret.Add(vm);
                        }
                    }
                    return ret;
                }
            }
        }

        /// <summary>
        /// true selects the 甲区 list; it starts true, so List shows KoukuViewList until changed.
        /// </summary>
        private bool _isSelectKouOtu = true;

        public bool IsSelectKouku
        {
            get { return _isSelectKouOtu; }
            // Raises the change for List rather than for this property, since List is what depends
            // on the flag.
            set
            {
                _isSelectKouOtu = value;
                this.OnPropertyChanged("List");
            }
        }

        /// <summary>
        /// Combines both choices: the section flag picks the list, and the name filter inside the
        /// chosen ViewList picks the rows.
        /// </summary>
        public ObservableCollection<KouOtuRirekiVM> List
        {
            get
            {
                if (this._isSelectKouOtu)
                {
                    return this.KoukuViewList;
                }
                else
                {
                    return this.OtukuViewList;
                }
            }
        }
    }

    /// <summary>
    /// Dialog model for picking one history row of a property; the row is handed back through
    /// SelectedRireki when OKClicked closes the window.
    /// </summary>
    public class BukkenKouOtuToolVM : VMBase
    {
        private Window _dlg;
        private TkrBukkenData _bukken;
        private KouOtuRirekiCollection _rirekilist = new KouOtuRirekiCollection();

        /// <summary>
        /// Set by OKClickedExecuted just before the dialog closes; it stays null if the dialog is
        /// closed another way.
        /// </summary>
        public KouOtuRirekiVM SelectedRireki;

        /// <summary>
        /// The party name is stored for later; it only takes effect when ViewKanyosyaStatus is set
        /// to 関与者のみ.
        /// </summary>
        public BukkenKouOtuToolVM(Window dlg, TkrBukkenData data,string kanyosyasimei)
        {
            _dlg = dlg;
            _bukken = data;
            _KanyosyaSimei = kanyosyasimei;
            InitRirekiList();
        }

        public string Syozai
        {
            get
            {
             return _bukken.Hyoudaibu.Syozai;
            }
        }

        public string Chiban
        {
            get
            {
            return _bukken.Hyoudaibu.Chiban;
            }
        }

        /// <summary>
        /// Builds a new KouOtuRirekiCollection and then replaces _rirekilist, so the filter text
        /// and section flag of the old collection are not carried over. Each top-level record gets
        /// a row, followed directly by rows for the FukiList of its HonTouki (or of its KariTouki
        /// when HonTouki is null), so child rows sit under their parent.
        /// </summary>
        private void InitRirekiList()
        {
            KouOtuRirekiCollection rireki = new KouOtuRirekiCollection();
            // One counter runs through both loops and counts only top-level rows, so the colors
            // keep alternating across sections. With three 甲区 records (no 0, 1, 2 giving blue,
            // gray, blue), the first 乙区 record gets no 3 and is gray.
            int no = 0;

            TkrRootToukiRirekiCollection koukus = _bukken.Kouku;
            foreach (TkrToukiRireki rirekirecord in koukus)
            {
                KouOtuRirekiVM item = new KouOtuRirekiVM(rirekirecord);
                // The post-increment tests the old value, so the first row (0) keeps the default
                // LightSteelBlue.
                if (no++ % 2 == 1)
                {
                    item.TitleColor = Brushes.LightGray;
                }
                rireki.KoukuList.Add(item);

                TkrToukiEntity entry = rirekirecord.HonTouki;
                if (entry == null)
                {
                    entry = rirekirecord.KariTouki;
                }
                if (entry != null)
                {
                    foreach (TkrToukiRireki fukirireki in entry.FukiList)
                    {
                        KouOtuRirekiVM fukiitem = new KouOtuRirekiVM(fukirireki);
                        // Child rows copy the parent's color and do not advance no, so a parent
                        // and its children form one colored band.
                        fukiitem.TitleColor = item.TitleColor;
                        rireki.KoukuList.Add(fukiitem);
                    }
                }
            }

            // Same steps as the 甲区 loop, writing into OtukuList and continuing the same counter.
            TkrRootToukiRirekiCollection otsukus = _bukken.Otsuku;
            foreach (TkrToukiRireki rirekirecord in otsukus)
            {
                KouOtuRirekiVM item = new KouOtuRirekiVM(rirekirecord);
                if (no++ % 2 == 1)
                {
                    item.TitleColor = Brushes.LightGray;
                }
                rireki.OtukuList.Add(item);

                TkrToukiEntity entry = rirekirecord.HonTouki;
                if (entry == null)
                {
                    entry = rirekirecord.KariTouki;
                }
                if (entry != null)
                {
                    foreach (TkrToukiRireki fukirireki in entry.FukiList)
                    {
                        KouOtuRirekiVM fukiitem = new KouOtuRirekiVM(fukirireki);
                        fukiitem.TitleColor = item.TitleColor;
                        rireki.OtukuList.Add(fukiitem);
                    }
                }
            }
            // Assigned only after both lists are complete.
            this._rirekilist = rireki;
        }

        /// <summary>
        /// Kept apart from the collection's IsSelectKouku; setting it does not change which list is
        /// shown.
        /// </summary>
        private bool _IsKoukuSelect = true;
        public bool IsKouKuSelect
        {
            get { return _IsKoukuSelect; }
            set 
            { 
                _IsKoukuSelect = value;
                this.OnPropertyChanged("IsKouKuSelect");
            }
        }

        public KouOtuRirekiCollection RirekiList
        {
            get { return this._rirekilist; }
        }

        /// <summary>
        /// Forwards to the collection, whose setter raises the List change.
        /// </summary>
        public bool IsSelectListByKouku
        {
            get { return this._rirekilist.IsSelectKouku; }
            set { this._rirekilist.IsSelectKouku = value; }
        }

        /// <summary>
        /// Returns a new collection on each read; its two values must match the strings
        /// ViewKanyosyaStatus compares against.
        /// </summary>
        public ObservableCollection<string> ViewKanyosyaListStr
        {
            get
            {
                ObservableCollection<string> ret = new ObservableCollection<string>();
                ret.Add("全て");
                ret.Add("関与者のみ");
                return ret;
            }
        }

        /// <summary>
        /// Empty until first read or set; the getter turns empty into 全て.
        /// </summary>
        private string _ViewKanyosyaStatus = string.Empty;
        private string _KanyosyaSimei;

        public string ViewKanyosyaStatus
        {
            get 
            {
                if (string.IsNullOrEmpty(this._ViewKanyosyaStatus))
                {
                    this._ViewKanyosyaStatus = "全て";
                }
                return this._ViewKanyosyaStatus; 
            }
            // Only the exact value 関与者のみ turns the filter on with the stored party name; any other
            // value, including null, clears it. If the stored name is empty, the filter stays off
            // either way. The RirekiList change makes bindings read the collection and its List
            // again.
            set 
            {
                _ViewKanyosyaStatus = value; 
                if (_ViewKanyosyaStatus == "関与者のみ")
                {
                    this._rirekilist.ViewListStatus(_KanyosyaSimei);
                }
                else
                {
                    this._rirekilist.ViewListStatus(string.Empty);
                }
                this.OnPropertyChanged("RirekiList");
            }
        }

        private RelayCommand _kouotuchange;
        public ICommand KouOtuChange
        {
            get
            {
                if (this._kouotuchange == null)
                {
                    this._kouotuchange = new RelayCommand(new Action<object>(this.KouOtuChangeExecuted));
                }
                return this._kouotuchange;
            }
        }

        /// <summary>
        /// The command parameter must be a string. Null or empty is ignored, 甲区 selects the 甲区
        /// list, and any other string selects the 乙区 list.
        /// </summary>
        private void KouOtuChangeExecuted(object sender)
        {
            string str = sender as string;
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            if (str == "甲区")
            {
                this.IsSelectListByKouku = true;
            }
            else
            {
                this.IsSelectListByKouku = false;
            }
        }

        private RelayCommand _okclicked;
        public ICommand OKClicked
        {
            get
            {
                if (this._okclicked == null)
                {
                    this._okclicked = new RelayCommand(new Action<object>(this.OKClickedExecuted));
                }
                return this._okclicked;
            }
        }

        /// <summary>
        /// Only a KouOtuRirekiVM parameter is accepted; anything else leaves the dialog open.
        /// SelectedRireki is set before DialogResult so the caller can read it once ShowDialog
        /// returns. WPF accepts DialogResult only on a window opened with ShowDialog.
        /// </summary>
        private void OKClickedExecuted(object sender)
        {
            KouOtuRirekiVM rireki = sender as KouOtuRirekiVM;
            if (rireki == null)
            {
                return;
            }
            this.SelectedRireki = rireki;
            this._dlg.DialogResult = true;
            this._dlg.Close();
        }
    }

    /// <summary>
    /// Date picker model: _Year, _Month and _Day are the state, InitViewCalender turns them into
    /// week rows, and each navigation command edits the fields and then calls it.
    /// </summary>
    public class CalendarVM : VMBase
    {
        private Window _appWindow;
        private string _ViewStr = string.Empty;

        public void SetWindow(Window dlg)
        {
            _appWindow = dlg;
        }

        private JapaneseOneMonth<JapaneseDayInfo> _OneMonth;
        private ObservableCollection<OneWeekList> _WeeksCalender;
        public ReadOnlyObservableCollection<OneWeekList> WeeksCalender
        {
            // Wraps the current week list in a new read-only view on each read; after
            // InitViewCalender replaces _WeeksCalender, only a fresh read sees the new weeks.
            get { return new ReadOnlyObservableCollection<OneWeekList>(this._WeeksCalender); }
        }

        private int _Year;
        private int _Month;
        private int _Day;

        public int Year
        {
            get { return _Year; }
        }

        public int Month
        {
            get { return _Month; }
        }

        public int Day
        {
            get { return _Day; }
        }

        /// <summary>
        /// Always rebuilds the grid, starting on day 1 of the month.
        /// </summary>
        public void SetDate(int year, int month)
        {
            this._Year = year;
            this._Month = month;
            this._Day = 1;
            this.InitViewCalender();
        }

        /// <summary>
        /// Builds the grid only the first time. Later calls change the fields but neither rebuild
        /// the weeks nor raise notifications, so the grid keeps the old month until another command
        /// rebuilds it.
        /// </summary>
        public void SetDate(int year, int month, int day)
        {
            this._Year = year;
            this._Month = month;
            this._Day = day;
            if (this._OneMonth == null)
            {
                this.InitViewCalender();
            }
        }

        /// <summary>
        /// Rebuilds the month view from the three fields, and a date that DateTime rejects (such as
        /// month 13 or February 30) is replaced by today. The grid starts on the Sunday on or
        /// before day 1, padded with days of the previous month. It ends on the Saturday on or
        /// after the last day, padded with days of the next month, so each OneWeekList holds
        /// exactly seven days.
        /// </summary>
        private void InitViewCalender()
        {
            //妥当性チェック
            try
            {
                // Built only so that an invalid combination throws into the catch.
                DateTime working = new DateTime(this._Year, this._Month, this._Day);
            }
            catch
            {
                this._Year = DateTime.Now.Year;
                this._Month = DateTime.Now.Month;
                this._Day = DateTime.Now.Day;
            }

            this._OneMonth = new JapaneseOneMonth<JapaneseDayInfo>(this._Year, this._Month);
            this._WeeksCalender = new ObservableCollection<OneWeekList>();
            OneWeekList newweek = new OneWeekList(this);
            //１日前月の挿入
            int djw = this._OneMonth.FirstDayOfWeek;
            // djw is used as the number of cells before day 1 in a Sunday-first week, with 0
            // meaning day 1 is a Sunday and needs no padding. For January, the previous month is
            // December of the year before.
            int baseYear = this._Year;
            int baseMonth = this._Month - 1;
            if (baseMonth == 0)
            {
                baseYear--;
                baseMonth = 12;
            }
            int baseDays = DateTime.DaysInMonth(baseYear, baseMonth);
            if (djw != 0)
            {
                for (int i = 0; i < djw; i++)
                {
                    // Counts back from the previous month's last day: with 31 days and djw 3, i =
                    // 0, 1, 2 give days 29, 30 and 31.
                    DateTime prevDate = new DateTime(baseYear, baseMonth, baseDays - (djw - i) + 1);
                    var ji = new JapaneseDayInfo() { DateTime = prevDate, IsNowMonth = false, OneWeekParent = newweek };
                    newweek.Add(ji);
                }
            }

            //１日以後何曜日かによって各週カレンダーに振り分ける
            foreach (var day in this._OneMonth)
            {
                // A new row starts only at a Sunday once the current row is full; the padding
                // guarantees the row holds seven days when the first Sunday arrives. The last row
                // is still open after this loop and is added below.
                if (day.DayOfWeek == DayOfWeek.Sunday && newweek.Count == 7)
                {
                    this._WeeksCalender.Add(newweek);
                    newweek = new OneWeekList(this);
                }
                // Each day is linked to its row before being added.
                day.OneWeekParent = newweek;
                newweek.Add(day);
            }

            //最終日～土曜日まで当月挿入
            #region 最終日～土曜日まで当月挿入
            {
                // For December, the next month is January of the next year.
                int endYear = this._Year;
                int endMonth = this._Month + 1;
                if (endMonth == 13)
                {
                    endYear++;
                    endMonth = 1;
                }
                // Fills the last row with next-month days until the next Sunday; that Sunday falls
                // within days 1 to 7, so nine iterations always reach the break. When the month
                // ends on a Saturday the row is already full, and since day 1 is then a Sunday,
                // the row is added at once with no padding.
                for (int i = 1; i < 10; i++)
                {
                    DateTime nextDate = new DateTime(endYear, endMonth, i);
                    if (nextDate.DayOfWeek == DayOfWeek.Sunday && newweek.Count == 7)
                    {
                        this._WeeksCalender.Add(newweek);
                        break;
                    }
                    newweek.Add(new JapaneseDayInfo() { DateTime = nextDate, IsNowMonth = false, OneWeekParent = newweek });
                }
                // Raised after the rebuild so the headers and the grid read the new fields;
                // ViewStr is included because it formats the selected day.
                this.OnPropertyChanged("WeeksCalender");
                this.OnPropertyChanged("ViewYearStr");
                this.OnPropertyChanged("ViewMonthStr");
                this.OnPropertyChanged("ViewYearByWarekiStr");
                this.OnPropertyChanged("ViewStr");
            }
            #endregion
        }

        public string ViewYearStr
        {
            get
            {
                // The Gregorian year followed by 年, run through HankakuToZenkaku.
                return this._Year.ToString().HankakuToZenkaku() + "年";
            }
        }
        public string ViewMonthStr
        {
            get
            {
                return this._Month.ToString().HankakuToZenkaku() + "月";
            }
        }

        public string ViewYearByWarekiStr
        {
            get
            {
                // Formats with the Japanese era calendar, where gg is the era name and y the year
                // within the era. Day 1 of the month is used, so the era shown is the one of the
                // month's first day.
                CultureInfo job = new CultureInfo("ja-JP", true);
                job.DateTimeFormat.Calendar = new JapaneseCalendar();
                string gregoriandate = new DateTime(this._Year, this._Month,1).ToString("ggy年", job);
                return gregoriandate.HankakuToZenkaku();
            }
        }

        private bool _IsUserInput;
        private string _UserInputWareki;
        public string ViewStr
        {
            get
            {
                // While an era date is being typed, shows the typed text instead of the selected
                // date.
                if (this._IsUserInput)
                {
                    return this._UserInputWareki;
                }
                else
                {
                    CultureInfo job = new CultureInfo("ja-JP", true);
                    job.DateTimeFormat.Calendar = new JapaneseCalendar();
                    // ggy年M月d日 gives the era name, the year in the era, the month and the day,
                    // without leading zeros.
                    string gregoriandate = new DateTime(this._Year, this._Month, this._Day).ToString("ggy年M月d日", job);
                    return gregoriandate.HankakuToZenkaku();
                }
            }
        }

        #region 日付選択(年→月→日の順で表示、日付選択でクローズ)

        //最初の呼び出しは現在年、現在月で表示
        private RelayCommand _CloseWindowCommand;
        public ICommand CloseWindowCommand
        {
            get
            {
                if (this._CloseWindowCommand == null)
                {
                    _CloseWindowCommand = new RelayCommand(new Action<object>(this.CloseWindowExecuted));
                }
                return this._CloseWindowCommand;
            }
        }
        /// <summary>
        /// Does nothing until SetWindow has supplied the window.
        /// </summary>
        private void CloseWindowExecuted(object sender)
        {
            if (this._appWindow != null)
            {
                this._appWindow.DialogResult = true;
                this._appWindow.Close();
            }
        }

        private RelayCommand _PrevMonthCommand;
        public ICommand PrevMonthCommand
        {
            get
            {
                if (this._PrevMonthCommand == null)
                {
                    _PrevMonthCommand = new RelayCommand(new Action<object>(this.PrevMonthExecuted));
                }
                return this._PrevMonthCommand;
            }
        }
        /// <summary>
        /// AddMonths keeps the day where it can and clamps it otherwise, so 31 March becomes the
        /// last day of February. If the current fields are not a valid date, the catch steps the
        /// month back by hand, wrapping month 1 to month 12 of the previous year. It leaves the day
        /// for InitViewCalender's check.
        /// </summary>
        private void PrevMonthExecuted(object sender)
        {
            try
            {
                var dt = new DateTime(this._Year, this._Month, this._Day);
                dt = dt.AddMonths(-1);
                this._Year = dt.Year;
                this._Month = dt.Month;
                this._Day = dt.Day;
            }
            catch
            {
                this._Month--;
                if (this._Month == 0)
                {
                    this._Year--;
                    this._Month = 12;
                }
            }
            this.InitViewCalender();
        }

        private RelayCommand _NextMonthCommand;
        public ICommand NextMonthCommand
        {
            get
            {
                if (this._NextMonthCommand == null)
                {
                    _NextMonthCommand = new RelayCommand(new Action<object>(this.NextMonthExecuted));
                }
                return this._NextMonthCommand;
            }
        }
        /// <summary>
        /// Mirror of PrevMonthExecuted: 31 January becomes the last day of February, and the
        /// fallback wraps month 12 to month 1 of the next year.
        /// </summary>
        private void NextMonthExecuted(object sender)
        {
            try
            {
                var dt = new DateTime(this._Year, this._Month, this._Day);
                dt = dt.AddMonths(1);
                this._Year = dt.Year;
                this._Month = dt.Month;
                this._Day = dt.Day;
            }
            catch
            {
                this._Month++;
                if (this._Month == 13)
                {
                    this._Year++;
                    this._Month = 1;
                }
            }
            this.InitViewCalender();
        }

        private RelayCommand _MonthStartJumpCommand;
        public ICommand MonthStartJumpCommand
        {
            get
            {
                if (_MonthStartJumpCommand == null)
                {
                    _MonthStartJumpCommand = new RelayCommand(new Action<object>(this.MonthStartJumpExecuted));
                }
                return this._MonthStartJumpCommand;
            }
        }

        private RelayCommand _MonthEndJumpCommand;
        public ICommand MonthEndJumpCommand
        {
            get
            {
                if (_MonthEndJumpCommand == null)
                {
                    _MonthEndJumpCommand = new RelayCommand(new Action<object>(this.MonthEndJumpExecuted));
                }
                return this._MonthEndJumpCommand;
            }
        }

        private void MonthStartJumpExecuted(object sender)
        {
            this._Day = 1;
            this.InitViewCalender();
        }

        /// <summary>
        /// DaysInMonth needs a month from 1 to 12 and a year from 1 to 9999, and throws otherwise.
        /// </summary>
        private void MonthEndJumpExecuted(object sender)
        {
            this._Day = DateTime.DaysInMonth(this._Year, this._Month);
            this.InitViewCalender();
        }

        private RelayCommand _PrevYearCommand;
        public ICommand PrevYearCommand
        {
            get
            {
                if (this._PrevYearCommand == null)
                {
                    this._PrevYearCommand = new RelayCommand(new Action<object>(this.PrevYearExecuted));
                }
                return this._PrevYearCommand;
            }
        }

        /// <summary>
        /// Changes only the year and does not adjust the day, so a day that no longer exists in the
        /// new year is left to InitViewCalender's validity check.
        /// </summary>
        private void PrevYearExecuted(object sender)
        {
            this._Year--;
            this.InitViewCalender();
        }

        private RelayCommand _NextYearCommand;
        public ICommand NextYearCommand
        {
            get
            {
                if (this._NextYearCommand == null)
                {
                    this._NextYearCommand = new RelayCommand(new Action<object>(this.NextYearExecuted));
                }
                return this._NextYearCommand;
            }
        }

        private void NextYearExecuted(object sender)
        {
            // Same day rule as PrevYearExecuted.
            this._Year++;
            this.InitViewCalender();
        }

        private RelayCommand _YearStartJumpCommand;
        public ICommand YearStartJumpCommand
        {
            get
            {
                if (this._YearStartJumpCommand == null)
                {
                    this._YearStartJumpCommand = new RelayCommand(new Action<object>(this.YearStartJumpExecuted));
                }
                return this._YearStartJumpCommand;
            }
        }

        private void YearStartJumpExecuted(object sender)
        {
            this._Month = 1;
            this._Day = 1;
            this.InitViewCalender();
        }

        private RelayCommand _YearEndJumpCommand;
        public ICommand YearEndJumpCommand
        {
            get
            {
                if (this._YearEndJumpCommand == null)
                {
                    this._YearEndJumpCommand = new RelayCommand(new Action<object>(this.YearEndJumpExecuted));
                }
                return this._YearEndJumpCommand;
            }
        }

        /// <summary>
        /// Selects 31 December of the current year.
        /// </summary>
        private void YearEndJumpExecuted(object sender)
        {
            this._Month = 12;
            this._Day = DateTime.DaysInMonth(this._Year, this._Month);
            this.InitViewCalender();
        }

        private string _Wareki_Gengou;   //「明治」「大正」「昭和」「平成」「元」
        /// <summary>
        /// The year within the era, as typed; stored when 年 is entered.
        /// </summary>
        private int _Wareki_Nen;
        private string _Wareki_Value;    //上の和暦数値部

        private RelayCommand _SetGengouCommand;
        public ICommand SetGengouCommand
        {
            get
            {
                if (this._SetGengouCommand == null)
                {
                    this._SetGengouCommand = new RelayCommand(new Action<object>(this.SetGengouExecuted));
                }
                return this._SetGengouCommand;
            }
        }
        /// <summary>
        /// First step of typed input: stores the era and starts the display text with it, and from
        /// here on ViewStr shows the typed text.
        /// </summary>
        private void SetGengouExecuted(object sender)
        {
            string gengou = sender as string;
            if (!string.IsNullOrEmpty(gengou))
            {
                this._Wareki_Gengou = gengou;
                this._UserInputWareki = gengou;
                this._IsUserInput = true;
                this.OnPropertyChanged("ViewStr");
            }
        }

        private RelayCommand _SetDateKugiriCommand;
        public ICommand SetDateKugiriCommand
        {
            get
            {
                if (this._SetDateKugiriCommand == null)
                {
                    this._SetDateKugiriCommand = new RelayCommand(new Action<object>(this.SetDateKugiriExecuted));
                }
                return this._SetDateKugiriCommand;
            }
        }
        /// <summary>
        /// Ends one number of the typed date, and a separator with no pending digits is ignored. 年
        /// converts the era plus the year to a Gregorian year, while 月 and 日 take the digits as
        /// month and day. Only 日 ends typed input and rebuilds the grid. For example, an era, then
        /// the digits 1 and 2, then 年 leaves _Wareki_Value at "12", and WarekiToDateStr receives
        /// era + "12年1月1日".
        /// </summary>
        private void SetDateKugiriExecuted(object sender)
        {
            string dtKugiri = sender as string;
            if (! string.IsNullOrEmpty(dtKugiri))
            {
                if (this.PrivateWarekiValueInteger < 0)
                { 
                    //無効入力は無視 
                    return; 
                }

                this._UserInputWareki += dtKugiri;
                if (dtKugiri == "年")
                {
                    this._Wareki_Nen = int.Parse(this._Wareki_Value);
                    string result = SikibetuUtil.WarekiToDateStr(this._Wareki_Gengou +
                        this._Wareki_Nen +
                        "年1月1日");
                    if (!string.IsNullOrEmpty(result))
                    {
                        // Takes the first four characters of the converted string as the year; if
                        // the conversion returns empty, _Year is left unchanged.
                        this._Year = int.Parse(result.Substring(0, 4));
                    }
                }
                if (dtKugiri == "月")
                {
                    // The month is stored unchecked and the grid is not rebuilt here, so an
                    // invalid value is only caught when 日 calls InitViewCalender.
                    this._Month = int.Parse(this._Wareki_Value);
                }
                if (dtKugiri == "日")
                {
                    this._Day = int.Parse(this._Wareki_Value);
                    this._UserInputWareki = string.Empty;
                    this._IsUserInput = false;
                    this.InitViewCalender();
                }
                this._Wareki_Value = string.Empty;
                this.OnPropertyChanged("ViewStr");
            }
        }

        /// <summary>
        /// Returns -1 when no digits are pending; otherwise the digits parsed as an int.
        /// </summary>
        private int PrivateWarekiValueInteger
        {
            get
            {
                if (! string.IsNullOrEmpty(this._Wareki_Value))
                {
                    return int.Parse(this._Wareki_Value);
                }
                return -1;
            }
        }

        private RelayCommand _SetDateNoCommand;
        public ICommand SetDateNoCommand
        {
            get
            {
                if (this._SetDateNoCommand == null)
                {
                   _SetDateNoCommand = new RelayCommand(new Action<object>(this.SetDateNoExecuted));
                }
                return this._SetDateNoCommand;
            }
        }
        /// <summary>
        /// Appends one digit to both the pending number and the displayed text.
        /// </summary>
        private void SetDateNoExecuted(object sender)
        {
            string dtNo = sender as string;
            if (!string.IsNullOrEmpty(dtNo))
            {
                this._Wareki_Value += dtNo;
                this._UserInputWareki += dtNo;
                this.OnPropertyChanged("ViewStr");
            }
        }

        private RelayCommand _DeleteInputWarekiCommand;
        public ICommand DeleteInputWarekiCommand
        {
            get
            {
                if (this._DeleteInputWarekiCommand == null)
                {
                    _DeleteInputWarekiCommand = new RelayCommand(new Action<object>(this.DeleteInputWarekiExecuted));
                }
                return this._DeleteInputWarekiCommand;
            }
        }
        /// <summary>
        /// Clears the typed parts but leaves _IsUserInput and the date fields as they are. ViewStr
        /// therefore keeps showing the typed text, now empty, until 日 or a day click resets it.
        /// </summary>
        private void DeleteInputWarekiExecuted(object sender)
        {
            this._UserInputWareki = string.Empty;
            this._Wareki_Gengou = string.Empty;
            this._Wareki_Nen = 0;
            this._Wareki_Value = string.Empty;

            this.OnPropertyChanged("ViewStr");
        }
        #endregion

        private RelayCommand _GoTenYearAfterCommand;
        public ICommand GoTenYearAfterCommand
        {
            get
            {
                if (this._GoTenYearAfterCommand == null)
                {
                    this._GoTenYearAfterCommand = new RelayCommand(new Action<object>(GoTenYearAfterExecuted));
                }
                return this._GoTenYearAfterCommand;
            }
        }

        /// <summary>
        /// Adds ten years, with the same day rule as PrevYearExecuted.
        /// </summary>
        private void GoTenYearAfterExecuted(object sender)
        {
            this._Year += 10;
            this.InitViewCalender();
        }

        //本日
        private RelayCommand _GoTodayCommand;
        public ICommand GoTodayCommand
        {
            get
            {
                if (this._GoTodayCommand == null)
                {
                    this._GoTodayCommand = new RelayCommand(new Action<object>(GoTodayExecuted));
                }
                return this._GoTodayCommand;
            }
        }

        /// <summary>
        /// Resets only the date fields; typed era input and _IsUserInput are left as they are.
        /// </summary>
        private void GoTodayExecuted(object sender)
        {
            this._Year = DateTime.Now.Year;
            this._Month = DateTime.Now.Month;
            this._Day = DateTime.Now.Day;
            this.InitViewCalender();
        }

        //JapaneseDayPanelのClickイベント
        public void ClickDayPanel(int year, int month, int day)
        {
            // Sets the selected date and ends typed input without rebuilding the grid, so clicking
            // a padding day of an adjacent month changes the date while the grid still shows the
            // same month. WeeksCalender is raised so the rows are read again.
            this._Year = year;
            this._Month = month;
            this._Day = day;
            this._IsUserInput = false;
            this.OnPropertyChanged("ViewStr");
            this.OnPropertyChanged("WeeksCalender");
        }
    }


    /// <summary>
    /// One grid row of seven days; the named properties read fixed positions 0 (Sunday) to 6
    /// (Saturday), so they rely on InitViewCalender filling each row in that order.
    /// </summary>
    public class OneWeekList : ObservableCollection<JapaneseDayInfo>
    {
        /// <summary>
        /// The CalendarVM that built this row.
        /// </summary>
        private CalendarVM _Parent;
        public OneWeekList(CalendarVM parent)
        {
            this._Parent = parent;
        }

        public CalendarVM Parent
        {
            get { return this._Parent; }
        }

        public JapaneseDayInfo Sunday
        {
            get{ return this[0]; }
        }

        public JapaneseDayInfo Monday
        {
            get { return this[1]; }
        }
        public JapaneseDayInfo Tuesday
        {
            get { return this[2]; }
        }
        public JapaneseDayInfo Wednesday
        {
            get { return this[3]; }
        }
        public JapaneseDayInfo Thursday
        {
            get { return this[4]; }
        }
        public JapaneseDayInfo Friday
        {
            get { return this[5]; }
        }
        public JapaneseDayInfo Saturday
        {
            get { return this[6]; }
        }
    }
}
