/*
 * Small converters: one maps a BukkenType to its display label, and the other parses an int,
 * falling back to a default.
 */
using JalsaLia.ExternalAccess.XmlAccessor.DoCmd;

namespace JalsaLia.QUABEVIK.ToukiJoho.Util
{
    class ToukiJohoConvertUtil
    {
        /// <summary>
        /// Any enum value other than the three listed maps to an empty string.
        /// </summary>
        public static string FromAnchorBukkenType(BukkenType type)
        {
            switch (type)
            {
                case BukkenType.Toti:
                    return "土地";
                case BukkenType.Tatemono:
                    return "建物";
                case BukkenType.Kubun:
                    return "区分";
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Any text int.TryParse rejects, such as null, empty, non-numeric or out of range, gives
        /// defvalue. For example, "12a" returns defvalue.
        /// </summary>
        public static int ToInt(string str, int defvalue)
        {
            int result = 0;
            if (int.TryParse(str, out result) == true)
            {
                return result;
            }

            return defvalue;
        }
        /// <summary>
        /// Uses 0 as the fallback, so "0" and unparsable text both return 0 and can't be told
        /// apart.
        /// </summary>
        public static int ToInt(string str)
        {
            return ToInt(str, 0);
        }
    }
}
