namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    #region 例外

    public enum TJSDownloadExceptionReason
    {
        /// <summary>
        /// Why a download failed. Error covers known but undefined errors, and Unknown covers
        /// unrecognised ones.
        /// </summary>
        NotEntry,        //未登録
        Seikyuzumi,      //請求済み
        Miseikyu,        //未請求
        NotExist,         //存在しない物件
        CapacityOver,     //受付容量オーバー
        Getting,             //取得中
        Error,             //未定義エラー
        Unknown          //不明
    }
    #endregion
}
