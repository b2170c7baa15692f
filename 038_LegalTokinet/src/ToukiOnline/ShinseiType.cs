namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// 申請種別列挙
    /// </summary>
    public enum ShinseiType
    {
        /// <summary>
        /// NoSelect is 0, so a default-initialized value means nothing is chosen.
        /// </summary>
        NoSelect = 0,   // 未選択
        Kyoutaku,       // 共託
        SKouken,        // S抗弾
        Kosho,          // 供託
        Otsugou         // 乙号
    }
}
