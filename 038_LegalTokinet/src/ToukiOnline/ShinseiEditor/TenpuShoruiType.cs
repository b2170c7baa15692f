namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// [2021.11.06 redmine #2744 オンライン申請 : 初期案]
    /// 添付書面登録用 書面種別
    /// </summary>
    public enum TenpuShoruiType
    {
        /// <summary>
        /// TenpuShorui is an attachment document, KanrenShorui a related document.
        /// </summary>
        TenpuShorui,
        KanrenShorui
    }
}
