namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>DoCmdサービスへのリクエストのインターフェース
    /// </summary>
    public interface IJalsaLiaDoCmdRequest : IJalsaLiaDoCmdData
    {
    }
}
