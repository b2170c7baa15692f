/*
 * Holds the start and end of a date range for a BOX query and tells one listener, through the
 * DateRangeChanged delegate, when the range moves. It starts on the whole current month. Setting
 * either property raises the callback alone, while the three commands write both fields, raise
 * PropertyChanged for both dates and then raise the callback once. The callback always carries
 * EventArgs.Empty, which BoxSelectVM compares against to skip unchanged ranges.
 */
using System;
using JalsaLia.UI.Core.Util;
using System.Windows.Input;
using System.Windows;

namespace JalsaLia.QUABEVIK.Box.BoxSelect
{
    public class SelectDateVM:VMBase
    {
        /// <summary>
        /// 対象期間が変更されたときに発生するイベント
        /// </summary>
        public EventHandler DateRangeChanged;

        /// <summary>
        /// The commands write these fields directly so that a move changes both ends before any
        /// notice goes out; going through the properties would raise the callback twice, the first
        /// time with half a range.
        /// </summary>
        private DateTime _StartDate;
        private DateTime _EndDate;

        /// <summary>
        /// インスタンスを生成します
        /// </summary>
        public SelectDateVM()
        {
            // Sets the initial range without raising anything; no callback can be attached yet in
            // any case.
            setRangeThisMonth();
        }

        #region private-method

        /// <summary>
        /// DateRangeChangedイベント発生用
        /// </summary>
        /// <param name="e">イベント引数</param>
        private void OnDateRangeChanged(EventArgs e)
        {
            // Nothing is raised when no callback has been attached.
            if (this.DateRangeChanged != null)
            {
                this.DateRangeChanged(this, e);
            }
        }

        /// <summary>
        /// 今月を対象期間に設定します
        /// </summary>
        private void setRangeThisMonth()
        {
            DateTime dtToday = DateTime.Today;

            _StartDate = new DateTime(dtToday.Year, dtToday.Month, 1);
            // DaysInMonth gives the last day, so in a 30-day month the range runs from the 1st to
            // the 30th, both at midnight.
            _EndDate = new DateTime(dtToday.Year, dtToday.Month, DateTime.DaysInMonth(dtToday.Year, dtToday.Month));
        }
        #endregion

        #region public-property

        /// <summary>
        /// 対象期間：開始日
        /// </summary>
        public DateTime StartDate
        {
            get{ return _StartDate; }
            set 
            { 
                _StartDate = value;
                // Raises only the range callback, not PropertyChanged, so a bound control does not
                // hear of a change made here from code.
                this.OnDateRangeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// 対象期間：終了日
        /// </summary>
        public DateTime EndDate
        {
            get { return _EndDate; }
            set
            {
                _EndDate = value;
                this.OnDateRangeChanged(EventArgs.Empty);
            }
        }
        #endregion

        #region Command

        private ICommand _MoveCurrentCommand;
        /// <summary>
        /// 対象期間：今月
        /// </summary>
        public ICommand MoveCurrentCommand
        {
            get
            {
                if (_MoveCurrentCommand == null)
                    _MoveCurrentCommand = new RelayCommand(
                        parameter =>
                        {
                            // Any exception in the move is caught and dropped, and then no notices
                            // are raised.
                            try
                            {
                                // Resets to the whole current month, however far the range has
                                // been moved.
                                setRangeThisMonth();

                                this.OnPropertyChanged("StartDate");
                                this.OnPropertyChanged("EndDate");
                                this.OnDateRangeChanged(EventArgs.Empty);
                            }
                            catch
                            {
                            }
                        }
                    );

                return _MoveCurrentCommand;
            }
        }

        private ICommand _MovePrevCommand;
        /// <summary>
        /// 対象期間：前月へ移動
        /// </summary>
        public ICommand MovePrevCommand
        {
            get
            {
                if (_MovePrevCommand == null)
                    _MovePrevCommand = new RelayCommand(
                        parameter =>
                        {
                            try
                            {
                                // The new end is the day before the current start: for a range of
                                // the 1st to the 31st of March, the end becomes the last day of
                                // February and the start the 1st of February; from a start on the
                                // 15th, the end becomes the 14th and the start the 1st of the
                                // month before.
                                DateTime dt = _StartDate.AddMonths(-1);

                                _EndDate = _StartDate.AddDays(-1);
                                _StartDate = new DateTime(dt.Year, dt.Month, 1);

                                this.OnPropertyChanged("StartDate");
                                this.OnPropertyChanged("EndDate");
                                this.OnDateRangeChanged(EventArgs.Empty);
                            }
                            catch
                            {
                            }
                        }
                    );

                return _MovePrevCommand;
            }
        }

        private ICommand _MoveNextCommand;
        /// <summary>
        /// 現在有効な期間の次の月(1ヶ月後)を指す期間を設定する
        /// </summary>
        public ICommand MoveNextCommand
        {
            get
            {
                if (_MoveNextCommand == null)
                    _MoveNextCommand = new RelayCommand(
                        parameter =>
                        {
                            try
                            {
                                // The new start is the day after the current end and the new end
                                // is the last day of the month after the end's month: from an end
                                // of 31 January, AddMonths gives the last day of February, so the
                                // range becomes all of February.
                                DateTime dt = _EndDate.AddMonths(1);

                                _StartDate = _EndDate.AddDays(1);
                                _EndDate = new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month));

                                this.OnPropertyChanged("StartDate");
                                this.OnPropertyChanged("EndDate");
                                this.OnDateRangeChanged(EventArgs.Empty);
                            }
                            catch
                            {
                            }
                        }
                    );

                return _MoveNextCommand;
            }
        }

        #endregion
    }
}
