/*
 * Pairs an item name with the value Type used for list entries, validating both at construction.
 */
using System;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// 値リストの要素定義
    /// </summary>
    public class SDMValueListItemDef : ISDMValueListItemDef
    {
        private string name;
        private System.Type valType;

        /// <summary>
        /// 適切なコンストラクタ
        /// </summary>
        /// <param name="name"></param>
        /// <param name="valType"></param>
        public SDMValueListItemDef(String name, Type valType)
        {
            // Empty names also throw ArgumentNullException, and the name is checked before the
            // type.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            this.name = name;

            if (null == valType)
            {
                throw new ArgumentNullException("valueType");
            }
            this.valType = valType;
        }
        /// <summary>
        /// リスト要素の識別名
        /// </summary>
        string ISDMValueListItemDef.Name
        {
            // Implemented explicitly, so Name and ValueType are reachable only through an
            // ISDMValueListItemDef reference.
            get { return this.name; }
        }
        /// <summary>
        /// 値の型
        /// </summary>
        Type ISDMValueListItemDef.ValueType
        {
            get { return this.valType; }
        }
    }
}
