/*
 * Keeps a list of ToukiJohoFudousan records and converts it to and from the KVBag form.
 * FromKVBagList rebuilds the list with one new record per bag, and ToKVBagList builds a fresh bag
 * list from the current records.
 */
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.ToukiJoho.DataModel
{
    public class ToukiJohoFudousanList : ToukiJohoDataListBase
    {
        public ToukiJohoFudousanList() { }

        /// <summary>
        /// KVBagListから変換を行います。
        /// </summary>
        /// <param name="kvbList">枠の物件一覧</param>
        public void FromKVBagList(IKVBagList kvbList)
        {
            // A null input leaves the existing records untouched, while an empty bag list simply
            // clears the list.
            if (kvbList != null)
            {
                this.Clear();
                ToukiJohoFudousan tjf;
                foreach (IKVBag kvb in kvbList)
                {
                    tjf = new ToukiJohoFudousan();
                    tjf.FromKVBag(kvb);
                    this.Add(tjf);
                }
            }
        }

        /// <summary>
        /// ToukiJohoFudousanListの情報を変換し、枠に渡すカスタムプロパティのリストに変換を行います。
        /// </summary>
        public IKVBagList ToKVBagList()
        {
            KVBagList ret = new KVBagList();
            foreach (ToukiJohoFudousan tjf in this)
            {
                ret.Add(tjf.ToKVBag());
            }

            return ret;
        }
    }
}
