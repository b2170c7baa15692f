using System.Resources;

namespace JalsaLia.ExternalAccess.Service.DoCmd.Anchor
{
    /// <summary>
    /// アンカー用の各アプリケーション内部DoCommandの定義を保持するクラスです。
    /// 実行コマンド定義（DoCommandのCommand部と対応して規定の値の部分定義）
    /// リクエスト情報のパラメタキー定義
    /// 他アプリケーションの規定の値などです。
    /// </summary> 
    public static class AnchorCommandDef
    {
        /// <summary>
        /// アンカー
        /// </summary>
        public const string Cmd_Anchor = "Anchor";

        /// <summary>
        /// アンカー作成
        /// </summary>
        public const string Cmd_Name_Anchor_CreateTarget = "CreateTarget";

        /// <summary>
        /// アンカー作成
        /// </summary>
        public const string Cmd_Path_Anchor_CreateTarget = "Anchor/CreateTarget";

        /// <summary>
        /// アンカー選択
        /// </summary>
        public const string Cmd_Name_Anchor_SelectTarget = "SelectTarget";

        /// <summary>
        /// アンカー選択
        /// </summary>
        public const string Cmd_Path_Anchor_SelectTarget = "Anchor/SelectTarget";

        /// <summary>
        /// アンカー一覧選択
        /// </summary>
        public const string Cmd_Name_Anchor_SelectTargetList = "SelectTargetList";

        /// <summary>
        /// アンカー一覧選択
        /// </summary>
        public const string Cmd_Path_Anchor_SelectTargetList = "Anchor/SelectTargetList";

        /// <summary>
        /// 共通フォーマットデータの取得（XML出力までの実装を想定）
        /// </summary>
        public const string Cmd_Name_Anchor_GetCommonFormatData = "GetCommonFromatData";

        /// <summary>
        /// 共通フォーマットデータの取得（XML出力までの実装を想定）
        /// </summary>
        public const string Cmd_Path_Anchor_GetCommonFormatData = "Anchor/GetCommonFromatData";

        /// <summary>
        /// アンカーの編集
        /// </summary>
        public const string Cmd_Name_Anchor_EditTarget = "EditTarget";

        /// <summary>
        /// アンカーの編集
        /// </summary>
        public const string Cmd_Path_Anchor_EditTarget = "Anchor/EditTarget";

        /// <summary>
        /// 共通フォーマットデータの追加
        /// </summary>
        public const string Cmd_Name_Anchor_AddCommonFormatData = "AddCommonFromatData";

        /// <summary>
        /// 共通フォーマットデータの追加
        /// </summary>
        public const string Cmd_Path_Anchor_AddCommonFormatData = "Anchor/AddCommonFromatData";

        /// <summary>
        /// アンカー削除
        /// </summary>
        public const string Cmd_Name_Anchor_DeleteTarget = "DeleteTarget";

        /// <summary>
        /// アンカー削除
        /// </summary>
        public const string Cmd_Path_Anchor_DeleteTarget = "Anchor/DeleteTarget";

        /// <summary>
        /// アンカー削除可能かチェック
        /// </summary>
        public const string Cmd_Name_Anchor_CanDeleteTarget = "CanDeleteTarget";

        /// <summary>
        /// アンカー削除可能かチェック
        /// </summary>
        public const string Cmd_Path_Anchor_CanDeleteTarget = "Anchor/CanDeleteTarget";

        /// <summary>
        /// アンカーデータの状態
        /// </summary>
        public const string Cmd_Name_Anchor_GetStatus = "GetStatus";

        /// <summary>
        /// アンカーデータの状態
        /// </summary>
        public const string Cmd_Path_Anchor_GetStatus = "Anchor/GetStatus";

        /// <summary>
        /// データバインドを生成するXML取得
        /// </summary>
        public const string Cmd_Name_Anchor_GetStream = "GetStream";

        /// <summary>
        /// データバインドを生成するXML取得
        /// </summary>
        public const string Cmd_Path_Anchor_GetStream = "Anchor/GetStream";
    }
}
