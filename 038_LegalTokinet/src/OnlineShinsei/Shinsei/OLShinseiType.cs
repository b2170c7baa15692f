namespace Legal.Tokinet.OnlineShinsei.Shinsei
{
    /// <summary>
    /// 申請DB手続き種別
    /// </summary>
    public enum OLShinseiType
    {
        /// <summary>
        /// Explicit codes; keep them fixed since they identify the type stored in the submission
        /// database.
        /// </summary>
        Unknown = 0,
        Otsugou = 10,       //乙号申請
        Kyoutaku = 11,      //共託申請
        SKouken = 12        //S抗弾申請
    }

    /// <summary>
    /// 申請データ処理状態
    /// </summary>
    public enum OLShinseiSyoriStatus
    {
        /// <summary>
        /// Codes are spaced apart and ordered by progress, so a higher value means a later stage.
        /// </summary>
        Unknown = 0,
        Sakuseichu = 3,          //作成中
        Sakuseizumi = 7,         //作成済
        Misousin = 10,           //未送信
        Sousinzumi = 20          //送信済       

    }

    /// <summary>
    /// 手続き区分
    /// </summary>
    public enum TetsudukiKubun
    {
        /// <summary>
        /// Explicit category codes; Mokuroku breaks the small-number pattern with 500.
        /// </summary>
        Unknown     = 0,    //不明
        Fudosan     = 5,    //不動産
        ShougyoHojin= 6,    //商業法人
        SKouken     = 7,    //S抗弾
        Saiken      = 8,    //債権
        Kyoutaku    = 9,    //共託
        DKousho    = 10,    //供託
        Dousan     = 12,    //動産
        /// <summary>
        /// [2022.05.18 redmine #2922 オンライン申請専用] 目録の区分コードは「500」
        /// </summary>
        Mokuroku   = 500    //目録（己目録）
    }
}
