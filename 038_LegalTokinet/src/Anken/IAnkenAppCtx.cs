using Legal.Tokinet.ToukiOnline;
namespace Legal.Tokinet.Anken
{
    /// <summary>
    /// コンテキストインターフェース.
    /// </summary>
    public interface IAnkenAppCtx
    {
        /// <summary>
        /// セッション参照プロパティ.
        /// </summary>
        AnkenSession Session { get; set; }

        /// <summary>
        /// 各アプリケーションの主たる機能実行.
        /// </summary>
        void Run();
        
        /// <summary>
        /// アプリケーションの終了コードの取得
        /// MenuAppMainから4000番台と8001 = 初回起動でエラーがあった場合の起動キャンセルのみを判定している
        /// </summary>
        int ExitCode { get;}

    }
}
