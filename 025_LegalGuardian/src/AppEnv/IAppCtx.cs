using Legal.Guardian.AppUpdate;

namespace Legal.Guardian.AppEnv
{
    /// <summary>
    /// AppCtxインタフェース
    /// </summary>
    public interface IAppCtx
    {
        /// <summary>
        /// 実行中のEnvironment
        /// </summary>
        AppUpdateTargetEnv CurrentAppEnv { get; }

        /// <summary>
        /// 最新情報が公開されているWebAppFeed
        /// </summary>
        WebAppFeed WebAppFeed { get; }

        #region アプリケーションを終了する
        /// <summary>
        /// アプリケーションを終了する
        /// </summary>
        void DoAppExit();

        /// <summary>
        /// アプリケーションを再起動する
        /// </summary>
        void DoReboot();

        /// <summary>
        /// 再起動処理中
        /// </summary>
        bool InRebootProcess { get; }

        /// <summary>
        /// 再起動処理開始のマーキング
        /// </summary>
        void OnStartRebootProcess();
        #endregion

        #region アプリケーション初期化
        /// <summary>
        /// アプリケーションの初期化メソッド
        /// </summary>
        /// <param name="bCreateDataSotre">データのコピーを行うならTrue</param>
        void InitializeApp(bool bCreateDataSotre);
        #endregion

        #region アプリケーションシャットダウンサブルーチン
        /// <summary>
        /// アプリケーションのシャットダウン処理
        /// </summary>
        void OnAppShutdown();
        #endregion

        #region 再起動処理時コマンドライン設定
        /// <summary>
        /// 再起動コマンドライン
        /// </summary>
        string RebootCommandLine { get; set; }
        #endregion

        #region StartUpコマンドライン設定
        /// <summary>
        /// StartUp args
        /// </summary>
        string[] AppStartupArgs { get; }

        /// <summary>
        /// AppStartupArgsを設定する
        /// </summary>
        /// <param name="args"></param>
        void SetAppStartupArgs(string[] args);
        #endregion
    }
}
