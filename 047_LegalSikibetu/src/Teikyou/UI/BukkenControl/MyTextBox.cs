/*
 * A TextBox whose caret is driven from the bindable SelectPosition value rather than the keyboard.
 * Key events are marked handled, and every text change moves SelectionStart to that position,
 * shifted to allow for separators shown in the text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Legal.Sikibetu.Teikyou.UI.BukkenControl
{
    public class MyTextBox : System.Windows.Controls.TextBox
    {


        /// <summary>
        /// Marking the event handled before the base call means handlers that skip handled events,
        /// here and further along the route, do not act on the key; OnPreviewKeyDown does the same
        /// for the tunnelling event.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            e.Handled = true;
            base.OnKeyDown(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
           
            e.Handled = true;
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Converts a position counted without separators into one in text where each
        /// three-character group is followed by a three-character separator: 0–2 stay, 3–5 gain 3,
        /// 6–8 gain 6 and 9–12 gain 9, so 4 becomes 7; values outside 0–12 pass through unchanged.
        /// </summary>
        private int GetTextIndex(int position)
        {
            var index = position;
            if (!(0 <= index && index <= 2))
            {
                if (3 <= index && index <= 5)
                {
                    index += 3;
                }
                else if (6 <= index && index <= 8)
                {
                    index += 6;
                }
                else if (9 <= index && index <= 12)
                {
                    index += 9;
                }
            }
            return index;
        }

        string _Text = string.Empty;
        protected override void OnTextChanged(TextChangedEventArgs e)
        {

            base.OnTextChanged(e);

            //ハイフン込みの位置にカーソルを移す。
            int mypos = GetTextIndex(SelectPosition);

            // SelectionStart rejects negative values, so anything below zero becomes the start of
            // the text.
            if (mypos < 0)
            {
                mypos = 0;
            }


            SelectionStart = mypos;


            this.Focus();
            _Text = this.Text;
        }

        public int SelectPosition
        {
            get
            {
                // Any failure to convert the stored value yields 0 instead of an exception.
                try
                {
                    return System.Convert.ToInt32(GetValue(SelectPositionProperty));
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                SetValue(SelectPositionProperty, value);
            }
        }

        public static readonly DependencyProperty SelectPositionProperty =
           DependencyProperty.Register("SelectPosition", typeof(int), typeof(MyTextBox));



    }
}
