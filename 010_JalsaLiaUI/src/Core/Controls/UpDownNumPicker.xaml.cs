/*
 * A numeric up/down control in which a scroll bar and a text box both edit the bound integer
 * Value. Scroll-bar moves and the Up/Down keys add or subtract Interval and pass the result
 * through LimitRange. Typed text is cleaned, parsed and written to Value. The shared _canOperate
 * flag stops the control's own writes back to the scroll bar or text box from re-entering the
 * handler that made them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalsaLia.UI.Core.Controls
{
    public partial class UpDownNumPicker : UserControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(int), typeof(UpDownNumPicker), new FrameworkPropertyMetadata((int)1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty ToggleProperty =
            DependencyProperty.Register("Toggle", typeof(bool), typeof(UpDownNumPicker), new FrameworkPropertyMetadata((bool)false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty RangeMinProperty =
            DependencyProperty.Register("RangeMin", typeof(int), typeof(UpDownNumPicker), new FrameworkPropertyMetadata((int)100, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty RangeMaxProperty =
            DependencyProperty.Register("RangeMax", typeof(int), typeof(UpDownNumPicker), new FrameworkPropertyMetadata((int)1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register("Interval", typeof(int), typeof(UpDownNumPicker), new FrameworkPropertyMetadata((int)1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// This is false only while a handler writes to scrollBar.Value or the text box. Those
        /// writes raise the same change event again, and the flag makes that nested call do
        /// nothing.
        /// </summary>
        private bool _canOperate;
        /// <summary>
        /// These assignments replace the registered metadata defaults, so a new instance starts
        /// with range 1 to 100, step 1 and a scroll bar 18 wide. InitializeComponent must run first
        /// because UpDownWidth writes to the scrollBar element it creates.
        /// </summary>
        public UpDownNumPicker()
        {
            InitializeComponent();
            UpDownWidth = 18;
            RangeMin = 1;
            RangeMax = 100;
            Interval = 1;
            _canOperate = true;
        }
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        public bool Toggle
        {
            get { return (bool)GetValue(ToggleProperty); }
            set { SetValue(ToggleProperty, value); }
        }
        public int RangeMin
        {
            get { return (int)GetValue(RangeMinProperty); }
            set { SetValue(RangeMinProperty, value); }
        }
        public int RangeMax
        {
            get { return (int)GetValue(RangeMaxProperty); }
            set { SetValue(RangeMaxProperty, value); }
        }
        public int Interval
        {
            get { return (int)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }
        public double UpDownWidth
        {
            get { return this.scrollBar.Width; }
            set { this.scrollBar.Width = value; }
        }

        /// <summary>
        /// Out-of-range values jump to an end of the range rather than wrapping by the overshoot.
        /// With range 1 to 100, 101 gives 100, or 1 when Toggle is true; 0 gives 1, or 100 when
        /// Toggle is true.
        /// </summary>
        private int LimitRange(int value)
        {
            if (value < RangeMin)
            {
                return this.Toggle ? RangeMax : RangeMin;
            }
            if (value > RangeMax)
            {
                return this.Toggle ? RangeMin : RangeMax;
            }
            return value;
        }

        private void ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_canOperate)
            {
                _canOperate = false;
                // Each scroll change counts as whole steps of Interval. With old 0, new -1, Value
                // 5 and Interval 2, the result is 5 + 1 * 2 = 7 before limiting.
                this.Value = LimitRange((int)(this.Value + (int)(e.OldValue - e.NewValue) * Interval));
                // Resetting to 0 lets every later click yield a fresh one-step difference. This
                // assignment raises ValueChanged again, which the cleared flag ignores.
                this.scrollBar.Value = 0;
                _canOperate = true;
            }
        }
        private void UDTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_canOperate)
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    string srcString = textBox.Text;
                    // Everything but digits and minus signs is dropped, and the minus signs
                    // collapse into one leading sign: "1-2a" becomes "-12".
                    System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[^-0-9]");
                    string dstString = regex.Replace(srcString, string.Empty);
                    if (dstString.IndexOf("-") != -1)
                        dstString = "-" + dstString.Replace("-", string.Empty);
                    int dstNum;
                    int primevalVal = this.Value;
                    // Text that still fails to parse, such as an empty box, a lone "-" or a number
                    // beyond the int range, falls back to RangeMin.
                    int retVal = int.TryParse(dstString, out dstNum) ? dstNum : this.RangeMin;
                    dstNum = retVal;
                    if (primevalVal != retVal)
                    {
                        this.Value = dstNum;
                    }
                    // The box is rewritten only when it differs from the canonical digits, so
                    // "007" becomes "7". The flag stops that write from running this handler
                    // again.
                    if (srcString != dstNum.ToString("D"))
                    {
                        _canOperate = false;
                        textBox.Text = dstNum.ToString("D");
                        _canOperate = true;
                    }
                }
            }
        }

        private void UDTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // Only the box named UDTextBox reacts, and only to Up and Down.
                if (textBox.Name == "UDTextBox")
                {
                    switch (e.Key)
                    {
                        case Key.Up:
                            this.Value = LimitRange(this.Value + this.Interval);
                            break;
                        case Key.Down:
                            this.Value = LimitRange(this.Value - this.Interval);
                            break;
                    }
                }
            }
        }
    }
}
