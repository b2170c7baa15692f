using System;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// 複数のプロパティ設定を表すインタフェース。
    /// </summary>
    public interface ISDMPropertySetDef
    {
        /// <summary>属性セットの実装型を返す。</summary>
        Type PropertySetType { get; }

        /// <summary>プロパティ設定定義の配列を返す。</summary>
        ISDMPropertySetItemDef[] PropertySetItems { get; }

        /// <summary>
        /// プロパティ設定のフィールドの名前からプロパティ定義を返す。
        /// </summary>
        /// <param name="name">設定のフィールドの名前。</param>
        /// <param name="fullSearch">継承ツリー上位のパスを探すならtrue（重い）。
        /// falseならprivateフィールドを見ない。</param>
        /// <returns>プロパティ設定定義のインスタンス。</returns>
        ISDMPropertySetItemDef FindPropertySetItem(string name, bool fullSearch);
    }
}
