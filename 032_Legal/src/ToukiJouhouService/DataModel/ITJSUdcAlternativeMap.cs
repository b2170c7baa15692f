/*
 * Maps a UDC code string to a replacement char or string, with each Get paired with a Has query.
 */
namespace Legal.ToukiJouhouService.DataModel
{
    /// <summary>
    /// UDCコードに対応する代替文字の対応表
    /// </summary>
    public interface ITJSUdcAlternativeMap
    {
        bool HasAlternativeChar(string udccode);
        char GetAlternativeChar(string udccode);
        bool HasAlternativeString(string udccode);
        string GetAlternativeString(string udccode);
    }
}
