/*
 * Converts a byte array into a BitmapImage for one-way WPF bindings; converting back is not
 * supported.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.IO;
using System.Windows.Media.Imaging;

namespace Legal.Tokinet.LTokinetCharset
{
    public class BufferToImageConverter : IValueConverter
    {
        /// <summary>
        /// byte-to-Image
        /// </summary>
        /// <param name="value">byte-to-Image</param>
        /// <param name="targetType">変換後の型</param>
        /// <param name="parameter">変換パラメータ</param>
        /// <param name="culture">変換時のカルチャ情報</param>
        /// <returns>Imageにして返す</returns>
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            BitmapImage image = new BitmapImage();
            try
            {
                // A non-byte[] value fails here. A null value passes the cast but then fails when
                // the MemoryStream is created. In both cases the exception is swallowed and an
                // image that was never finished loading is still returned.
                byte[] buf = (byte[])value;
                image.BeginInit();
                image.StreamSource = new MemoryStream(buf);
                image.EndInit();
            }
            catch
            {
            }
            return image;
        }
        /// <summary>
        /// 逆変換は未対応
        /// </summary>
        /// <param name="value">変換する値</param>
        /// <param name="targetType">変換後の型</param>
        /// <param name="parameter">変換パラメータ</param>
        /// <param name="culture">変換時のカルチャ情報</param>
        /// <returns>返さない</returns>
        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Any two-way binding that writes back through this converter throws.
            throw new NotSupportedException();
        }


    }
}
