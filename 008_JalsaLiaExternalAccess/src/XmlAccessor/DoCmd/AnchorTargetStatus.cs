namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// アンカーデータの状態を表す列挙型です。
    /// </summary>
    public enum AnchorTargetStatus
    {
        /// <summary>
        /// 編集可能
        /// </summary>
        Editable,

        /// <summary>
        /// 読み取り専用
        /// </summary>
        ReadOnly,

        /// <summary>
        /// 排他中
        /// </summary>
        Locked,

        /// <summary>
        /// 削除済み
        /// </summary>
        Deleted,

        /// <summary>
        /// 元データが見つからない
        /// </summary>
        None,

        /// <summary>
        /// 不明
        /// </summary>
        UnKnown,
        /// <summary>
        /// 新規作成が必要（014 登記情報: 取込済み）
        /// </summary>
        NeedsCreate,
        /// <summary>
        /// 編集が必要（014 登記情報）
        /// </summary>
        NeedsEdit,
        /// <summary>
        /// 状態取得の失敗（014 登記情報: 対象なし）
        /// </summary>
        Error,
    }
}
