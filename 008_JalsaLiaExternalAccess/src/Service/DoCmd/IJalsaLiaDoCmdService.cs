namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>DoCmdコマンドを受け付けるサービスのインターフェース
    /// </summary>
    public interface IJalsaLiaDoCmdService : IJalsaLiaService
    {
        /// <summary>コマンドを実行する</summary>
        /// <param name="command">アプリケーション実行要求コマンド名（例: "Anchor/GetStatus"）</param>
        /// <param name="parameter">アプリケーション引数</param>
        /// <param name="request">アプリケーション要求入力情報</param>
        /// <returns>アプリケーション実行要求結果</returns>
        IJalsaLiaDoCmdResponse DoCmd(string command, IJalsaLiaDoCmdParameter parameter, IJalsaLiaDoCmdRequest request);
    }
}
