/*
 * Reads typed values from the child elements of a LINQ to XML element so that a missing element or
 * bad text never escapes as an exception. It also loads or saves a whole element through a stream
 * from IOUtils.OpenTransactStream. Each getter takes the first child with the given name. A null
 * receiver, an absent child, or text that the XElement explicit conversion cannot parse returns
 * the caller's default, or null in the nullable variants. The two file methods catch nothing, so
 * their I/O and parse errors reach the caller.
 */
using System;
using System.IO;
using System.Xml.Linq;
using JalsaLia.Util.IO;

namespace JalsaLia.Util.Xml
{
    /// <summary>
    /// linqxml用の拡張メソッド
    /// </summary>
    public static class LXLinqExtentions
    {
        /// <summary>
        /// 文字列として値をかえす
        /// </summary>
        /// <param name="xe"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string GetStringValue(this XElement xe, string name)
        {
            // Passes string.Empty as the default, so callers get "" rather than null when the
            // child is missing or empty.
            return GetStringValue(xe, name, string.Empty);
        }
        /// <summary>
        /// 文字列として値をかえす
        /// </summary>
        /// <param name="xe"></param>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public static string GetStringValue(this XElement xe, string name, string defaultValue)
        {
            if (xe != null)
            {
                XElement e = xe.Element(name);
                if (e != null)
                {
                    // An element that exists but has no text, such as <Name/>, gives the default
                    // just as a missing one does.
                    if (!string.IsNullOrEmpty(e.Value))
                        return e.Value;
                }
            }
            return defaultValue;
        }

        public static DateTime? GetNullableDateTimeValue(this XElement xe,
            string tagName)
        {
            if (xe != null)
            {
                try
                {
                    XElement dateElement = xe.Element(tagName);
                    if (dateElement != null)
                    {
                        // The nullable conversion returns null only for a null element, so a
                        // present element has its text parsed. Empty or malformed text throws
                        // FormatException, and the catch turns that into null.
                        return (DateTime?)dateElement;
                    }
                }
                catch { }
            }
            return null;
        }

        public static DateTime GetDateTimeValue(this XElement xe,
                                                string tagName, DateTime defaultValue)
        {
            if (xe != null)
            {
                try
                {
                    XElement dateElement = xe.Element(tagName);
                    if (dateElement != null)
                    {
                        // Parsing follows the XML Schema dateTime format rather than the current
                        // culture, so culture-formatted text ends in the catch and returns
                        // defaultValue.
                        return (DateTime)dateElement;
                    }
                }
                catch { }
            }
            return defaultValue;
        }


        public static int GetInt32Value(this XElement xe, string tagName, int defaultValue)
        {
            if (xe != null)
            {
                try
                {
                    XElement intElement = xe.Element(tagName);
                    if (intElement != null)
                    {
                        // Worked case: "42" returns 42. "abc" throws FormatException and
                        // "3000000000" throws OverflowException, and both are caught, so
                        // defaultValue comes back.
                        return (int)intElement;
                    }
                }
                catch { }
            }
            return defaultValue;
        }

        public static long GetInt64Value(this XElement xe, string tagName, long defaultValue)
        {
            if (xe != null)
            {
                try
                {
                    XElement longElement = xe.Element(tagName);
                    if (longElement != null)
                    {
                        // The 64-bit range accepts "3000000000", which GetInt32Value rejects. Text
                        // beyond long's range falls back to the default in the same way.
                        return (long)longElement;
                    }
                }
                catch { }
            }
            return defaultValue;
        }

        public static long? GetNullableInt64Value(this XElement xe, string tagName)
        {
            if (xe != null)
            {
                try
                {
                    XElement longElement = xe.Element(tagName);
                    if (longElement != null)
                    {
                        // There is no caller default here, so a missing element and unparsable
                        // text both come back as null and cannot be told apart.
                        return (long?)longElement;
                    }
                }
                catch { }
            }
            return null;
        }


        public static decimal GetDecimalValue(this XElement xe, string tagName, decimal defaultValue)
        {
            if (xe != null)
            {
                try
                {
                    XElement decimalElement = xe.Element(tagName);
                    if (decimalElement != null)
                    {
                        // Decimal text is parsed invariantly, so "1.5" works, but "1,5" fails and
                        // returns defaultValue.
                        return (decimal)decimalElement;
                    }
                }
                catch { }
            }
            return defaultValue;
        }

        public static decimal? GetNullableDecimalValue(this XElement xe, string tagName)
        {
            if (xe != null)
            {
                try
                {
                    XElement decimalElement = xe.Element(tagName);
                    if (decimalElement != null)
                    {
                        return (decimal?)decimalElement;
                    }
                }
                catch { }
            }
            return null;
        }

        public static bool GetBoolValue(this XElement xe, string tagName, bool defaultValue)
        {
            if (xe != null)
            {
                try
                {
                    XElement boolElement = xe.Element(tagName);
                    if (boolElement != null)
                    {
                        // Boolean text follows XML Schema. "true"/"1" and "false"/"0" parse, while
                        // other words such as "yes" fall back to defaultValue.
                        return (bool)boolElement;
                    }
                }
                catch { }
            }
            return defaultValue;
        }

        public static bool? GetNullableBoolValue(this XElement xe, string tagName)
        {
            if (xe != null)
            {
                try
                {
                    XElement boolElement = xe.Element(tagName);
                    if (boolElement != null)
                    {
                        return (bool?)boolElement;
                    }
                }
                catch { }
            }
            return null;
        }

        /// <summary>
        /// ファイルを他と取り合わずに読み込む
        /// </summary>
        public static XElement LoadByTransactStream(this string path)
        {
            // The using block disposes the stream even when XElement.Load throws on malformed XML,
            // and the exception still reaches the caller.
            using (Stream stream = IOUtils.OpenTransactStream(path, IOUtils.TransactStreamMode.Read))
            {
                return XElement.Load(stream);
            }
        }

        /// <summary>
        /// ファイルを他と取り合わずに書き込む
        /// </summary>
        public static void SaveByTransactStream(this XElement xe, string path)
        {
            using (Stream stream = IOUtils.OpenTransactStream(path, IOUtils.TransactStreamMode.Write))
            {
                // OpenTransactStream and Save failures are not caught here. The stream is closed
                // when the using block ends.
                xe.Save(stream);
            }
        }
    }
}
