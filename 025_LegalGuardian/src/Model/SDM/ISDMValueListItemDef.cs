using System;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// バリューリストの中の値の型定義
    /// </summary>
    public interface ISDMValueListItemDef
    {
        /// <summary>値定義のインスタンス名</summary>
        string Name { get; }

        /// <summary>値定義オブジェクトの型。</summary>
        Type ValueType { get; }
    }
}
