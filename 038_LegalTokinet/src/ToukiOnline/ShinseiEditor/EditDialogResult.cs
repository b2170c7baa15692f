namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    /// <summary>
    /// 編集ダイアログ返却値。
    /// </summary>
    public enum EditDialogResult
    {
        /// <summary>
        /// Returned by the edit dialog; only DataSetCreated means the submission data was produced.
        /// </summary>
        Canceled,       // キャンセル
        Once,           // 下書き保存
        DataSetCreated  // 申請データ作成
    }
}
