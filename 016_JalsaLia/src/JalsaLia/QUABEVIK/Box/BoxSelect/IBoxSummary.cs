using System;
using JalsaLia.Util;

namespace JalsaLia.QUABEVIK.Box.BoxSelect
{
    /// <summary>
    /// BOX一覧向けのサマリデータを表したインターフェース
    /// </summary>
    public interface IBoxSummary
    {
        /// <summary>
        /// BOX番号
        /// </summary>
        int BoxNo{get;}
        /// <summary>
        /// タイトル
        /// </summary>
        string Title{get;}
        /// <summary>
        /// 依頼者
        /// </summary>
        string Iraisya{ get;}
        /// <summary>
        /// 担当者
        /// </summary>
        string Tantousya{ get;}
        /// <summary>
        /// 作成日
        /// </summary>
        DateTime? CreateDate{get;}
        /// <summary>
        /// 元データ
        /// </summary>
        IKVBag Content{get;}
    }
}
