/*
 * Extends the toolkit DatePicker with a blank watermark, an F4 shortcut that opens the drop-down,
 * Japanese-calendar date text, and a restyled calendar whose day cells are colored by
 * BackgroundConverter. The constructor does all the wiring: it hooks the focus events, swaps the
 * toolkit's string resource manager, and builds styles in code for the inner text box, the day
 * buttons and the calendar. The inner DatePickerTextBox exists only after the template is applied,
 * so it is found by walking the visual tree on first focus and then cached in _textbox. Pressing
 * Enter in the open calendar stores a date, and that date is written back as the selection when
 * the calendar loses focus.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;
using Microsoft.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using System.Resources;
using DatePicker = Microsoft.Windows.Controls.DatePicker;
using Calendar = Microsoft.Windows.Controls.Calendar;


namespace Legal.UI.Controls
{
    public class LDatePicker : DatePicker
    {

        private class LDateTime
        {
            /// <summary>
            /// Returns the DateTime parsed from the value's string form using the current culture,
            /// or null when the string cannot be parsed.
            /// </summary>
            public static DateTime? Convert(object val)
            {
                DateTime dt = DateTime.MinValue; ;
                if (DateTime.TryParse(val.ToString(), out dt))
                {
                    return dt;
                }
                return null;
            }
        }

        public LDatePicker()
        {
            _textbox = null;
            _piWatermark = null;
            // テキスト表示のイベント登録
            this.GotFocus += new RoutedEventHandler(LDatePicker_GotFocus);
            this.LostFocus += new RoutedEventHandler(LDatePicker_LostFocus);

            // Any failure in this reflection is swallowed, and the picker then keeps the default
            // watermark.
            try
            {
                // Builds the assembly-qualified name of the toolkit's internal SR class by
                // swapping the type name inside DatePicker's own name, so both types resolve from
                // the same assembly.
                Type typeErrorStrings = Type.GetType(typeof(DatePicker).AssemblyQualifiedName.Replace(".DatePicker,", ".SR,"));
                if ((typeErrorStrings != null) && (typeErrorStrings.Name == "SR"))
                {
                    // The private static field is shared by every picker in the process, so
                    // replacing it once affects all of them.
                    FieldInfo fiResourceManager = typeErrorStrings.GetField("_resourceManager",
                        BindingFlags.NonPublic | BindingFlags.Static);
                    if (fiResourceManager != null)
                    {
                        ResourceManager manager = fiResourceManager.GetValue(null) as ResourceManager;
                        // The type check keeps a second LDatePicker from wrapping the hook again.
                        if ((manager != null) && (manager.GetType() != typeof(ResourceManagerHooked)))
                        {
                            // The hook returns an empty string for the watermark key, so the text
                            // box shows no watermark; every other key is still looked up in
                            // ExceptionStringTable.
                            fiResourceManager.SetValue(null,
                                new ResourceManagerHooked("ExceptionStringTable", typeErrorStrings.Assembly));
                            // Frees the resource sets cached by the manager that has just been
                            // replaced.
                            manager.ReleaseAllResources();
                        }
                    }
                }
            }
            catch
            {
            }

            Style style = new Style();
            style.TargetType = typeof(DatePickerTextBox);
            style.Setters.Add(
                new EventSetter(
                    DatePickerTextBox.PreviewKeyUpEvent,
                    new KeyEventHandler(PreviewKeyUpHandler)));
            // Added by type with no other key, so it acts as the implicit style for the
            // DatePickerTextBox inside this picker's template and attaches the F4 handler there.
            this.Resources.Add(typeof(DatePickerTextBox), style);

            // カレンダーのボタンのスタイル
            ControlTemplate buttonTemplate = new ControlTemplate(typeof(CalendarDayButton));
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            // The black background shows only through the 1-pixel border, which draws a frame
            // around each day cell.
            border.SetValue(Border.BackgroundProperty, Brushes.Black);

            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
            // Named so that the triggers below can target its background.
            grid.Name = "grid";

            // 土曜日、日曜日、祝日、当日に背景色を付けるためのBindingとコンバータ
            Binding backgroundBinding = new Binding();
            backgroundBinding.Path = new PropertyPath("Date");
            backgroundBinding.Converter = new BackgroundConverter();
            // BackgroundConverter casts whatever arrives to DateTime, so the Date path on the
            // button's data context must yield a DateTime.
            grid.SetBinding(Panel.BackgroundProperty, backgroundBinding);

            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            FrameworkElementFactory label = new FrameworkElementFactory(typeof(ContentControl));
            // デフォルトのボタンは日付欄が狭いので、テンプレートを修正
            label.SetValue(ContentControl.MarginProperty, new Thickness(5, 1, 5, 1));
            // The TemplateBinding passes the day button's own Content into the label, so the day
            // text sits inside the widened margins.
            TemplateBindingExtension content = new TemplateBindingExtension();
            content.Property = ContentControl.ContentProperty;
            label.SetValue(ContentControl.ContentProperty, content);
            panel.AppendChild(label);

            grid.AppendChild(panel);
            border.AppendChild(grid);

            buttonTemplate.VisualTree = border;

            // ボタンが選択された時とマウスオーバの時はハイライト
            Trigger buttonSelectedTrigger = new Trigger();
            buttonSelectedTrigger.Property = CalendarDayButton.IsSelectedProperty;
            buttonSelectedTrigger.Value = true;
            buttonSelectedTrigger.Setters.Add(new Setter
            {
                TargetName = "grid",
                Property = Panel.BackgroundProperty,
                Value = Brushes.LightBlue
            });

            Trigger mouseoverTrigger = new Trigger();
            mouseoverTrigger.Property = CalendarDayButton.IsMouseOverProperty;
            mouseoverTrigger.Value = true;
            mouseoverTrigger.Setters.Add(new Setter
            {
                TargetName = "grid",
                Property = Panel.BackgroundProperty,
                Value = Brushes.Red
            });

            // The order matters: when a selected day is also under the mouse, the later trigger
            // wins and the cell turns red rather than light blue.
            buttonTemplate.Triggers.Add(buttonSelectedTrigger);
            buttonTemplate.Triggers.Add(mouseoverTrigger);

            Style buttonStyle = new Style();
            buttonStyle.TargetType = typeof(CalendarDayButton);
            buttonStyle.Setters.Add(new Setter { Property = CalendarDayButton.TemplateProperty, Value = buttonTemplate });

            style = new Style();
            style.TargetType = typeof(Calendar);
            style.Setters.Add(new Setter { Property = Calendar.CalendarDayButtonStyleProperty, Value = buttonStyle });
            style.Setters.Add(new EventSetter { Event = PreviewKeyDownEvent, Handler = new KeyEventHandler(Calendar_PreviewKeyDown) });
            style.Setters.Add(new EventSetter { Event = LostFocusEvent, Handler = new RoutedEventHandler(Calendar_LostFocus) });
            // These two handlers work as a pair: PreviewKeyDown records the date when Enter is
            // pressed, and LostFocus applies it.
            this.CalendarStyle = style;
        }

        /// <summary>
        /// The search runs only while the text box has not been found; after that, the IME state
        /// preferred on the picker is copied to the text box so typing starts in the same input
        /// mode.
        /// </summary>
        private void LDatePicker_GotFocus(object sender, RoutedEventArgs e)
        {
            if (_textbox == null)
            {
                EnumVisual(this);
            }
    
            if (_textbox != null)
            {
                //（IMEのステータスを引き継ぐ）
                System.Windows.Input.InputMethod.SetPreferredImeState(_textbox, System.Windows.Input.InputMethod.GetPreferredImeState(this));
            }
        }

        #region テキスト表示
        /// <summary>
        /// Depth-first search of the visual tree; the check inside the loop stops scanning the
        /// remaining siblings once a deeper call has found the text box.
        /// </summary>
        private void EnumVisual(Visual visual)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                if (_textbox == null)
                {
                    Visual v = (Visual)VisualTreeHelper.GetChild(visual, i);
                    if ((_textbox = v as DatePickerTextBox) != null) break;
                    EnumVisual(v);
                }
            }
        }

        private void LDatePicker_LostFocus(object sender, RoutedEventArgs e)
        {
            if (_textbox == null)
            {
                EnumVisual(this);
            }
            if ((_textbox != null) && (_piWatermark != null))
            {
                _piWatermark.SetValue(_textbox, string.Empty, null);
            }
        }

        /// <summary>
        /// Overrides only GetString(string), so lookups made through the other GetString overloads
        /// are not filtered.
        /// </summary>
        private class ResourceManagerHooked : System.Resources.ResourceManager
        {
            public ResourceManagerHooked(string baseName, Assembly assembly)
                : base(baseName, assembly)
            {
            }

            public override string GetString(string name)
            {
                if (name == "DatePicker_WatermarkText")
                {
                    return string.Empty;
                }

                return base.GetString(name);
            }
            
        }

        DatePickerTextBox _textbox;
        PropertyInfo _piWatermark;


        #endregion

        /// <summary>
        /// A .NET custom format string; while it is empty, the displayed text is left to the base
        /// DatePicker.
        /// </summary>
        public string DateFormat
        {
            get;
            set;
        }

        // 日付の表示変更
        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(DateFormat) == false)
            {
                DateTime? date = this.SelectedDate;
                if (date.HasValue)
                {
                    // A new ja-JP culture using JapaneseCalendar is built on every change, so year
                    // specifiers in DateFormat count years within the Japanese era, not Gregorian
                    // years.
                    System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("ja-JP", true);
                    culture.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();
                    Text = this.SelectedDate.Value.ToString(DateFormat, culture);
                }
            }
            base.OnSelectedDateChanged(e);
        }

        private void PreviewKeyUpHandler(object sender, KeyEventArgs e)
        {
            DatePickerTextBox textbox = sender as DatePickerTextBox;
            if (textbox == null)
            {
                return;
            }

            // F4 opens the drop-down calendar while the inner text box has focus.
            if (e.Key == Key.F4)
            {
                IsDropDownOpen = true;
            }
        }

        // カレンダ入力
        DateTime selectedDate;
        /// <summary>
        /// Set when Enter is pressed in the calendar and cleared once the pending date has been
        /// applied on focus loss; selectedDate holds that date until then.
        /// </summary>
        bool bSelect;

        // エンターキーが押された時、日付の保持 
        private void Calendar_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Every exception here is swallowed, so a key press in the calendar never throws from
            // this handler.
            try
            {
                if (e.Key == Key.Return)
                {
                    // With no day selected, Enter falls back to today.
                    if (((Microsoft.Windows.Controls.Calendar)sender).SelectedDate == null)
                    {
                        selectedDate = DateTime.Today;
                    }
                    else
                    {
                        selectedDate = ((Microsoft.Windows.Controls.Calendar)sender).SelectedDate.Value;
                    }
                    bSelect = true;
                }
            }
            catch
            {
            }
        }

        // 押した日付を選択する。
        private void Calendar_LostFocus(object sender, RoutedEventArgs e)
        {
            // Applies the date stored by Enter once, then clears the flag so later focus losses
            // leave the selection alone.
            if (bSelect)
            {
                ((Microsoft.Windows.Controls.Calendar)sender).SelectedDate = selectedDate;
                bSelect = false;
            }
        }

        protected override void OnCalendarOpened(RoutedEventArgs e)
        {
            base.OnCalendarOpened(e);
        }
    }
}
