using System;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// This describes an entity type: its name, the CLR type that implements it, and its property
    /// set definition.
    /// </summary>
    public interface ISDMEntityDef
    {
        /// <summary>
        /// インスタンス名
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 実装エンティティ型
        /// </summary>
        Type EntityType { get; }

        /// <summary>
        /// 属性値定義
        /// </summary>
        ISDMPropertySetDef PropertySetDef { get; }
    }
}
