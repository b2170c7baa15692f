/*
 * Conversion kinds as bit values; ProperCase (0x03) equals Uppercase | Lowercase combined.
 */
namespace Legal.ToukiJouhouBox.Bukken.Fraction
{
    enum StringConvertType
    {
        Uppercase = 0x01,//toUpper
        Lowercase = 0x02,//tolower
        ProperCase = 0x03,
        Wide = 0x04,
        Nallow = 0x08,
        Katakana = 0x10,
        Hiragana = 0x20,
    }
}
