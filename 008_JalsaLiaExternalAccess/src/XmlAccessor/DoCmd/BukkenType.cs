namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 物件情報XMLのタイプを表す列挙型です。
    /// </summary>
    public enum BukkenType
    {
        /// <summary>
        /// 不明
        /// </summary>
        None,
        /// <summary>
        /// 登記簿(Toti)
        /// </summary>
        Toti,
        /// <summary>
        /// 登記簿(Tatemono)
        /// </summary>
        Tatemono,
        /// <summary>
        /// 登記簿(Kubun)
        /// </summary>
        Kubun
    }
}
