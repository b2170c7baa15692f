namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>DoCmdサービスからのレスポンスのインターフェース
    /// </summary>
    public interface IJalsaLiaDoCmdResponse : IJalsaLiaDoCmdData
    {
        /// <summary>処理結果ステータス</summary>
        ResponseStatus Status { get; set; }
    }
}
