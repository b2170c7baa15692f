using System;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// エンティティにぶら下がるロールの定義。
    /// </summary>
    public interface ISDMEntityRoleDef
    {
        /// <summary>実装するロールのタイプを表す。</summary>
        Type EntityRoleType { get; }

        /// <summary>ロールの名前。</summary>
        string Name { get; }

        /// <summary>ロールのエイリアス名相当。</summary>
        string[] AliasNames { get; }
    }
}
