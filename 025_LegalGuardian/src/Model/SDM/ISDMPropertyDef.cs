using System;
using Legal.Guardian.Model.ObjectBind;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>Property定義を表すインタフェース。</summary>
    public interface ISDMPropertyDef
    {
        /// <summary>Property名を返す。</summary>
        string Name { get; }

        /// <summary>Property名のアスペクト名を返す。</summary>
        string[] AliasNames { get; }

        /// <summary>プロパティの中の値への参照の型を返す。型チェックは実行されず、単なる登録タイプを返す</summary>
        Type ValueType { get; }

        /// <summary>計算式で求める属性が真になる</summary>
        bool IsCalculation { get; }

        /// <summary>ゲッタコールバック</summary>
        Func<SDMPropertySet, ISDMPropertyDef, ISDMValue> GetterCallback { get; }

        /// <summary>セッタコールバック</summary>
        Action<SDMPropertySet, ISDMPropertyDef, ISDMValue> SetterCallback { get; }
    }
}
