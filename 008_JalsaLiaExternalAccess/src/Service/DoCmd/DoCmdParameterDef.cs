using System.Resources;

namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>
    /// 各アプリケーション内部DoCommandの定義を保持するクラスです。
    /// 実行コマンド定義（DoCommandのCommand部とCommand部に付加させるアプリケーションが定義する規定の値）
    /// リクエスト情報のアプリケーション引数キー定義
    /// 他アプリケーションの規定の値など
    /// </summary> 
    public static class DoCmdParameterDef
    {
        /// <summary>
        /// リクエスト情報 アプリケーション引数キー - 親ウィンドのハンドル
        /// </summary> 
        public const string Request_Param_Key_HWnd = "hwnd";

        /// <summary>
        /// リクエスト情報 アプリケーション引数キー - モードレス
        /// </summary> 
        public const string Request_Param_Key_Modeless = "modeless";
    }
}
