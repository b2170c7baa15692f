/*
 * Holds the records of one rights section of a real-estate register, either 甲区 or 乙区 as fixed by
 * the isOtsuku flag given at construction, along with the register it belongs to.
 * TkbFudousanToukibo builds one of each. Records are appended through AddNewToukiWaku, and each
 * one is created pointing back at this collection so that its rows can read IsOtsuku and Toukibo.
 */
using System.Collections.Generic;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部の記録項目の枠のコレクション。
    /// </summary>
    public class TkbKenribuToukiWakuCollection : IEnumerable<TkbKenribuToukiWaku>
    {
        List<TkbKenribuToukiWaku> _items = new List<TkbKenribuToukiWaku>();
        private bool _isOtsuku;
        private TkbFudousanToukibo _toukibo;

        /// <summary>
        /// 記録項目の枠のコレクションは乙区であるかどうか。
        /// </summary>
        public bool IsOtsuku
        {
            get
            {
                return _isOtsuku;
            }
        }

        /// <summary>
        /// 登記簿。
        /// </summary>
        public TkbFudousanToukibo Toukibo
        {
            get
            {
                return _toukibo;
            }
        }

        /// <summary>
        /// コンストラクター。
        /// </summary>
        /// <param name="isOtsuku">権利部の乙区であるかどうか</param>
        internal TkbKenribuToukiWakuCollection(TkbFudousanToukibo toukibo, bool isOtsuku)
        {
            _toukibo = toukibo;
            // Fixed at construction; every record and row under this collection reports it through
            // IsOtsuku.
            _isOtsuku = isOtsuku;
        }

        /// <summary>
        /// Creates a record linked to this collection, appends it, and returns it for the caller to
        /// fill with rows.
        /// </summary>
        internal TkbKenribuToukiWaku AddNewToukiWaku()
        {
            TkbKenribuToukiWaku item = new TkbKenribuToukiWaku(this);

            _items.Add(item);

            return item;
        }

        #region IEnumerable メンバ

        /// <summary>
        /// 列挙子を返す。
        /// </summary>
        /// <returns>列挙子</returns>
        public IEnumerator<TkbKenribuToukiWaku> GetEnumerator()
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
            return GetEnumerator();
        }

        #endregion
    }
}
