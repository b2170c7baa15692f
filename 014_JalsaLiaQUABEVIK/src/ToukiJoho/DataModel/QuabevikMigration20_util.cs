/*
 * Lists of the data objects that sort by one bag key. ToukiJohoSyougyouList builds a
 * ToukiJohoSyougyou from each incoming bag and turns its items back into bags.
 */
using System.Collections.Generic;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.ToukiJoho.DataModel
{
    /// <summary>
    /// 投記情報データのリストベースクラス
    /// </summary>
    public class ToukiJohoDataListBase : List<ToukiJohoDataBase>
    {
        /// <summary>
        /// アイテムのソート
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="isAscDirection"></param>
        public void SortItems(string keyName, bool isAscDirection)
        {
            // Each comparison rebuilds both bags and compares the keyName values as strings with
            // culture-sensitive CompareTo; descending order negates the result. Numbers sort as
            // text, so "10" precedes "9" ascending, and List.Sort is not stable for equal keys.
            this.Sort(
                delegate (ToukiJohoDataBase x, ToukiJohoDataBase y)
                {
                    string sval = x.ToKVBag()[keyName];
                    string cval = y.ToKVBag()[keyName];

                    int ret = sval.CompareTo(cval);
                    if (isAscDirection == false)
                    {
                        ret *= -1;
                    }
                    return ret;
                });
        }
    }

    /// <summary>
    /// 商業データのリストクラス
    /// </summary>
    public class ToukiJohoSyougyouList : ToukiJohoDataListBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToukiJohoSyougyouList() { }

        /// <summary>
        /// KVBagListからアイテムの作成を行う
        /// </summary>
        /// <param name="kvbList"></param>
        public void FromKVBagList(IKVBagList kvbList)
        {
            // A null argument leaves the current items untouched; otherwise every item is
            // replaced.
            if (kvbList != null)
            {
                this.Clear();
                foreach (var kv in kvbList)
                {
                    // Each bag becomes a ToukiJohoSyougyou.
                    var syougyou = new ToukiJohoSyougyou();
                    syougyou.FromKVBag(kv);
                    this.Add(syougyou);
                }
            }
        }

        /// <summary>
        /// 自身のアイテムからKVBagListを作成する
        /// </summary>
        /// <returns></returns>
        public IKVBagList ToKVBagList()
        {
            var kvbList = new KVBagList();

            // The loop casts each item to ToukiJohoSyougyou, so any other item type throws
            // InvalidCastException.
            foreach (ToukiJohoSyougyou item in this)
            {
                kvbList.Add(item.ToKVBag());
            }

            return kvbList;
        }
    }
}
