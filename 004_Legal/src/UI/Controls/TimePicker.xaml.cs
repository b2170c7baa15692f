/*
 * Time entry control that stores a text time in SelectedTime and keeps it in sync with the integer
 * Hours and Minutes properties. Writing SelectedTime normalizes it with GetFixTimeString, raises
 * it to MinTime if it is lower, and splits it into Hours and Minutes. Writing Hours or Minutes
 * formats them back into SelectedTime, which runs the normalization again, so out-of-range steps
 * wrap. The cycle ends once a write leaves a value unchanged, because WPF raises no change
 * callback in that case. Arrow keys and a scroll bar step the hour or minute part chosen by the
 * caret, and the focus handlers select that part and tidy the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Input;

namespace Legal.UI.Controls
{
    // TimePicker.xaml の相互作用ロジック
    public partial class TimePicker : UserControl
    {
        public TimePicker()
        {
            InitializeComponent();
        }

        #region className TimePickerプロパティ
        /************************************************************/
        public static readonly DependencyProperty SelectedTimeProperty =
            DependencyProperty.Register("SelectedTime", typeof(string), typeof(TimePicker),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnSelectedTimeChanged)));

        /// <summary>
        /// Binds two-way by default and defaults to an empty string, which reads as 0 hours and 0
        /// minutes.
        /// </summary>
        public string SelectedTime
        {
            get { return (string)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }
        private static void OnSelectedTimeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) 
        {
            TimePicker control = (obj as TimePicker);
            if (control != null)
            {
                int hoursVal = 0;
                int minutesVal = 0;
                // Normalized first, so MinTime is compared against a valid HH:mm string.
                string time = GetFixTimeString(e.NewValue as string);

                //「到着指定」
                //　最低限着指定で設定した時刻を下回らないようにする。　Return用
                if (!string.IsNullOrEmpty(control.MinTime) && !string.IsNullOrEmpty(time))
                {
                    // MinTime is parsed as given, without normalizing; the comparison happens only
                    // when both the minimum and the value are non-empty.
                    DateTime minTime = DateTime.Parse(control.MinTime);
                    DateTime newTime = DateTime.Parse(time);
                    if (minTime > newTime)
                    {
                        // For example, a MinTime of 09:00 and an input of 08:30 give 09:00.
                        time = control.MinTime;
                    }
                }

                //文字列修正
                DateTime dt = DateTime.Today;
                DateTime realTime;
                // Today's date is put in front so TryParse reads the text as a time of day; empty
                // text parses as midnight, and a failed parse leaves Hours and Minutes at 0.
                string str = dt.Year.ToString() + "/" + dt.Month.ToString() + "/" + dt.Day.ToString() + " "; //共通
                if (DateTime.TryParse(str + time, out realTime))
                {
                    hoursVal = realTime.Hour;
                    minutesVal = realTime.Minute;
                }
                // Setting Hours first fires OnTimeChanged with the old Minutes, so SelectedTime
                // briefly holds that mix; setting Minutes then writes the final HH:mm, so typed
                // "1:5 pm" ends as 13:05.
                control.Hours = hoursVal;
                control.Minutes = minutesVal;
            }
        }
        /************************************************************/
        #endregion

        #region "■ class TimePicker 最低限着指定"
        /************************************************************/
        public static readonly DependencyProperty MinTimeProperty =
           DependencyProperty.Register("MinTime", typeof(string), typeof(TimePicker),
               new UIPropertyMetadata("00:00", new PropertyChangedCallback(OnMinTimeChanged)));

        /// <summary>
        /// Defaults to 00:00, which lets any time through.
        /// </summary>
        public string MinTime
        {
            get { return (string)GetValue(MinTimeProperty); }
            set { SetValue(MinTimeProperty, value); }
        }
        private static void OnMinTimeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) 
        {
            TimePicker control = (obj as TimePicker);
            if (control != null)
            {
                string minTime = GetFixTimeString(e.NewValue as string);
                // Only raises the value: a minimum later than the current time replaces it, and an
                // earlier minimum leaves it alone; for example, SelectedTime 08:00 with a new
                // MinTime of "9:00" becomes 09:00.
                if (!string.IsNullOrEmpty(minTime) && !string.IsNullOrEmpty(control.SelectedTime))
                {
                    DateTime dt1 = DateTime.Parse(minTime);
                    DateTime dt2 = DateTime.Parse(control.SelectedTime); //コントロールの設定値
                    if (dt1 > dt2)
                    {
                        control.SelectedTime = minTime;
                    }
                }
            }
        }
        /************************************************************/
        #endregion class TimePicker 最低限着指定

        #region className TimePickerプロパティ
        /*************************************************************/
        public static readonly DependencyProperty HoursProperty =
            DependencyProperty.Register("Hours", typeof(int), typeof(TimePicker),
                new UIPropertyMetadata(0, new PropertyChangedCallback(OnTimeChanged)));

        /// <summary>
        /// Not clamped here; values such as 24 or -1 are wrapped when they are written back through
        /// SelectedTime.
        /// </summary>
        public int Hours
        {
            get { return (int)GetValue(HoursProperty); }
            set { SetValue(HoursProperty, value); }
        }
        public static readonly DependencyProperty MinutesProperty =
            DependencyProperty.Register("Minutes", typeof(int), typeof(TimePicker),
                new UIPropertyMetadata(0, new PropertyChangedCallback(OnTimeChanged)));

        public int Minutes
        {
            get { return (int)GetValue(MinutesProperty); }
            set { SetValue(MinutesProperty, value); }
        }
        private static void OnTimeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) 
        {
            TimePicker control = (obj as TimePicker);
            if (control != null)
            {
                // ToString("00") keeps the minus sign, so Minutes -1 gives "00:-01", and
                // GetFixTimeString turns the -1 into 59, giving 00:59 without borrowing from the
                // hour.
                control.SelectedTime = control.Hours.ToString("00") + ":" + control.Minutes.ToString("00");
            }
        }
        /*************************************************************/
        #endregion

        #region 共通処理
        /************************************************************/
        /// <summary>
        /// 時間の正当性チェックと変換
        /// </summary>
        /// <param name="time">時間</param>
        /// <returns>変換結果</returns>
        private static string GetFixTimeString(string time)
        {
            if (!string.IsNullOrEmpty(time))
            {
                int h = 0; //hour
                int m = 0; //minutes
                // Uppercased so that am and pm markers are found in either case.
                time = time.Trim().ToUpper();
                bool isPm = false; //PM区分
                bool isAm = false; //AM区分

                // 午前・午後判定
                if (time.IndexOf("AM") >= 0)
                {
                    // The marker is removed wherever it stands, so both "3pm" and "pm 3" leave
                    // "3".
                    time = time.Remove(time.IndexOf("AM"), 2).Trim();
                    isAm = true;
                }
                if (time.IndexOf("PM") >= 0)
                {
                    time = time.Remove(time.IndexOf("PM"), 2).Trim();
                    isPm = true;
                }

                //「:(コロン)」判定
                if (time.IndexOf(":") > 0)
                {
                    int v = 0;
                    // A side that cannot be parsed keeps 0; text after a second colon makes the
                    // minutes fail to parse.
                    if (int.TryParse(time.Substring(0, time.IndexOf(":")), out v))
                        h = v;
                    // A trailing colon with no minutes, as in "7:", leaves the minutes at 0.
                    if (time.Length - time.IndexOf(":") - 1 > 0
                        && int.TryParse(time.Substring(time.IndexOf(":") + 1, time.Length - time.IndexOf(":") - 1), out v))
                        m = v;
                }
                else
                {
                    // Without a colon, or with one at index 0, the whole string is read as hours,
                    // so "930" is hour 930.
                    int v = 0;
                    if (int.TryParse(time, out v))
                        h = v;
                }

                //時刻変換
                if (isPm && h < 12) h += 12;
                // With PM, hours below 12 gain 12, and with AM, hour 12 becomes 0: "1:5 pm" gives
                // 13:05 and "12 am" gives 00:00.
                if (isAm && h == 12) h = 0;
                // Hours wrap modulo 24, so 930 becomes 18 and 24 becomes 0; any negative hour
                // becomes 23.
                while (h >= 24)
                {
                    h -= 24; //0時に戻す。
                }
                if (h < 0) 
                    h = 23;

                // Minutes do not wrap arithmetically: any value above 59 becomes 0 and any
                // negative becomes 59.
                if (m > 59) 
                    m = 0;
                if (m < 0) 
                    m = 59;

                return h.ToString("00") + ":" + m.ToString("00");
            }
            // Null or empty input yields an empty string.
            return "";
        }

        //being selected by mouse clicking
        /// <summary>
        /// being selected by mouse clicking
        /// </summary>
        private void ChangeSelect()
        {
            // Minute mode selects from just after the colon to the end and hour mode selects
            // everything before the colon; text without a colon is fully selected and the mode
            // resets to hour.
            if (TimeBox.Text.IndexOf(":") >= 0) //中にコロンが入っていれば
            {
                if (changeMode == "minute")
                {
                    TimeBox.SelectionStart = TimeBox.Text.IndexOf(":") + 1;
                    TimeBox.SelectionLength = TimeBox.Text.Length - TimeBox.Text.IndexOf(":");
                }
                else
                {
                    TimeBox.SelectionStart = 0;
                    TimeBox.SelectionLength = TimeBox.Text.IndexOf(":");
                }
            }
            else
            {
                changeMode = "hour";
                TimeBox.SelectAll();
            }
        }

        /// <summary>
        /// Set while the scroll bar handler runs, so resetting the bar to 0 does not step the time
        /// a second time.
        /// </summary>
        bool changing = false;
        /// <summary>
        /// Either "hour" or "minute"; it is read from the caret before each step and used by
        /// ChangeSelect to choose the highlighted part.
        /// </summary>
        string changeMode = "hour";
        private string GetModeFromCursor() //Up or Down
        {
            // Minute mode applies only when the caret is strictly after the colon; a caret right
            // before the colon still counts as hour.
            if (TimeBox.Text.IndexOf(":") >= 0 && TimeBox.SelectionStart > TimeBox.Text.IndexOf(":"))
            {
                return "minute";
            }
            else
            {
                return "hour";
            }
        }

        // Up Down Key to set value
        private void TimeBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox != null && textbox.Name == "TimeBox")
            {
                changeMode = GetModeFromCursor();
                switch (e.Key)
                {
                    case Key.Up:
                        // Pushes the typed text through SelectedTime first, so the step starts
                        // from normalized Hours and Minutes rather than stale values.
                        SelectedTime = textbox.Text;
                        if (changeMode == "minute")
                        {
                            // For example, 10:59 plus one minute gives 10:00, because minutes wrap
                            // on their own without carrying into the hour.
                            Minutes += 1;
                        }
                        else
                        {
                            Hours += 1;
                        }
                        e.Handled = true;
                        ChangeSelect();
                        break;
                    case Key.Down:
                        SelectedTime = textbox.Text;
                        if (changeMode == "minute")
                        {
                            Minutes -= 1;
                        }
                        else
                        {
                            // From hour 00, this step goes to 23.
                            Hours -= 1;
                        }
                        e.Handled = true;
                        ChangeSelect();
                        break;
                    case Key.Right:
                        // Left and Right switch the part being edited instead of moving the caret,
                        // because the key is marked handled.
                        changeMode = "minute";
                        e.Handled = true;
                        ChangeSelect();
                        break;
                    case Key.Left:
                        changeMode = "hour";
                        e.Handled = true;
                        ChangeSelect();
                        break;
                }
            }
        }

        // Textbox got focus then select
        private void TimeBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox != null && textbox.Name == "TimeBox")
            {
                ChangeSelect();
            }
        }

        private void TimeBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox != null && textbox.Name == "TimeBox")
            {
                string str = GetFixTimeString(textbox.Text);
                // Midnight is shown as an empty box, so 00:00 and blank input are treated alike
                // and SelectedTime becomes empty.
                if (str == "00:00" || string.IsNullOrEmpty(str))
                {
                    textbox.Text = "";
                }
                else
                {
                    textbox.Text = GetFixTimeString(textbox.Text);
                }
                SelectedTime = textbox.Text;
            }
        }

        private void ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!changing)
            {
                changing = true;
                // Focus moves to the text box first so that its caret decides which part changes.
                TimeBox.Focus();
                SelectedTime = TimeBox.Text;
                // OldValue minus NewValue, so a move from 0 to -1 adds 1 and a move from 0 to 1
                // subtracts 1.
                int difference = (int)(e.OldValue - e.NewValue);

                changeMode = GetModeFromCursor();
                if (difference != 0)
                {
                    if (changeMode == "minute")
                    {
                        Minutes += difference;
                    }
                    else
                    {
                        Hours += difference;
                    }
                    ChangeSelect();
                }
                e.Handled = true;
                // Resetting to 0 makes every step measured from 0, and the changing flag keeps
                // this reset from counting as another move.
                scrollBar.Value = 0;
                changing = false;
            }
        }
        /************************************************************/
        #endregion
    }
}
