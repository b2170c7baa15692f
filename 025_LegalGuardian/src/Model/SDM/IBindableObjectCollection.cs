namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// IBindableObjectCollectionインタフェース
    /// </summary>
    public interface IBindableObjectCollection
    {
        /// <summary>
        /// コレクションにバインドされているオブジェクトの項目のインスタンスを返す。
        /// </summary>
        object GetObjectItemByIndex(int index);

        /// <summary>
        /// コレクションにバインドされているオブジェクトの項目の数を取得する。
        /// </summary>
        int GetObjectItemCount();
    }
}
