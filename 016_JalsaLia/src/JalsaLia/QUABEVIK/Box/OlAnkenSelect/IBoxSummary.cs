using System;
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.Box.OlAnkenSelect
{
    /// <summary>
    /// オンライン案件一覧向けのサマリデータを表したインターフェース
    /// </summary>
    public interface IBoxSummary
    {
        /// <summary>
        /// BOX番号
        /// </summary>
        int BoxNo { get; }

        /// <summary>
        /// タイトル
        /// </summary>
        string BoxTitle { get; }

        /// <summary>
        /// 案件ID
        /// </summary>
        int AnkenID { get; }

        /// <summary>
        /// 権利者
        /// </summary>
        string Kenrisya { get; }

        /// <summary>
        /// 最終更新日時
        /// </summary>
        DateTime? SaishuKoshinNichiji { get; }

        /// <summary>
        /// 処理状況
        /// </summary>
        string ShoriJokyoStr { get; }

        /// <summary>
        /// 申請番号
        /// </summary>
        string ShinseiBango { get; }

        /// <summary>
        /// 案件名
        /// </summary>
        string AnkenMei { get; }

        /// <summary>
        /// 甲Ｆ有無
        /// </summary>
        string Kobunsyo { get; }

        /// <summary>
        /// 甲Ｆ通知フラグ
        /// </summary>
        int KobunsyoTuchi { get; }

        /// <summary>
        /// 登記所
        /// </summary>
        string Toukisyo { get; }

        /// <summary>
        /// 新）物件種別
        /// </summary>
        string CategoryID { get; }

        /// <summary>
        /// 作成日
        /// </summary>
        DateTime? CreateDate { get; }

        /// <summary>
        /// 元データ
        /// </summary>
        IKVBag Content { get; }

    }
}
