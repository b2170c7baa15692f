namespace Legal.ToukiJouhouBox
{
    /// <summary>
    /// 登記情報ボックスの種類
    /// </summary>
    public enum ToukiJouhouBoxType
    {
        /// <summary>
        /// 物件
        /// </summary>
        BukkenBox = 0,

        /// <summary>
        /// 商業
        /// </summary>
        SyougyouBox = 1,
    }
}
