/*
 * Lets the user enter a year and month as "yyyy/MM" text and exposes the result as the two-way
 * bindable SelectedDate. GetFixDate turns the typed text into a date when focus leaves the box,
 * when Up or Down is pressed, or when the scroll bar moves. Up, Down and the scroll bar then step
 * the date by months. Each change of SelectedDate rewrites the box text through the
 * property-changed callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace JalsaLia.UI.Core.Controls
{
    /// <summary>
    ///  year/month pick 컨트롤
    /// </summary>
    public partial class MonthPicker : UserControl
    {
        public MonthPicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 날짜
        /// </summary>
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register("SelectedDate", typeof(DateTime), typeof(MonthPicker),
                new FrameworkPropertyMetadata(DateTime.Today, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedDateChanged));
        /// <summary>
        /// Gets or sets SelectedDate.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return (DateTime)this.GetValue(SelectedDateProperty); }
            set { this.SetValue(SelectedDateProperty, value); }
        }

        /// <summary>
        ///  Dependency Property 값 변경 
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="e"></param>
        private static void OnSelectedDateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Shows year and two-digit month, e.g. 2024-03-15 as "2024/03"; the day is dropped.
            var c = obj as MonthPicker;
            if (c != null)
            {
                var date = (DateTime)e.NewValue;
                c.MonthBox.Text = date.Year.ToString() + "/" + date.Month.ToString("00");
            }
        }

        /// <summary>
        /// 입력한 날짜의 올바른 날짜를 판
        /// </summary>
        /// <param name="date">입력한 날짜</param>
        /// <returns>결과</returns>
        static DateTime GetFixDate(string date)
        {
            if (!string.IsNullOrEmpty(date))
            {
                var yearString = string.Empty;
                var monthString = string.Empty;
                date = date.Trim().ToUpper();

                // 입력한 문자열 분석 
                if (date.IndexOf("/") > 0)
                {
                    yearString = date.Substring(0, date.IndexOf("/"));
                    monthString = date.Substring(date.IndexOf("/") + 1);
                    if (monthString.IndexOf("/") > 0)
                    {
                        monthString = monthString.Substring(0, monthString.IndexOf("/"));
                    }
                }
                else
                {
                    yearString = DateTime.Today.Year.ToString();
                    monthString = date;
                }

                var month = 0;
                if (!int.TryParse(monthString, out month))
                    month = DateTime.Today.Month;

                if(month > 12)
                    month = 12;
                if(month < 1)
                    month = 1;

                DateTime result;
                // If the year part does not parse, e.g. "abcd/3", the current year is used with
                // the clamped month.
                if(DateTime.TryParse(yearString + "/" + month.ToString() + "/1", out result))
                    return result;

                return new DateTime(DateTime.Today.Year, month, 1);
            }

            return new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        }

        /// <summary>
        /// 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MonthBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var b = sender as TextBox;
            if (b != null)
            {
                if (b.Name == "MonthBox")
                {
                    if (e.Key == System.Windows.Input.Key.Up)
                    {
                        // Parses the text first so typed but uncommitted input is the base of the
                        // step, e.g. 2023/12 steps to 2024/01.
                        SelectedDate = GetFixDate(b.Text);
                        SelectedDate = SelectedDate.AddMonths(1);
                        this.MonthBox.SelectAll();
                        // Marks the key handled so the box does not act on Up itself.
                        e.Handled = true;
                        return;
                    }

                    if (e.Key == System.Windows.Input.Key.Down)
                    {
                        SelectedDate = GetFixDate(b.Text);
                        SelectedDate = SelectedDate.AddMonths(-1);
                        this.MonthBox.SelectAll();
                        e.Handled = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 이벤트 처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MonthBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var b = sender as TextBox;
            if (b != null)
            {
                if (b.Name == "MonthBox")
                {
                    this.SelectedDate = GetFixDate(b.Text);
                    // Reformats explicitly because the callback does not run when the parsed date
                    // equals the current SelectedDate, e.g. typing "3" while 2024/03 is already
                    // selected.
                    b.Text = this.SelectedDate.Year.ToString() + "/" + this.SelectedDate.Month.ToString("00");
                }
            }
        }

        /// <summary>
        /// Set while the scroll handler runs, so the reset of the bar to 0 re-enters without
        /// stepping again.
        /// </summary>
        private bool changing;

        /// <summary>
        /// 이벤트 처리〉처리
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!this.changing)
            {
                this.changing = true;
                this.MonthBox.Focus();
                this.SelectedDate = GetFixDate(this.MonthBox.Text);
                // Old minus new: moving from 0 to -1 gives +1, one month forward.
                var val = (int)(e.OldValue - e.NewValue);
                if (val != 0)
                {
                    this.SelectedDate = this.SelectedDate.AddMonths(val);
                    this.MonthBox.SelectAll();
                }

                e.Handled = true;
                // Reset so the next move is measured from zero; the ValueChanged this raises is
                // ignored by the flag.
                scrollBar.Value = 0;
                this.changing = false;
            }
        }
    }
}
