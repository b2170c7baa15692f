namespace Legal.Tokinet.Exchanger.Shintaku
{
    /// <summary>
    /// 名称：連携目録管理番号を表す列挙型定義
    /// </summary>
    public enum RenkeiMokurokuKanriBango
    {
        /// <summary>
        /// 既定値0
        /// </summary>
        Default = 0,
    }
}
