namespace Legal.TJBView
{
    /// <summary>
    /// 登記情報BOXのメインウィンドウ
    /// </summary>
    public interface IMainWindow
    {
        /// <summary>
        /// 閉じたボタン（0:OK、1:キャンセル・閉じる、-1:それ以外）
        /// </summary>
        int WindowResult { get; }
    }
}
