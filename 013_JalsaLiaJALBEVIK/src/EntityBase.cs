/*
 * Gives entities a key/value bag and typed read and write helpers over it, storing every value as
 * text: ints through ToString, dates as yyyyMMdd, and bools as "1" or "0". The string helpers
 * swallow errors and the date reader falls back to DateTime.MinValue. The constructor and
 * FromKVBag load a bag, and ToKVBag hands out the CloneKVBag result for saving.
 */
using System;
using JalsaLia.Util;

namespace JalsaLia.JALBEVIK {
    /// <summary>
    /// ドメイン層で使用する抽象モデルクラス
    /// エンティティのIKVBagへの変換処理及び、読み書き処理を提供する
    /// </summary>
    public abstract class EntityBase : IKVBagConvert {

        /// <summary>
        /// ドメイン層で使用するデータの入れ物
        /// </summary>
        protected IKVBag _kvb = new KVBag();

        protected EntityBase() {

        }

        /// <summary>
        /// A null bag is ignored, and the entity stays empty.
        /// </summary>
        protected EntityBase(IKVBag kvb) {
            if (kvb != null) {
                _kvb.CopyFrom(kvb);
            }
        }

        //=============================================================================================================
        #region 読み書きメソッド

        /// <summary>
        /// 型に応じたデータを登録する
        /// </summary>
        protected void setValueString(string key, string value) {
            try {
                _kvb[key] = value;
            } catch { }
        }
        
        /// <summary>
        /// 型に応じたデータを取得する
        /// </summary>
        protected string getValueString(string key) {
            string output = string.Empty;
            try {
                // A failing lookup is caught and a null value is replaced, so callers always get a
                // string, empty when the key is absent.
                output = _kvb[key];
            } catch { }
            if (output != null) {
                return output;
            }
            return string.Empty;
        }

        /// <summary>
        /// 型に応じたデータを登録する
        /// </summary>
        protected void setValueInt(string key, int value) {
            setValueString(key, value.ToString());
        }
        
        /// <summary>
        /// 型に応じたデータを取得する
        /// </summary>
        protected int getValueInt(string key) {
            string s = getValueString(key);
            return CastUtility.ToInt(s);
        }
        

        /// <summary>
        /// 型に応じたデータを登録する
        /// </summary>
        protected void setValueDate(string key, DateTime date) {
            // Only the day is kept; the time of day is dropped.
            string s = date.ToString("yyyyMMdd");
            setValueString(key, s);
        }

        /// <summary>
        /// 型に応じたデータを取得する
        /// </summary>
        protected DateTime getValueDate(string key) {
            DateTime output = DateTime.MinValue;
            try {
                int val = CastUtility.ToInt(getValueString(key));
                // Padding to eight digits lets short values split into year, month and day. For
                // example, 1231 becomes 00001231, DateTime rejects year 0, and the catch returns
                // MinValue.
                string s = val.ToString("00000000");
                int yy = CastUtility.ToInt(s.Substring(0, 4));
                int mm = CastUtility.ToInt(s.Substring(4, 2));
                int dd = CastUtility.ToInt(s.Substring(6, 2));
                output = new DateTime(yy, mm, dd);
            } catch { }
            return output;
        }

        /// <summary>
        /// 型に応じたデータを登録する
        /// </summary>
        protected void SetValueBool(string key, bool value) {
            string s = (value) ? "1" : "0";
            setValueString(key, s);
        }

        /// <summary>
        /// 型に応じたデータを取得する
        /// </summary>
        protected bool GetValueBool(string key) {
            string s = getValueString(key);
            return CastUtility.ToBool(s);
        }
        #endregion

        //=============================================================================================================
        #region IKVBagConvert メンバ
        /// <summary>
        /// IKVBagの内容をエンティティに取り込む
        /// </summary> 
        public void FromKVBag(IKVBag kvb) {
            if (kvb == null) {
                return;
            }
            _kvb.CopyFrom(kvb);
        }

        /// <summary>
        /// 内部のIKVBagを複製して返す
        /// </summary> 
        public IKVBag ToKVBag() {
            // Callers receive the CloneKVBag result, not _kvb itself.
            IKVBag output = _kvb.CloneKVBag();
            return output;
        }
        #endregion

    }
}
