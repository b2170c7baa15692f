namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// 見張番通知種別
    /// </summary>
    public enum MiharibanNotifyType
    {
        /// <summary>
        /// 関数処理中にシステムのクリティカル(例：ファイルアクセス失敗、処理が中断するエラーなど)な
        /// 情報(関数値)を通知する場合
        /// </summary>
        Error,

        /// <summary>
        /// 関数処理中にシステムの回復は可能なエラーや注意勧告(例：ネットワークアクセス失敗など)などを
        /// 通知する場合
        /// </summary>
        Warning,

        /// <summary>
        /// メール情報管理ファイルを作成する場合
        /// </summary>
        Information,
    }
}
