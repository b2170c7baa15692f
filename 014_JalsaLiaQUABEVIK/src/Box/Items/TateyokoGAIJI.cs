/*
 * Replaces every character from a fixed set of private-use code points in a string with an
 * ordinary full-width character, as an extension method on string.
 */
using System;

namespace JalsaLia.QUABEVIK.Box.Items
{
    static public class TateyokoGAIJI
    {
        public static string TateyokoToNormal(this string strSrc)
        {
            char[] tateyokoSrcArray = { '\uE524', '\uE525', '\uE526', '\uE527', '\uE528', '\uE529', '\uE52A', '\uE52B', '\uE52C', '\uE52D', '\uE52E', '\uE52F', '\uE530', '\uE531',
                                        '\uE534', '\uE535', '\uE536', '\uE537', '\uE538', '\uE539', '\uE53A', '\uE53B', '\uE53C', '\uE53D', '\uE53E', '\uE53F', '\uE540', '\uE541' };

            // Each entry pairs by index with the source table, so both arrays must stay the same
            // length. Several source characters map to the same digit.
            char[] normalDstArray = { '０', '１', '２', '３', '４', '５', '６', '７', '８', '９', '．', '１', '２', '３',
                                      '〇', '壱', '弐', '参', '四', '五', '六', '七', '八', '九', '・', '一', '二', '三' };

            int max;

            max = tateyokoSrcArray.Length;
            for (int i = 0; i < max; i++)
            {
                strSrc = strSrc.Replace(tateyokoSrcArray[i], normalDstArray[i]);
            }

            return (strSrc);
        }
    }
}
