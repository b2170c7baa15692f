/*
 * Stores and queries links between an item, identified by category and LTjsID, and a numeric G2ID,
 * together with that item's date, in one table of "ToukiboDB". Public methods build
 * QueryExpression lists or SQL text and pass them to the private Get, to Update or to a direct
 * Execute. Rows are converted by toObject and toKvbag, and the category is stored as the text
 * "BukkenBox" or "SyougyouBox". Instance returns a new object on each access, and the class keeps
 * no state besides constants, so the calls need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalsaLia.Database;
using JalsaLia.Util;
using Legal.G2Bridge.G2Storage;
using JalsaLia.QUABEVIK.ToukiJoho.Util.LTjsG2Link;

namespace JalsaLia.QUABEVIK.ToukiJoho.Util
{
    /// <summary>
    /// 登記情報事務所のレイアウトテンプレートとG2側のID関連のユーティリティクラスです。
    /// </summary>
    public class LTjsG2LinkUtil
    {
        /// <summary>
        /// These table and column names must match the stored schema, because every query and the
        /// hand-built DELETE use them.
        /// </summary>
        private const string CONNECTION_NAME = "ToukiboDB";
        private const string TABLE_LTjsG2Link = "LTjsG2_link";
        private const string FIELD_Category = "category";
        private const string FIELD_LTjsID = "ltjsid";
        private const string FIELD_G2ID = "g2id";
        private const string FIELD_LTjsDate = "ltjsdate";

        /// <summary>
        /// 指定された条件でLTjsG2リンクのデータを取得します。
        /// </summary>
        /// <param name="expressions">条件式</param>
        /// <returns>取得したデータ</returns>
        /// <remarks>指定された条件で対象データを取得します。</remarks>
        private IKVBagList Get(List<QueryExpression> expressions)
        {
            var p = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
            var condition = new QueryCondition();
            condition.TableName = TABLE_LTjsG2Link;

            if (expressions != null)
            {
                foreach (var item in expressions) { condition.AddExpression(item); }
            }

            return p.Get(condition);
        }

        /// <summary>
        /// LTJsG2データをDBに反映します。
        /// </summary>
        /// <param name="kvb">LTJsLinkデータ</param>
        /// <returns>結果</returns>
        private bool Update(IKVBag kvb)
        {
            // Any exception from the pool or from Set is swallowed, so a thrown error and a false
            // result from Set both reach the caller as false.
            try
            {
                var p = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
                var res = p.Set(TABLE_LTjsG2Link, kvb);
                return res;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// LTjsG2Linkの項目群orオブジェクトに変換
        /// </summary>
        /// <param name="kv"></param>
        /// <returns></returns>
        private LTjsG2Item toObject(IKVBag kv)
        {
            // Only "BukkenBox", in any letter case, yields BukkenBox, and any other text becomes
            // SyougyouBox. int.Parse throws when g2id is not a whole number, and that exception
            // propagates out of the public Get.
            return new LTjsG2Item
            {
                Category = (kv[FIELD_Category].Equals("BukkenBox", StringComparison.OrdinalIgnoreCase)) ? CategoryType.BukkenBox : CategoryType.SyougyouBox,
                LTjsID = kv[FIELD_LTjsID],
                G2ID = int.Parse(kv[FIELD_G2ID]),
                LTjsDate = kv[FIELD_LTjsDate]
            };
        }

        /// <summary>
        /// LTjsG2Link項目リストに変換
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private IKVBag toKvbag(LTjsG2Item item)
        {
            var ret = new KVBag();
            ret.SetValue(FIELD_Category, getCategoryString(item.Category));
            ret.SetValue(FIELD_LTjsID, item.LTjsID);
            ret.SetValue(FIELD_G2ID, item.G2ID.ToString());
            ret.SetValue(FIELD_LTjsDate, item.LTjsDate);
            return ret;
        }

        private string getCategoryString(CategoryType category)
        {
            // This is the inverse of the mapping in toObject, so a round trip through toKvbag and
            // toObject keeps the category.
            return (category.Equals(CategoryType.BukkenBox)) ? "BukkenBox" : "SyougyouBox";
        }

        #region パブリック メソッド

        /// <summary>
        /// インスタンスを取得します。
        /// </summary>
        public static LTjsG2LinkUtil Instance
        {
            get
            {
                // A new instance is built on every access, which works because the class holds no
                // per-instance data.
                var inst = new LTjsG2LinkUtil();
                return inst;
            }
        }

        /// <summary>
        /// カテゴリー文字列をCategoryTypeに変換します。
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public CategoryType ConvertCategory(string category)
        {
            // The default here runs the other way from toObject. Only "SyougyouBox", in any case,
            // gives SyougyouBox, and any other text, such as "Foo", gives BukkenBox. A null
            // argument throws NullReferenceException.
            if (category.Equals("SyougyouBox", StringComparison.OrdinalIgnoreCase))
            {
                return CategoryType.SyougyouBox;
            }
            return CategoryType.BukkenBox;
        }

        /// <summary>
        /// カテゴリIDでリストを取得します
        /// </summary>
        /// <exception cref="Exception">CategoryID未指定</exception> 
        /// <param name="category"></param>
        /// <param name="tjsid">CategoryID</param>
        /// <returns></returns>
        public LTjsG2Item[] Get(CategoryType category, string tjsid)
        {
            // A null or empty ID throws before any query runs.
            if (string.IsNullOrEmpty(tjsid))
                throw new Exception("CategoryIDが指定されていません");

            List<QueryExpression> exps = new List<QueryExpression>();
            var exp = QueryExpression.Create(FIELD_Category, QueryOperator.StringEqual, getCategoryString(category));
            exps.Add(exp);
            exp = QueryExpression.Create(FIELD_LTjsID, QueryOperator.StringEqual, tjsid);
            exps.Add(exp);

            List<LTjsG2Item> ret = new List<LTjsG2Item>();
            foreach (var item in Get(exps))
            {
                var g2item = toObject(item);
                ret.Add(g2item);
            }
            // Returns an empty array, not null, when nothing matches, and returns several items if
            // several rows share the category and ID.
            return ret.ToArray();
        }

        /// <summary>
        /// 指定されたLTjsG2リンクのデータを削除します。
        /// </summary>
        /// <param name="category"></param>
        /// <param name="ltjsid"></param>
        /// <returns></returns>
        public bool Delete(CategoryType category,string ltjsid)
        {
            try
            {
                var p = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
                // Single quotes in ltjsid are doubled before it goes inside the quoted literal, so
                // O'Ya becomes O''Ya. A null ID becomes an empty string.
                string sql = "DELETE FROM " + TABLE_LTjsG2Link + " WHERE (" + FIELD_Category + "='" + getCategoryString(category) + "') AND (" + FIELD_LTjsID + "='" + (ltjsid ?? string.Empty).Replace("'", "''") + "')";

                // The result comes from the provider. Any thrown error is swallowed below, and the
                // method then returns false.
                var res = p.Execute(sql);
                return res;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// LTjsG2データをDBに反映します。
        /// </summary>
        /// <param name="item">LTjsLinkデータ</param>
        /// <returns>結果</returns>
        public bool Update(LTjsG2Item item)
        {
            // The item is converted to column values first, and G2ID is stored as its decimal
            // text.
            var kvb = toKvbag(item);
            return Update(kvb);
        }

        /// <summary>
        /// 指定されたCategory、ID、登記情報DATEの存在チェックを行う
        /// </summary>
        /// <param name="category"></param>
        /// <param name="tjsid"></param>
        /// <param name="ymdhms"></param>
        /// <returns></returns>
        public bool Exists(CategoryType category, string tjsid, string ymdhms)
        {
            // Only the first row from Get is examined, and Get throws when tjsid is null or empty.
            // Both dates are fixed-width YYYYMMDDhhmmss digit strings, so comparing them as text
            // orders them by time. A stored value equal to or later than ymdhms returns true, and
            // an earlier one returns false. A null or empty ymdhms makes any existing row count.
            var ret = Get(category, tjsid);
            if (ret.Count() > 0)
            {
                LTjsG2Item item = ret.ElementAt(0);
                string now = item.LTjsDate;
                if (string.IsNullOrEmpty(ymdhms) || now.CompareTo(ymdhms) >= 0) return true;

                return false;
            }
            return false;
        }

        /// <summary>
        /// g2idから存在チェックを行う
        /// </summary>
        /// <param name="category"></param>
        /// <param name="g2id"></param>
        /// <returns></returns>
        public bool ExistsG2(CategoryType category, string g2id)
        {
            // Matches on category and G2ID only, ignoring LTjsID and the date.
            List<QueryExpression> exps = new List<QueryExpression>();
            var exp = QueryExpression.Create(FIELD_Category, QueryOperator.StringEqual, getCategoryString(category));
            exps.Add(exp);
            // The ID must be equal: g2id "12" does not match stored IDs 120 or 1234.
            exp = QueryExpression.Create(FIELD_G2ID, QueryOperator.NumEqual, g2id);
            exps.Add(exp);

            // Only existence matters: the first returned row ends the method with true.
            foreach (var item in Get(exps))
            {
                return true;
            }
            return false;
        }

        #endregion パブリック メソッド
    }
}
