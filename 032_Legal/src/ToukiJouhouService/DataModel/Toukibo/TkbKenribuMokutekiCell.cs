/*
 * A purpose-and-reception cell of the rights section, with text tests on its single-line value.
 * IsMassyou and IsKaifuku check how the value ends, and ContainsKaritouki searches anywhere in it.
 * For example, 抵当権抹消 counts as 抹消.
 */
using System;
using System.Linq;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部の目的及び受付セルを表すクラスです。
    /// </summary>
    public class TkbKenribuMokutekiCell : TkbSingleLineToukiItemCell
    {
        /// <summary>
        /// 目的値が抹消のものであるか調べます。
        /// </summary>
        /// <returns></returns>
        public bool IsMassyou()
        {
            return GetValue().EndsWith("抹消");
        }

        /// <summary>
        /// 目的値が回復であるか調べます。
        /// </summary>
        /// <returns></returns>
        public bool IsKaifuku()
        {
            return GetValue().EndsWith("回復");
        }

        /// <summary>
        /// 目的値が仮登記を含んでいるか調べます。
        /// </summary>
        /// <returns></returns>
        public bool ContainsKaritouki()
        {
            return GetValue().Contains("仮登記");
        }
    }
}
