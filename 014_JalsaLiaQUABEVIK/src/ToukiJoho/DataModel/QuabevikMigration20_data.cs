/*
 * Data objects copy themselves to and from key/value bags by property name through
 * DataReflectUtil. UpdatePropertyList limits which properties ToKVBag exports, and
 * ToukiJohoSyougyou fixes that list to its three string properties.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using JalsaLia.Util;
using JalsaLia.QUABEVIK.ToukiJoho.DataModel;
using JalsaLia.QUABEVIK.ToukiJoho.Util;

namespace JalsaLia.QUABEVIK.ToukiJoho.DataModel
{
    /// <summary>
    /// 投記情報データのベースクラス
    /// </summary>
    public class ToukiJohoDataBase
    {
        /// <summary>
        /// ToKVBag matches entries against property names with case-sensitive string equality;
        /// FromKVBag does not consult this list and sets every key it receives.
        /// </summary>
        public List<string> UpdatePropertyList = new List<string>();

        /// <summary>
        /// KVBagの値で自身を上書き
        /// </summary>
        /// <param name="kvb"></param>
        public void FromKVBag(IKVBag kvb)
        {
            foreach (KeyValuePair<string, string> kv in kvb)
            {
                DataReflectUtil.SetByPropName(this, kv.Key, kv.Value);
            }
        }

        /// <summary>
        /// 自身をKVBagへ変換
        /// </summary>
        /// <returns></returns>
        public IKVBag ToKVBag()
        {
            KVBag kvb = new KVBag();

            foreach (string propName in DataReflectUtil.GetPropNames(this))
            {
                if (UpdatePropertyList.Contains(propName))
                {
                    object propValue = DataReflectUtil.GetByPropName(this, propName);
                    // A null property becomes an empty string, so every listed property appears in
                    // the bag.
                    string strPropValue = (propValue != null ? propValue.ToString() : string.Empty);
                    kvb.SetValue(propName, strPropValue);
                }
            }

            return kvb;
        }
    }

    /// <summary>
    /// 商業のデータクラス
    /// </summary>
    public class ToukiJohoSyougyou : ToukiJohoDataBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToukiJohoSyougyou()
        {
            // This replaces the empty list from the field initializer, so only Id, MeiboId and
            // AcqDate are exported.
            UpdatePropertyList = new List<string>()
            {
                "Id", "MeiboId", "AcqDate"
            };
        }

        /// <summary>
        /// 日付をDB格納形式に変換
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string ToDateTimeStr(DateTime date)
        {
            // Hours are written in 24-hour form with seconds, in fixed year-month-day order.
            return date.ToString("yyyy/MM/dd HH:mm:ss");
        }

        public string Id { get; set; }
        public string MeiboId { get; set; }
        public string AcqDate { get; set; }
    }
}
