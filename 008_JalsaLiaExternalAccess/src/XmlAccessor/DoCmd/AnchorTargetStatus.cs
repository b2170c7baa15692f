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
    }
}
