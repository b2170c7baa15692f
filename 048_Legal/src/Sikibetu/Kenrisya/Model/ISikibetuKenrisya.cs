namespace Legal.Sikibetu.Kenrisya.Model
{
    /// <summary>
    /// 識別情報エクスポートデータ情報の権利者
    /// </summary>
    public interface ISikibetuKenrisya
    {
        /// <summary>
        /// 権利者住所
        /// </summary>
        string KeinrisyaJuusyo { get; set; }

        /// <summary>
        /// 権利者氏名
        /// </summary>
        string KenrisyaSimei { get; set; }

        /// <summary>
        /// 生年月日
        /// </summary>
        string KenrisyaBirthDate { get; set; }
    }
}
