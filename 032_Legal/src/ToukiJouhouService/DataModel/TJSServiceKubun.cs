namespace Legal.ToukiJouhouService.DataModel
{
    /// <summary>
    /// 不動産の種類
    /// </summary>
    public enum TJSFudousanKind
    {
        /// <summary>
        /// 土地
        /// </summary>
        Tochi,

        /// <summary>
        /// 建物
        /// </summary>
        Tatemono,

        FudousanSoshiki,
        FudousanKatsujiki,
        Syuugouteki
    };

    /// <summary>
    /// 不動産登記の請求種類
    /// </summary>
    public enum TJSFudousanSeikyuuSyurui
    {
        /// <summary>
        /// 全部事項
        /// </summary>
        ZenbuJikou = 0,

        /// <summary>
        /// 所有者事項
        /// </summary>
        SyoyuusyaJikou,

        /// <summary>
        /// 地図
        /// </summary>
        Chizu,

        /// <summary>
        /// 所在図
        /// </summary>
        Syozaizu,

        /// <summary>
        /// 地積測量図
        /// </summary>
        ChiekikenZumen,

        /// <summary>
        /// 建物図面
        /// </summary>
        TatemonoZumen,

        /// <summary>
        /// 登記情報提供制度による請求
        /// </summary>
        登記情報提供制度
    };

    /// <summary>
    /// 共同担保目録の請求有無
    /// </summary>
    public enum TJSKyoutanSeikyuu
    {
        /// <summary>
        /// なし
        /// </summary>
        No,

        /// <summary>
        /// あり
        /// </summary>
        Yes,

        /// <summary>
        /// 現に効力を有するもの
        /// </summary>
        Present,

        /// <summary>
        /// 請求の有無を選んでいない
        /// </summary>
        NO_SHUDAN
    };

    /// <summary>
    /// 信託目録の請求有無
    /// </summary>
    public enum TJSShintakuSeikyuu
    {
        /// <summary>
        /// なし
        /// </summary>
        No,

        /// <summary>
        /// あり
        /// </summary>
        Yes,

        /// <summary>
        /// 現に効力を有するもの
        /// </summary>
        Present,

        /// <summary>
        /// 請求の有無を選んでいない
        /// </summary>
        NO_SHUDAN
    };

    /// <summary>
    /// Service type
    /// </summary>
    public enum TJSServiceKubun
    {
        /// <summary>
        /// 不動産
        /// </summary>
        Fudousan = 0,
        /// <summary>
        /// 商業・法人
        /// </summary>
        Syougyou = 1,
        /// <summary>
        /// 解析前
        /// </summary>
        Unknown = 2,
        /// <summary>
        /// 不動産の登記事項証明書（オンライン）
        /// </summary>
        WebFudousanShoumei_MitakuKiChizu = 3
    }

    /// <summary>
    /// 請求状態
    /// </summary>
    public enum TJSSeikyuuCtxState
    {
        /// <summary>
        /// 未請求
        /// </summary>
        Miseikyuu,
        /// <summary>
        /// 成功
        /// </summary>
        Success,
        /// <summary>
        /// 失敗
        /// </summary>
        Fail,
        /// <summary>
        /// 画面遷移中
        /// </summary>
        InNavigation,
        /// <summary>
        /// 取得はできたけど、保存できなかった
        /// </summary>
        SaveFail,

        Waiting,
        Running,
        NaviStarted,
        NavigatorWarning,
        CancelByCancelButton,
        Error,
        Finish,
        OK,
        ResultStored,
        WellDone
    }

    /// <summary>
    /// 利用者の種類
    /// </summary>
    public enum TJSUserAccountType
    {
        /// <summary>
        /// 個人
        /// </summary>
        Kojin,
        /// <summary>
        /// 法人
        /// </summary>
        Houjin
    }
}
