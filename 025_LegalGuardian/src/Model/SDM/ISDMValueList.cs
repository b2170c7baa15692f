using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>Listのうちで、代表して利用しているものを一覧にする</summary>
    public interface ISDMValueList : ISDMValue, IBindableObjectCollection
    {
        /// <summary>バリューリストで定義されているバリューリストアイテム定義クラスの配列を返す
        /// </summary>
        ISDMValueListDef ValueListDef { get; }
    }
}
