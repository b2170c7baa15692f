using System;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ドメインの定義。
    /// </summary>
    public interface ISDMEntityDomainDef
    {
        /// <summary>ドメインの名前を返す。</summary>
        string Name { get; }

        /// <summary>Domainの型を返す。</summary>
        Type EntityDomainType { get; }
    }
}
