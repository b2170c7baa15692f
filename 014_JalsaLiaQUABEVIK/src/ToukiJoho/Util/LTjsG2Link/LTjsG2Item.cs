namespace JalsaLia.QUABEVIK.ToukiJoho.Util.LTjsG2Link
{
    /// <summary>
    /// LGL型情報事務所連携情報を保持するクラスです。
    /// </summary>
    public class LTjsG2Item
    {
        /// <summary>
        /// 登記情報事務所のカテゴリを取得または設定します。
        /// </summary>
        public CategoryType Category { get; set; }

        /// <summary>
        /// 登記情報事務所の物件・所属情報IDを取得または設定します。
        /// </summary>
        public string LTjsID { get; set; }
        /// <summary>
        /// 登記情報事務所側データの作成・更新日 YYYYMMDDhhmmss 14バイトを取得または設定します。
        /// </summary>
        public string LTjsDate { get; set; }
        /// <summary>
        /// 事件 or 会社ID を取得または設定します
        /// </summary>
        public int G2ID { get; set; }
    }
}
