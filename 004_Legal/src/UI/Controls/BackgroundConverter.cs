/*
 * Picks the background brush for a calendar day cell from the bound DateTime, checking in this
 * order: today, then Sundays and listed holidays, then Saturdays, then any other day. The holiday
 * list is a single static list shared by every converter instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Media;
using System.Diagnostics.PerformanceData;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Legal.UI.Controls
{
    public class BackgroundConverter : IValueConverter
    {
        /// <summary>
        /// List Contains uses exact DateTime equality, so an entry matches only if its time part
        /// equals the bound value's time part.
        /// </summary>
        public static IList<DateTime> Holidays { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime date = (DateTime)value;
            // Checked first, so today stays yellow even when it is a Sunday or a holiday.
            if (date.Date == DateTime.Today)
            {
                return new SolidColorBrush(Colors.Yellow);
            }
            else if (date.DayOfWeek == DayOfWeek.Sunday
                || (Holidays != null && Holidays.Contains(date)))
            {
                return new SolidColorBrush(Color.FromRgb(255, 128, 128));
            }
            else if (date.DayOfWeek == DayOfWeek.Saturday)
            {
                return new SolidColorBrush(Color.FromRgb(128, 170, 255));
            }
            else
            {
                return new SolidColorBrush(Colors.White);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding is one-way only, so nothing is converted back.
            return null;
        }
    }
}
