/*
 * One-way WPF value converters that compare a bound value with the converter parameter, both
 * parsed as double from their strings, returning true for greater than or less than respectively.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace JalsaLia.NAuth.UI.Converter
{
    /// <summary>
    /// parameterで指定した数値より大きい場合はtrueを返し、それ以外はfalseを返します。
    /// </summary>
    public class GreaterThanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // double.Parse uses the current thread culture, not the culture argument. A value of 5
            // with parameter "3" gives true here and false in LessThanConverter.
            var number = double.Parse(value.ToString());
            var valueParam = double.Parse(parameter.ToString());
            return (number > valueParam);
        }

        /// <summary>
        /// No conversion back is done; the method always returns null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// parameterで指定した数値より小さい場合はtrueを返し、それ以外はfalseを返します。
    /// </summary>
    public class LessThanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var number = double.Parse(value.ToString());
            var valueParam = double.Parse(parameter.ToString());
            return (number < valueParam);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
