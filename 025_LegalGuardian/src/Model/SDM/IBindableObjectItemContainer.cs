namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// IBindableObjectItemContainerインタフェース
    /// </summary>
    public interface IBindableObjectItemContainer
    {
        /// <summary>
        /// IObjectBindCtx経由で使用され、名前引きで同名の値を返す。
        /// </summary>
        /// <param name="name">取得するオブジェクトの名前。</param>
        /// <returns>オブジェクト。</returns>
        object GetObjectItem(string name);
    }
}
