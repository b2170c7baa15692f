/*
 * Presents one row from the "BOX" table, held as an IKVBag, through the IBoxSummary properties.
 * Nothing is copied when the row is attached: each getter reads its key from the bag when it is
 * called and converts the text to a string, an Int32 or a date. Missing keys and text that will
 * not convert become an empty string, 0 or null rather than throwing.
 */
using System;
using JalsaLia.Database;
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.Box.BoxSelect
{
    /// <summary>
    /// BOX一覧向けのサマリデータ
    /// </summary>
    public class BoxSummary : IBoxSummary
    {
        /// <summary>
        /// 内部データ用
        /// </summary>
        private IKVBag _kvb;

        /// <summary>
        /// I/Fに従った形での実体生成のための静的関数
        /// </summary>
        /// <param name="kvb">元データ</param>
        /// <returns>IBoxSummaryインスタンス</returns>
        static public BoxSummary Attatch(IKVBag kvb)
        {
            // A null bag gives a null result instead of an empty summary; callers add whatever is
            // returned straight into their lists.
            if (kvb == null)
            {
                return null;
            }
            else
            {
                BoxSummary ret = new BoxSummary();
                ret._kvb = kvb;
                return ret;
            }
        }

        /// <summary>
        /// 文字列型内容を取得
        /// </summary>
        /// <param name="key">取得したい文字列のキー</param>
        /// <returns>指定キーの文字列データ</returns>
        private string getContentString(string key)
        {
            if (_kvb == null)
            {
                return string.Empty;
            }

            // A missing key reads as an empty string, which the number and date readers then turn
            // into 0 and null.
            if (_kvb.ContainsKey(key) == false)
            {
                return string.Empty;
            }

            return _kvb[key];
        }

        /// <summary>
        /// 数値型(Int32)内容を取得
        /// </summary>
        /// <param name="key">取得したい数値のキー</param>
        /// <returns>指定キーの数値データ</returns>
        private Int32 getContentInt32(string key)
        {
            Int32 ret;

            // Empty text, text that is not a number and values beyond the Int32 range all fail
            // TryParse and give 0.
            if (Int32.TryParse(this.getContentString(key), out ret) == false)
            {
                return 0;
            }

            return ret;
        }

        /// <summary>
        /// 日付型内容を取得
        /// </summary>
        /// <param name="key">取得したい日付のキー</param>
        /// <returns>指定キーの日付データ</returns>
        private DateTime? getContentDate(string key)
        {
            string v = this.getContentString(key);
            DateTime t;

            //年月日結合されたvをなんとかしてTryParse()にかける
            if (!string.IsNullOrEmpty(v))
            {
                //フォーマットを一般的なものに戻す（DateTime三部式(年月日)で統一する）
                v += "00000000";
                // Appending eight zeros lets Substring never run past the end: an eight-digit
                // yyyyMMdd value becomes "yyyy/MM/dd", while a six-digit yyyyMM value gets day
                // "00" and so fails the parse below.
                v = v.Substring(0, 4) + @"/" + v.Substring(4, 2) + @"/" + v.Substring(6, 2);
            }

            // An empty value skips the reformatting, fails here and gives null, as does any text
            // whose pieces are not a valid calendar date.
            if (DateTime.TryParse(v, out t))
            {
                return t;
            }
            else
            {
                return null;
            }
        }

        #region IBoxSummary メンバ

        /// <summary>
        /// BOX番号
        /// </summary>
        public int BoxNo
        {
            get
            {
                return this.getContentInt32("lngBoxNo");
            }
        }
        /// <summary>
        /// タイトル
        /// </summary>
        public string Title
        {
            get
            {
                return this.getContentString("strTitle");
            }
        }

        /// <summary>
        /// 依頼者
        /// </summary>
        public string Iraisya
        {
            get
            {
                return this.getContentString("strIraisyaName");
            }
        }

        /// <summary>
        /// 担当者
        /// </summary>
        public string Tantousya
        {
            get
            {
                return this.getContentString("strTantousyaName");
            }
        }

        /// <summary>
        /// 作成日
        /// </summary>
        public DateTime? CreateDate
        {
            get
            {
                return this.getContentDate("lngCreateDate");
            }
        }

        /// <summary>
        /// Not part of IBoxSummary; gives the creation date as yyyy/MM/dd, or an empty string when
        /// the column is missing or cannot be parsed.
        /// </summary>
        public string CreateDateStr
        {
            get
            {
                if (this.CreateDate == null)
                {
                    return string.Empty;
                }

                return this.CreateDate.Value.ToString("yyyy/MM/dd");
            }
        }

        /// <summary>
        /// 元データ
        /// </summary>
        public IKVBag Content
        {
            // The wrapped bag itself, so a consumer can reach columns that have no property of
            // their own.
            get
            {
                return _kvb;
            }
        }
        #endregion

    }
}
