/*
 * Holds the ordered rows of one rights-section record and links them to the section (区) that owns
 * it; IsOtsuku and Toukibo are both read through that section. Rows are created and appended by
 * AddNewToukiLine, and each new row already points back at this record. The indexer and both
 * enumerators expose the rows in the order they were added.
 */
using System.Collections.Generic;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部の記録項目の枠。
    /// </summary>
    public class TkbKenribuToukiWaku : IEnumerable<TkbKenribuToukiLine>
    {
        /// <summary>
        /// Rows in the order AddNewToukiLine added them; the indexer and the enumerators both read
        /// this list.
        /// </summary>
        List<TkbKenribuToukiLine> _items = new List<TkbKenribuToukiLine>();
        /// <summary>
        /// Set in the constructor and not reassigned; IsOtsuku and Toukibo are both read through
        /// it.
        /// </summary>
        private TkbKenribuToukiWakuCollection _ku;

        /// <summary>
        /// 要素の数。
        /// </summary>
        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// 指定位置にある記録項目行。
        /// </summary>
        /// <param name="idx">位置</param>
        /// <returns>指定位置にある記録項目行</returns>
        public TkbKenribuToukiLine this[int idx]
        {
            get
            {
                // An out-of-range idx throws from List<T>, so check Count first.
                return _items[idx];
            }
        }

        /// <summary>
        /// 乙区。
        /// </summary>
        public bool IsOtsuku
        {
            get
            {
                return _ku.IsOtsuku;
            }
        }

        public TkbFudousanToukibo Toukibo
        {
            get
            {
                return _ku.Toukibo;
            }
        }

        /// <summary>
        /// 枠が属する区。
        /// </summary>
        public TkbKenribuToukiWakuCollection Ku
        {
            get
            {
                return _ku;
            }
        }

        /// <summary>
        /// コンストラクター。
        /// </summary>
        /// <param name="ku">枠が属する区</param>
        internal TkbKenribuToukiWaku(TkbKenribuToukiWakuCollection ku)
        {
            _ku = ku;
        }

        /// <summary>
        /// 権利部の記録行を追加する。
        /// </summary>
        /// <returns>新規に追加した記録行</returns>
        internal TkbKenribuToukiLine AddNewToukiLine()
        {
            // The new row gets this record as its parent before it is appended and then returned
            // for the caller to fill.
            TkbKenribuToukiLine item = new TkbKenribuToukiLine(this);

            _items.Add(item);

            return item;
        }

        #region IEnumerable メンバ

        /// <summary>
        /// 列挙子を返す。
        /// </summary>
        /// <returns>列挙子</returns>
        public IEnumerator<TkbKenribuToukiLine> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        /// <summary>
        /// 列挙子を返す。
        /// </summary>
        /// <returns>列挙子</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Delegates to the generic enumerator so both enumerators walk the same list.
            return GetEnumerator();
        }

        #endregion
    }
}
