namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// 申請書作成用状態列挙
    /// </summary>
    public enum AnkenStatus
    {
        /// <summary>
        /// Two-state creation status; values are implicit from 0.
        /// </summary>
        SakuseiChuu,      // 作成中
        SakuseiZumi       // 作成済み
    }
}
