/*
 * Holds a date range for a picker control, derived from a key date, a unit (year, month, week or
 * day), a count of units and a direction. Changing the unit, count or direction, or moving the key
 * date with the previous, current or next command, calls justify. justify rebuilds Start and End
 * from the key date and then raises change notifications for every bound property. Setting Start
 * or End directly also moves the key date, but the range is not re-derived. The settings command
 * edits a clone in a dialog and copies it back when accepted, and the state round-trips through a
 * key-value bag as strings.
 */
using System;
using System.Windows.Input;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util;

namespace JalsaLia.UI.Controls
{
    /// <summary>
    /// DateRangePickerのビューモデル
    /// </summary>
    public class DateRangePickerVM : VMBase, IKVBagConvert
    {
        #region SERIALIZATION_HELPER

        /// <summary>
        /// Key names shared by ToKVBag and FromKVBag. Renaming one means existing bags no longer
        /// supply that entry, and FromKVBag then uses its default.
        /// </summary>
        private static class TAG
        {
            public const string SPAN = "span";
            public const string KEYDATE = "keydate";
            public const string START = "start";
            public const string END = "end";
            public const string RANGED = "ranged";
            public const string INTERVAL = "interval";
            public const string DIRECTION = " direction";
        }

        #endregion
        #region Constructor

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public DateRangePickerVM()
        {
            this.Name = "期間";
            // The key date anchors justify. Interval 1 makes every offset zero, so whatever the
            // direction, the initial range is GetMonthHead to GetMonthTail of this date under the
            // default month unit.
            _keyDate = DateUtility.GetNow();

            justify();
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 期間範囲の単位
        /// </summary>
        public DateRangeSpan Span
        {
            get { return _span; }
            set
            {
                // Only a real change re-derives the range. Assigning the same unit keeps a Start
                // or End that was set directly.
                if (_span != value)
                {
                    _span = value;
                    justify();
                }
            }
        }
        /// <summary>
        /// 指定範囲を有効とするかどうか
        /// </summary>
        public bool Ranged
        {
            get { return _ranged; }
            set
            {
                // Raises only its own notification. canMove reads this flag, so turning it off
                // disables the previous, current and next commands.
                _ranged = value;
                this.OnPropertyChanged("Ranged");
            }
        }

        /// <summary>
        /// 期間の開始日
        /// </summary>
        public DateTime Start
        {
            get { return _range.Start; }
            set
            {
                _range.Start = value;
                // Pulls End up when it would fall before the new Start, so Start <= End always
                // holds. The key date follows Start, but justify is not called, so the range stays
                // as typed until the unit, count, direction or a move re-derives it.
                if (_range.End < value) _range.End = value;
                _keyDate = value;
                notifyChanged();
            }
        }
        /// <summary>
        /// 期間の終了日
        /// </summary>
        public DateTime End
        {
            get { return _range.End; }
            set
            {
                _range.End = value;
                // Mirror of the Start setter: Start is pulled down so it never exceeds End, and
                // the key date follows End.
                if (_range.Start > value) _range.Start = value;
                _keyDate = value;
                notifyChanged();
            }
        }
        /// <summary>
        /// 期間数
        /// </summary>
        public int Interval
        {
            get { return _interval; }
            set
            {
                // No range check is done here, and the range is re-derived at once. For example,
                // Interval 3 with the month unit makes justify cover three months.
                _interval = value;
                justify();
            }
        }
        /// <summary>
        /// 期間移動の方向
        /// </summary>
        public DateRangeDirection Direction
        {
            get { return _direction; }
            set
            {
                _direction = value;
                justify();
            }
        }

        /// <summary>
        /// 後退ボタンイメージ
        /// </summary>
        public string BackImage { get { return IconImage.Common.GetCustomImage("Back").Master; } }

        /// <summary>
        /// 前進ボタンイメージ
        /// </summary>
        public string NextImage { get { return IconImage.Common.GetCustomImage("Next").Master; } }

        public string GearImage { get { return IconImage.Common.GetCustomImage("Gear").Master; } }

        /// <summary>
        /// 期間単位が年かどうか
        /// </summary>
        public bool IsYearSpan
        {
            get => _span == DateRangeSpan.Year;
            // The assigned value is ignored, so any assignment selects the year unit and Span
            // re-derives the range. The other unit flags and the direction flags behave the same
            // way.
            set => Span = DateRangeSpan.Year;
        }

        /// <summary>
        /// 期間単位が月かどうか
        /// </summary>
        public bool IsMonthSpan
        {
            get => _span == DateRangeSpan.Month;
            set => Span = DateRangeSpan.Month;
        }

        /// <summary>
        /// 期間単位が週かどうか
        /// </summary>
        public bool IsWeekSpan
        {
            get => _span == DateRangeSpan.Week;
            set => Span = DateRangeSpan.Week;
        }

        /// <summary>
        /// 期間単位が日かどうか
        /// </summary>
        public bool IsDaySpan
        {
            get => _span == DateRangeSpan.Day;
            set => Span = DateRangeSpan.Day;
        }

        /// <summary>
        /// 方向が後進かどうか
        /// </summary>
        public bool IsBackwardDirection
        {
            get => _direction == DateRangeDirection.Backward;
            set => Direction = DateRangeDirection.Backward;
        }

        /// <summary>
        /// 方向が前進かどうか
        /// </summary>
        public bool IsForwardDirection
        {
            get => _direction == DateRangeDirection.Forward;
            set => Direction = DateRangeDirection.Forward;
        }

        /// <summary>コマンドキー群</summary>
        public UIRelayCommand MovePreviousCommand
        {
            get
            {
                // 見た目の情報
                var vis = new CommandVisualContext();
                vis.Title = "前へ";
                vis.Description = "過去の日時に戻る";
                vis.ToolTip = vis.Description;
                var ip = IconImage.Common.GetCustomImage("Back");
                if (ip != null)
                {
                    vis.ActiveImage = ip.Master;
                    vis.DisabledImage = ip.Mono;
                }

                // Obtained from the shared command set under the MovePrevious key, with canMove
                // deciding whether it can run.
                return _cmdSet.GetCommand("MovePrevious", onMovePrevious, canMove);
            }
        }
        private void onMovePrevious(object par)
        {
            // Steps the key date back by one whole range: Interval units of the current span, with
            // a week counted as 7 days. For example, the week unit with Interval 2 moves back 14
            // days, and justify then rebuilds Start and End around the new key date.
            switch (_span)
            {
                case DateRangeSpan.Year: _keyDate = _keyDate.AddYears(-_interval); break;
                case DateRangeSpan.Month: _keyDate = _keyDate.AddMonths(-_interval); break;
                case DateRangeSpan.Week: _keyDate = _keyDate.AddDays(-(7 * _interval)); break;
                case DateRangeSpan.Day: _keyDate = _keyDate.AddDays(-_interval); break;
            }
            justify();
        }

        /// <summary>コマンドキー群</summary>
        public UIRelayCommand MoveCurrentCommand
        {
            get
            {
                // 見た目の情報
                var vis = new CommandVisualContext();
                vis.Title = "現在";
                vis.Description = "現在の日時に戻る";
                vis.ToolTip = vis.Description;
                var ip = IconImage.Common.GetCustomImage("Current");
                if (ip != null)
                {
                    vis.ActiveImage = ip.Master;
                    vis.DisabledImage = ip.Mono;
                }

                return _cmdSet.GetCommand("MoveCurrent", onMoveCurrent, canMove, vis);
            }
        }
        private void onMoveCurrent(object par)
        {
            // Resets the key date to now. justify then rebuilds the range with the current unit,
            // count and direction.
            _keyDate = DateUtility.GetNow();
            justify();
        }

        /// <summary>コマンドキー群</summary>
        public UIRelayCommand MoveNextCommand
        {
            get
            {
                // 見た目の情報
                var vis = new CommandVisualContext();
                vis.Title = "次へ";
                vis.Description = "先の日付に進める";
                vis.ToolTip = vis.Description;
                var ip = IconImage.Common.GetCustomImage("Next");
                if (ip != null)
                {
                    vis.ActiveImage = ip.Master;
                    vis.DisabledImage = ip.Mono;
                }

                return _cmdSet.GetCommand("MoveNext", onMoveNext, canMove);
            }
        }
        private void onMoveNext(object par)
        {
            // Forward counterpart of onMovePrevious. With the month unit and Interval 3, the key
            // date moves three months ahead, so the next justify yields the adjacent three-month
            // block in either direction.
            switch (_span)
            {
                case DateRangeSpan.Year: _keyDate = _keyDate.AddYears(_interval); break;
                case DateRangeSpan.Month: _keyDate = _keyDate.AddMonths(_interval); break;
                case DateRangeSpan.Week: _keyDate = _keyDate.AddDays((7 * _interval)); break;
                case DateRangeSpan.Day: _keyDate = _keyDate.AddDays(_interval); break;
            }
            justify();
        }

        /// <summary>
        /// 要約説明
        /// </summary>
        public string SettingSummary
        {
            get
            {
                string s = _interval.ToString();
                switch (_span)
                {
                    case DateRangeSpan.Year: s = "年表示"; break;
                    case DateRangeSpan.Month: s = "ヶ月表示"; break;
                    case DateRangeSpan.Week: s = "週表示"; break;
                    case DateRangeSpan.Day: s = "日表示"; break;
                }
                // The result is the count followed by the unit label chosen above. For example,
                // Interval 3 with the month unit gives 3ヶ月表示.
                return _interval.ToString() + s;
            }
        }

        #endregion
        #region Private

        /// <summary>期間単位</summary>
        private DateRangeSpan _span = DateRangeSpan.Month;
        /// <summary>指定範囲を有効とするかどうか</summary>
        private bool _ranged = true;
        /// <summary>基準日</summary>
        private DateTime _keyDate = DateTime.Now;
        /// <summary>期間範囲</summary>
        private DateRange _range = new DateRange();
        /// <summary>期間数</summary>
        private int _interval = 1;
        /// <summary>期間方向</summary>
        private DateRangeDirection _direction;
        /// <summary>コマンドセット</summary>
        private UIRelayCommandSet _cmdSet = new UIRelayCommandSet();

        /// <summary>
        /// 移動できるかどうか
        /// </summary>
        private bool canMove(object par)
        {
            // While the range is switched off, all three move commands report that they cannot
            // execute.
            if (!_ranged) return false;
            return true;
        }

        /// <summary>
        /// 調整を行います
        /// </summary>
        private void justify()
        {
            // 基準日と設定から判断して設定
            if (_direction == DateRangeDirection.Backward)
            {
                // Backward: the range ends at the unit holding the key date and reaches Interval-1
                // units earlier. For example, with the month unit, Interval 3 and a key date in
                // May, Start is GetMonthHead of a March date and End is GetMonthTail of the May
                // key date.
                switch (_span)
                {
                    case DateRangeSpan.Year:
                        _range.Start = DateUtility.GetYearHead(_keyDate.AddYears(-(_interval - 1)));
                        _range.End = DateUtility.GetYearTail(_keyDate);
                        break;
                    case DateRangeSpan.Month:
                        _range.Start = DateUtility.GetMonthHead(_keyDate.AddMonths(-(_interval - 1)));
                        _range.End = DateUtility.GetMonthTail(_keyDate);
                        break;
                    case DateRangeSpan.Week:
                        // Weeks step by 7 days. With Interval 2, Start is the week head of the
                        // date 7 days before the key date.
                        _range.Start = DateUtility.GetWeekHead(_keyDate.AddDays(-(7 * (_interval - 1))));
                        _range.End = DateUtility.GetWeekTail(_keyDate);
                        break;
                    case DateRangeSpan.Day:
                        // The day unit uses the key date itself, with no head or tail snapping.
                        // Interval 3 puts Start two days before the key date and End on it.
                        _range.Start = _keyDate.AddDays(-(Interval - 1));
                        _range.End = _keyDate;
                        break;
                }
            }
            else
            {
                // Forward: the range begins at the unit holding the key date and extends
                // Interval-1 units later. For example, with the month unit, Interval 3 and a key
                // date in May, Start is GetMonthHead of May and End is GetMonthTail of a July
                // date.
                switch (_span)
                {
                    case DateRangeSpan.Year:
                        _range.Start = DateUtility.GetYearHead(_keyDate);
                        _range.End = DateUtility.GetYearTail(_keyDate.AddYears(_interval - 1));
                        break;
                    case DateRangeSpan.Month:
                        _range.Start = DateUtility.GetMonthHead(_keyDate);
                        _range.End = DateUtility.GetMonthTail(_keyDate.AddMonths(_interval - 1));
                        break;
                    case DateRangeSpan.Week:
                        _range.Start = DateUtility.GetWeekHead(_keyDate);
                        _range.End = DateUtility.GetWeekTail(_keyDate.AddDays((7 * (_interval - 1))));
                        break;
                    case DateRangeSpan.Day:
                        _range.Start = _keyDate;
                        // Interval 1 gives a single day, with Start and End both equal to the key
                        // date.
                        _range.End = _keyDate.AddDays(_interval - 1);
                        break;
                }
            }

            // Notification comes only after both bounds are written, so bindings read the finished
            // range.
            notifyChanged();
        }

        /// <summary>
        /// 状態独丈の伝達を指示します
        /// </summary>
        private void notifyChanged()
        {
            // Raises every bound property, including the derived unit and direction flags and
            // SettingSummary, because one change to span, count or direction can alter all of
            // them.
            this.OnPropertyChanged("Ranged");
            this.OnPropertyChanged("Start");
            this.OnPropertyChanged("End");
            this.OnPropertyChanged("Interval");

            this.OnPropertyChanged("Span");
            this.OnPropertyChanged("IsYearSpan");
            this.OnPropertyChanged("IsMonthSpan");
            this.OnPropertyChanged("IsWeekSpan");
            this.OnPropertyChanged("IsDaySpan");

            this.OnPropertyChanged("Direction");
            this.OnPropertyChanged("IsForwardDirection");
            this.OnPropertyChanged("IsBackwardDirection");

            this.OnPropertyChanged("SettingSummary");
        }

        /// <summary>
        /// ShowSettingコマンドを取得します
        /// </summary>
        public ICommand ShowSettingCommand
        {
            get
            {
                var vis = CommandVisualContext.Create("ShowSetting", "設定", "期間設定を行います", null);
                // The key held in the visual context is reused as the command-set key.
                return _cmdSet.GetCommand(vis.Key, onShowSetting, canShowSetting, vis);
            }
        }
        private void onShowSetting(object par)
        {
            DateRangePickerSettingDialog dlg = new DateRangePickerSettingDialog();
            // The dialog edits a clone. A false or null result leaves this instance untouched, and
            // only a true result copies the edited values back.
            DateRangePickerVM vm = this.GetClone();
            dlg.DataContext = vm;
            bool? res = dlg.ShowDialog();
            if (res == true) this.CopyFrom(vm);
        }
        private bool canShowSetting(object par)
        {
            return true;
        }

        #endregion
        #region Public

        /// <summary>
        /// Clone
        /// </summary>
        public DateRangePickerVM GetClone()
        {
            // The new instance's constructor first derives a range from now, and CopyFrom then
            // overwrites it with this instance's state.
            DateRangePickerVM vm = new DateRangePickerVM();
            vm.CopyFrom(this);
            return vm;
        }

        /// <summary>
        /// コピー
        /// </summary>
        public void CopyFrom(DateRangePickerVM other)
        {
            // A null source is ignored and the current state is kept.
            if (other == null) return;

            // Bounds are copied as stored and justify is not called, so a range set directly
            // through Start or End survives the copy. Ranged and Name stay as they were on this
            // instance.
            _range.Start = other.Start;
            _range.End = other.End;
            _interval = other.Interval;
            _span = other.Span;
            _direction = other.Direction;
            _keyDate = other._keyDate;

            notifyChanged();
        }

        #endregion
        #region IKVBagConvert メンバ

        /// <summary>
        /// FromKVBag
        /// </summary>
        public void FromKVBag(IKVBag kvb)
        {
            // A null bag leaves every field unchanged.
            if (kvb == null) return;

            // The second argument of each CastUtility call supplies the value used for a missing
            // entry: Ranged off, key date today, interval 1.
            _ranged = CastUtility.ToBool(kvb[TAG.RANGED], false);
            _keyDate = CastUtility.ToDateTime(kvb[TAG.KEYDATE], DateTime.Today);
            // Read after _keyDate because the fallback bounds are computed from it.
            _range.Start = CastUtility.ToDateTime(kvb[TAG.START], DateUtility.GetMonthHead(_keyDate));
            _range.End = CastUtility.ToDateTime(kvb[TAG.END], DateUtility.GetMonthTail(_keyDate));
            _interval = CastUtility.ToInt(kvb[TAG.INTERVAL], 1);
            // A blank unit falls back to Month. Any other text must be an enum member name or
            // number, or Enum.Parse throws ArgumentException.
            if (StringUtility.IsBlank(kvb[TAG.SPAN]))
            {
                _span = DateRangeSpan.Month;
            }
            else
            {
                _span = (DateRangeSpan)Enum.Parse(typeof(DateRangeSpan), kvb[TAG.SPAN]);
            }
            // A blank direction falls back to Backward. Loaded bounds are kept as read, since
            // justify is not run and no change notification is raised here.
            if (StringUtility.IsBlank(kvb[TAG.DIRECTION]))
            {
                _direction = DateRangeDirection.Backward;
            }
            else
            {
                _direction = (DateRangeDirection)Enum.Parse(typeof(DateRangeDirection), kvb[TAG.DIRECTION]);
            }
        }

        /// <summary>
        /// ToKVBag
        /// </summary>
        public IKVBag ToKVBag()
        {
            // Every value is stored as a string. Dates use DateTime.ToString in the current
            // culture's format, and FromKVBag reads them back through CastUtility.ToDateTime.
            IKVBag kvb = new KVBag();
            kvb.SetValue(TAG.RANGED, this.Ranged.ToString());
            kvb.SetValue(TAG.KEYDATE, _keyDate.ToString());
            kvb.SetValue(TAG.START, _range.Start.ToString());
            kvb.SetValue(TAG.END, _range.End.ToString());
            // Enums are written by member name, which Enum.Parse in FromKVBag accepts.
            kvb.SetValue(TAG.SPAN, _span.ToString());
            kvb.SetValue(TAG.INTERVAL, _interval.ToString());
            kvb.SetValue(TAG.DIRECTION, _direction.ToString());
            return kvb;
        }

        #endregion
    }
}
