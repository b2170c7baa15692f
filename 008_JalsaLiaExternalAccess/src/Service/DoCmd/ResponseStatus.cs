namespace JalsaLia.ExternalAccess.Service.DoCmd
{
    /// <summary>DoCmdの処理結果ステータス
    /// </summary>
    public enum ResponseStatus
    {
        /// <summary>状態不明（未設定）</summary>
        StatusUnknown = 0,

        /// <summary>成功</summary>
        Success,

        /// <summary>成功（Successと同じ値）</summary>
        OK = Success,

        /// <summary>処理不可</summary>
        NG,

        /// <summary>キャンセル</summary>
        Cancel,

        /// <summary>エラー（本文に例外）</summary>
        Error,

        /// <summary>未サポートのコマンド</summary>
        NotSupport,

        /// <summary>対象が見つからない</summary>
        NotFound,

        /// <summary>未実装</summary>
        NotImplemented,
    }
}
