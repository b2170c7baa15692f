/*
 * Converts between a number and its text for WPF bindings. Convert renders the value with a fixed
 * count of decimal places, and ConvertBack parses text back to a double; each returns a neutral
 * result instead of throwing.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using JalsaLia.Util;

namespace JalsaLia.UI.Core.Converter
{
    /// <summary>
    /// 逆変換可能な文字列型<->Double型の変換。
    /// Formatは代表例を："0.###", String.Format("{0:###.##}", value)
    /// </summary>
    public class DoubleValueConverter : IValueConverter
    {
        /// <summary>
        /// 初期の小数点以下の桁数
        /// </summary>
        private int _figure = 2;

        /// <summary>Default initialize class.</summary>
        public DoubleValueConverter()
        {
        }

        public DoubleValueConverter(int figure)
        {
            _figure = figure;
        }
        /// <summary>
        /// Reads and writes the same decimal-place count the int constructor sets.
        /// </summary>
        public int Fixture
        {
            get { return _figure; }
            set { _figure = value; }
        }
        /// <summary>
        /// Double->String
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string ret = String.Empty;
            // Any failure here, including a null value, yields an empty string.
            try
            {
                double num = value.ToString().ToDouble();
                string formFormat = "0.";
                // The pattern gets one "0" per decimal place. With the default of 2 it is "0.00",
                // so 3.14159 shows as "3.14" and 5 as "5.00".
                for (int i = 0; i < _figure; i++)
                    formFormat = formFormat + "0";
                ret = num.ToString(formFormat);
            }
            catch { }
            return ret;
        }
        /// <summary>
        /// String->Double
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double ret = 0;
            // A failed parse returns 0 rather than an error.
            try
            {
                string str = value.ToString();
                ret = value.ToString().ToDouble();
            }
            catch { }
            return ret;
        }
    }
}
