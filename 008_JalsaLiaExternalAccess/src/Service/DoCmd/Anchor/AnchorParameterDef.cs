using System.Resources;

namespace JalsaLia.ExternalAccess.Service.DoCmd.Anchor
{
    /// <summary>
    /// アンカー用の各アプリケーション内部DoCommandのためのパラメタ定義を保持するクラスです。
    /// リクエスト情報のパラメタキー定義
    /// 他アプリケーションの規定の値など
    /// </summary> 
    public static class AnchorParameterDef
    {
        /// <summary>
        /// リクエスト情報 アプリケーション引数キー - 共通フォーマットデータ
        /// </summary> 
        public const string Request_Param_Key_Format = "anc-dat-fmt";

        /// <summary>
        /// リクエスト情報 アプリケーション引数キー - アンカーキー
        /// </summary> 
        public const string Request_Param_Key_AnchorKey = "anc-key";

        /// <summary>
        /// 価格調査サマリ情報（anc-dat-fmt値）
        /// </summary>
        public const string Format_Summary = "summary";

        /// <summary>
        /// 物件情報（anc-dat-fmt値）
        /// </summary>
        public const string Format_Bukken = "bukken";

        /// <summary>
        /// 関与者情報（anc-dat-fmt値）
        /// </summary>
        public const string Format_Kayosya = "kanyosya";

        /// <summary>
        /// 書類情報（anc-dat-fmt値）
        /// </summary>
        public const string Format_Syorui = "syorui";
    }
}
