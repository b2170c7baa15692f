/*
 * Maps the three TkrBukkenTypeId values to and from the strings 土地, 建物 and 区分, throwing on
 * anything else.
 */
using System;

namespace Legal.ToukiJouhouBox.Bukken
{
    static class TkrBukkenUtil
    {
        public static string BukkenTypeIdToBukkenType(TkrBukkenTypeId idValue)
        {
            switch (idValue)
            {
                case TkrBukkenTypeId.Tochi: return "土地";
                case TkrBukkenTypeId.Tatemono: return "建物";
                case TkrBukkenTypeId.Kubun: return "区分";
                // Any other id throws.
                default: throw new Exception("不正なBukkenTypeIdが指定されました");
            }
        }

        public static TkrBukkenTypeId BukkenTypeToId(string value)
        {
            // Null or empty input throws ArgumentNullException; a non-empty string that matches
            // none of the three throws a plain Exception.
            if (string.IsNullOrEmpty(value)) throw new ArgumentNullException("value");
            if (value.Equals("土地")) return TkrBukkenTypeId.Tochi;
            if (value.Equals("建物")) return TkrBukkenTypeId.Tatemono;
            if (value.Equals("区分")) return TkrBukkenTypeId.Kubun;
            throw new Exception("BukkenTypeが指定されていません");
        }
    }
}
