namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 性別を表す列挙型です。
    /// </summary>
    public enum KanyosyaGender
    {
        /// <summary>
        /// 不明
        /// </summary>
        UnKnown,
        /// <summary>
        /// 成年男性
        /// </summary>
        Man,
        /// <summary>
        /// 成年女性
        /// </summary>
        Woman
    }
}
