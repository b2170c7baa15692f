namespace Legal.G2Bridge.G2ENV
{
    /// <summary>
    /// 外部アクション名
    /// </summary>
	internal enum ExtActionType
    {
        /// <summary>
        /// 相対パスを直接開く
        /// </summary>
        NavigateTo,

        /// <summary>
        /// イベント実行
        /// </summary>
        DoCmd,

        /// <summary>
        /// 画面遷移の可否確認
        /// </summary>
        CanNavigate
    }
}
