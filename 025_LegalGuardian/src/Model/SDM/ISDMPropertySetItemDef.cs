namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// プロパティ設定の一覧の1つの要素を表す。
    /// </summary>
    public interface ISDMPropertySetItemDef
    {
        /// <summary>属性を定義するプロパティ定義オブジェクトを返す。</summary>
        ISDMPropertyDef PropertyDef { get; }

        /// <summary>属性値定義の必須かどうか</summary>
        bool IsMandatory { get; }
    }
}
