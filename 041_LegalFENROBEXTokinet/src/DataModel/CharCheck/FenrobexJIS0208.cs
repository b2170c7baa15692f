/*
 * Looks up the JIS X 0208 code for a Unicode code point in a static dictionary that is built on
 * the first lookup and reused by later calls.
 */
using System.Collections.Generic;
namespace Legal.FENROBEX.Tokinet.DataModel.CharCheck
{
    /// <summary>
    /// 法務省の提供するunicode-jisの対応表。
    /// </summary>
    internal partial class FenrobexJIS0208
    {
        /// <summary>
        /// Stays null until the first ConvertToJIS call.
        /// </summary>
        private static Dictionary<int, int> _charMap;
        /// <summary>
        /// unicodeをJIS X 0208へ変換する。
        /// キーが見つからない場合はnullを戻す。
        /// </summary>
        /// <param name="unicode"></param>
        /// <returns></returns>
        public static int? ConvertToJIS(int unicode)
        {
            int? result = null;
            if (_charMap == null)
            {
                Initialize();
            }
            // Checking the key first avoids the indexer's KeyNotFoundException, so an unmapped
            // code point returns null.
            if (_charMap.ContainsKey(unicode))
            {
                result = _charMap[unicode];
            }
            return result;
        }
        /// <summary>
        /// 初期化
        /// </summary>
        private static void Initialize()
        {
            // 新規作成
            _charMap = new Dictionary<int, int>();
            //変換テーブル初期化
            InitMap();
        }
    }
}
