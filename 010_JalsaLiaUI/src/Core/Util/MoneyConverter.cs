/*
 * Formats a bound value as a money string for WPF bindings and parses text back into a decimal.
 * Convert parses the value's string form as a decimal. It uses a thousands-grouped pattern, adding
 * one decimal place only when there is a fractional part. ConvertBack returns the parsed decimal,
 * or null when the text does not parse. Bad input gives an empty string or null rather than an
 * exception.
 */
using System;
using System.Windows;
using System.Windows.Data;
using JalsaLia.UI;

namespace JalsaLia.UI.Core.Util
{
    public class MoneyConverter : IValueConverter
    {
        public MoneyConverter()
            : base()
        {
        }

        #region IValueConverter メンバ

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string ret = string.Empty;
            try
            {
                if (value != null)
                {
                    decimal arg = new decimal(0);
                    if (decimal.TryParse(value.ToString(), out arg))
                    {
                        // A fractional value keeps one rounded digit and a whole value keeps none.
                        // For example, 1234.56 gives "1,234.6" and 1234 gives "1,234". The
                        // separators follow the thread's current culture because the culture
                        // argument is not passed to ToString.
                        if (Math.Floor(arg) != arg)
                        {
                            ret = arg.ToString("###,##0.0");
                        }
                        else
                        {
                            ret = arg.ToString("###,##0");
                        }
                    }
                }
            }
            catch
            { }
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    decimal dat = new decimal(0);
                    if (decimal.TryParse(value.ToString(), out dat))
                    {
                        return dat;
                    }
                }
            }
            catch
            { }
            return null;
        }
        #endregion
    }
}
