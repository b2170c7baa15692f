/*
 * Keeps the commercial-registry items of one document in insertion order and finds them by exact
 * item name. AddItem refuses null items and any item whose name GetItem already finds, which keeps
 * named items unique. GetItemObject builds on GetItem to return a typed item.
 */
namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    using System;
    using System.Collections.Generic;

    public class TkbSyougyouToukiboItemCollection : IEnumerable<ITkbSyougyouToukiboItem>
    {
        /// <summary>
        /// Insertion order is kept, and enumeration yields items in that order.
        /// </summary>
        private List<ITkbSyougyouToukiboItem> _items = new List<ITkbSyougyouToukiboItem>();
        /// <summary>
        /// 商業登記ＸＭＬ内の記録のひとつを特定して返却します．
        /// </summary>
        /// <param name="name">求める記録の名前</param>
        /// <returns>問い合わせた記録．該当する記録が存在しない場合はnull参照を返却します．</returns>
        public ITkbSyougyouToukiboItem GetItem(string name)
        {
            // A null or empty name returns null without scanning, so an item whose ItemName is
            // empty can never be found.
            if (!String.IsNullOrEmpty(name))
            {
                foreach (ITkbSyougyouToukiboItem rec in this._items)
                {
                    // Linear scan with case-sensitive ordinal comparison, returning the first
                    // match.
                    if (name.Equals(rec.ItemName)) return rec;
                }
            }
            return null;
        }
        /// <summary>
        /// 商業登記ＸＭＬ内の記録のひとつを特定して返却します．
        /// </summary>
        /// <typeparam name="T">求める記録の型</typeparam>
        /// <param name="name">求める記録の名前</param>
        /// <returns>問い合わせた記録．該当する記録が存在しない場合はnull参照を返却します．</returns>
        internal T GetItemObject<T>(string name) where T : class
        { return this.GetItem(name) as T; }
        /// <summary>
        /// 商業登記ＸＭＬに項目を設定します．
        /// </summary>
        /// <param name="item">保存する項目</param>
        /// <returns>追加を行ったならばtrue．それ以外はfalse．</returns>
        internal bool AddItem(ITkbSyougyouToukiboItem item)
        {
            bool IsAdd = false;
            if (item != null)
            {
                // The duplicate check goes through GetItem, so items with a null or empty ItemName
                // never count as duplicates and each one is appended.
                ITkbSyougyouToukiboItem exItem = this.GetItem(item.ItemName);
                if (exItem == null)
                {
                    this._items.Add(item);
                    IsAdd = true;
                }
            }
            return IsAdd;
        }
        /// <summary>
        /// 商業項目値の走査を行います．
        /// </summary>
        /// <returns>商業項目値</returns>
        public IEnumerator<ITkbSyougyouToukiboItem> GetEnumerator()
        {
            // Adding items while this enumerator is in use makes the List enumerator throw.
            return this._items.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
