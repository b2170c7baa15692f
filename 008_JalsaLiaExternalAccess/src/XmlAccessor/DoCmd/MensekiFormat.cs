namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// 面積根拠情報のフォーマットを表す列挙型です。
    /// </summary>
    public enum MensekiFormat
    {
        /// <summary>
        /// 末尾に「㎡」をつける値
        /// </summary>
        EndUnit,

        /// <summary>
        /// 末尾に「平方メートル」をつける値
        /// </summary>
        EndUnitJP,

        /// <summary>
        /// 「平方メートル」を「㎡」に変換する値
        /// </summary>
        CenterUnit,

        /// <summary>
        /// 「㎡」及び「平方メートル」表記を含まない値
        /// </summary>
        NoneUnit
    }
}
