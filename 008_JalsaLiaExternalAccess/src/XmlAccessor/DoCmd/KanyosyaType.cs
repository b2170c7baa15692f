namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 関与者の種別を表す列挙型です。
    /// </summary>
    public enum KanyosyaType
    {
        /// <summary>
        /// 不明
        /// </summary>
        UnKnown,
        /// <summary>
        /// 個人
        /// </summary>
        Kojin,
        /// <summary>
        /// 法人
        /// </summary>
        Hojin
    }
}
