using System.Windows;

namespace JalsaLia.NAuth
{
    /// <summary>
    /// 認証アプリの動作コンテキスト
    /// </summary>
    public class AuthCtx
    {
        /// <summary>
        /// Owner starts null. AppTitle, AppVersion, AppType, AppIconPath and ShowWhatsNew are left
        /// for the host to set after construction.
        /// </summary>
        public AuthCtx(string resourceDir
            , GetTokinetUserCallback getTokinetUserCallback
            , ShowDialogCallback editTokinetUserCallback
            )
        {
            Owner = null;
            ResourceDir = resourceDir;
            GetTokinetUser = getTokinetUserCallback;
            EditTokinetUser = editTokinetUserCallback;
        }

        /// <summary>
        /// メニューバーの表示制御
        /// </summary>
        public bool AppMenuVisible { get; set; }

        /// <summary>
        /// アプリケーションのタイトルバー
        /// </summary>
        public string AppTitle { get; set; }

        /// <summary>
        /// アプリケーションのバージョン
        /// </summary>
        public string AppVersion { get; set; }

        /// <summary>
        /// アプリ終了時のメッセージ
        /// </summary>
        public string ExitMessage { get; set; }

        /// <summary>
        /// Xamlリソースなどが設置されているディレクトリ
        /// </summary>
        public string ResourceDir { get; set; }
        /// <summary>
        /// アプリのメインウィンドウ
        /// </summary>
        public Window Owner { get; set; }

        /// <summary>
        /// ユーザー情報を取得するコールバック
        /// </summary>
        public GetTokinetUserCallback GetTokinetUser;

        /// <summary>
        /// ユーザー情報入力画面を表示するコールバック
        /// </summary>
        public ShowDialogCallback EditTokinetUser;

        /// <summary>
        /// リーガル署名プラグインのバージョン情報を表示するコールバック
        /// </summary>
        public ShowDialogCallback ShowWhatsNew;

        /// <summary>
        /// アプリケーションの種別
        /// </summary>
        public AuthAppType AppType { get; set; }

        /// <summary>
        /// アイコンファイルのパス
        /// </summary>
        public string AppIconPath { get; set; }

    }
}
