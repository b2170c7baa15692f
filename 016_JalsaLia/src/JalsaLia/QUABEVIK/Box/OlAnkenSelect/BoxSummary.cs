/*
 * Presents one row of the online case query, held as an IKVBag, through the OlAnkenSelect
 * IBoxSummary properties, plus formatted text properties for display. Each getter reads its key
 * from the bag when called; numbers go through Int32.TryParse and dates are rebuilt from a run of
 * digits into a date-and-time string before DateTime.TryParse. Missing or unreadable values become
 * an empty string, 0 or null instead of throwing, and derived texts such as KobunsyoStr are worked
 * out from those results.
 */
using System;
using JalsaLia.Database;
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.Box.OlAnkenSelect
{
    /// <summary>
    /// オンライン案件一覧向けのサマリデータ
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
            // A null bag gives a null summary; the caller adds whatever comes back to its list
            // unchanged.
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

            // A missing key reads as an empty string; the number and date readers then turn that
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

            // Empty text, non-numeric text and values outside the Int32 range all give 0.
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
                //フォーマットを一般的なものに戻す（年月日 時分秒で統一する）
                v += "00000000000000";
                // Fourteen padding zeros keep every Substring inside the string: a fourteen-digit
                // yyyyMMddHHmmss value becomes "yyyy/MM/dd HH:mm:ss", and an eight-digit yyyyMMdd
                // value gets the time 00:00:00.
                v = v.Substring(0, 4) + @"/" + v.Substring(4, 2) + @"/" + v.Substring(6, 2)
                        + @" " + v.Substring(8, 2) + @":" + v.Substring(10, 2) + @":" + v.Substring(12, 2);
            }

            // Empty input, or pieces that form no real date or time (such as a month of "00" from
            // a short value), give null.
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
            // The box number comes from the BoxNo column of the query, not from lngBoxNo as in the
            // BOX table.
            get { return this.getContentInt32("BoxNo"); }
        }

        /// <summary>
        /// タイトル
        /// </summary>
        public string BoxTitle
        {
            get { return this.getContentString("BoxTitle"); }
        }

        /// <summary>
        /// 案件ID
        /// </summary>
        public int AnkenID
        {
            get { return this.getContentInt32("AnkenID"); }
        }

        /// <summary>
        /// 権利者
        /// </summary>
        public string Kenrisya
        {
            get { return this.getContentString("Kenrisya"); }
        }

        /// <summary>
        /// 最終更新日時
        /// </summary>
        public DateTime? SaishuKoshinNichiji
        {
            get { return this.getContentDate("SaishuKoshinNichiji"); }
        }

        /// <summary>
        /// 最終更新日時（文字列）
        /// </summary>
        public string SaishuKoshinNichijiStr
        {
            get
            {
                if (this.SaishuKoshinNichiji == null)
                {
                    return string.Empty;
                }

                // Shown with a 24-hour clock down to the second; a missing or unparsable timestamp
                // shows as an empty string.
                return this.SaishuKoshinNichiji.Value.ToString("yyyy/MM/dd HH:mm:ss");
            }
        }

        /// <summary>
        /// 処理状況
        /// </summary>
        public string ShoriJokyoStr
        {
            get { return this.getContentString("ShoriJokyoStr"); }
        }

        /// <summary>
        /// 申請番号
        /// </summary>
        public string ShinseiBango
        {
            get { return this.getContentString("ShinseiBangou"); }
        }

        /// <summary>
        /// 案件名
        /// </summary>
        public string AnkenMei
        {
            get { return this.getContentString("AnkenMei"); }
        }

        /// <summary>
        /// 甲Ｆ有無
        /// </summary>
        public string Kobunsyo
        {
            get { return this.getContentString("Kobunsyo"); }
        }

        /// <summary>
        /// 甲Ｆ通知フラグ
        /// </summary>
        public int KobunsyoTuchi
        {
            get { return this.getContentInt32("KobunsyoTuchi"); }
        }

        /// <summary>
        /// 甲Ｆ通知
        /// </summary>
        public string KobunsyoStr
        {
            get
            {
                // Any flag of 0 or less, including a missing or non-numeric column read as 0,
                // shows nothing; every positive value shows "あり".
                if (this.KobunsyoTuchi <= 0)
                {
                    return string.Empty;
                }

                return "あり";
            }
        }

        /// <summary>
        /// 登記所
        /// </summary>
        public string Toukisyo
        {
            get { return this.getContentString("Toukisyo"); }
        }

        /// <summary>
        /// 新）物件種別
        /// </summary>
        public string CategoryID
        {
            get { return this.getContentString("CategoryID"); }
        }

        /// <summary>
        /// 作成日
        /// </summary>
        public DateTime? CreateDate
        {
            get
            {
                // lngCreateDate holds only a date, so after the padding above it parses to
                // midnight of that day.
                return this.getContentDate("lngCreateDate");
            }
        }

        public string CreateDateStr
        {
            get
            {
                if (this.CreateDate == null)
                {
                    return string.Empty;
                }

                // Only the date part is shown; the padded midnight time is dropped.
                return this.CreateDate.Value.ToString("yyyy/MM/dd");
            }
        }

        /// <summary>
        /// 元データ
        /// </summary>
        public IKVBag Content
        {
            get
            {
                // The wrapped bag itself, for columns that have no property of their own.
                return _kvb;
            }
        }
        #endregion

    }
}
