namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// ゥ｡<para>
    /// 斤要侃曰議
    /// </para>
    /// </summary>
    public class ShinseiXmlData
    {
        /// <summary>
        /// ゥ｡<para>
        /// 旭哘
        /// </para>
        /// </summary>
        public string Kyoutakusha { get; set; }
        /// <summary>
        /// ゥ｡<para>
        /// 斤要繍燕
        /// </para>
        /// </summary>
        public string Shinseinin { get; set; }
        /// <summary>
        /// ゥ｡<para>
        /// 悶繍
        /// </para>
        /// </summary>
        public string Honnin { get; set; }
        /// <summary>
        /// ゥ｡<para>
        /// 孛孃叫
        /// </para>
        /// </summary>
        public string Kenrisha { get; set; }
        /// <summary>
        /// ゥ｡<para>
        /// 孛孃叫
        /// </para>
        /// </summary>
        public string Gimusha { get; set; }
        /// <summary>
        /// ゥ｡<para>
        /// 斤要捲歳
        /// </para>
        /// </summary>
        public string ShinseiBi { get; set; }
        /// <summary>
        /// ゥ｡<para>
        /// 猟周斤要袈催
        /// </para>
        /// </summary>
        public string ShoruiShinseiNo { get; set; }
    }
}
