/*
 * Describes a value list: the concrete list Type and a non-empty array of item definitions, both
 * validated in the constructor. FindItem locates an item definition either by name, using ordinal
 * case-insensitive comparison, or by exact value Type, and returns the first match or null.
 */
using System;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// 値リストの定義
    /// </summary>
    public class SDMValueListDef : ISDMValueListDef
    {
        #region ISDMValueListDef メンバ

        /// <summary>
        /// 値リストの型
        /// </summary>
        public Type ValueListType
        {
            get { return this.valueListType; }
        }

        /// <summary>
        /// 値リストの配列
        /// </summary>
        public ISDMValueListItemDef[] ValueListItems
        {
            get { return this.items; }
        }

        /// <summary>
        /// 値リスト配列の検索
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ISDMValueListItemDef FindItem(string name)
        {
            foreach (ISDMValueListItemDef item in this.items)
            {
                // Ordinal case-insensitive comparison, so "LI" finds an item named "li"; a null
                // name matches nothing.
                if (item.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 値リスト配列の検索
        /// </summary>
        /// <param name="typ"></param>
        /// <returns></returns>
        public ISDMValueListItemDef FindItem(Type typ)
        {
            foreach (ISDMValueListItemDef item in this.items)
            {
                // Exact type equality, so an item declared with a base type does not match a
                // derived typ.
                if (item.ValueType.Equals(typ))
                {
                    return item;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// 適正なコンストラクタ
        /// </summary>
        /// <param name="valueListType"></param>
        /// <param name="items"></param>
        public SDMValueListDef(Type valueListType, params ISDMValueListItemDef[] items)
        {
            if (null == valueListType)
            {
                throw new ArgumentNullException("valueListType");
            }
            this.valueListType = valueListType;

            // Only an explicitly passed null reaches this check; a call with no items produces an
            // empty array, which is rejected below.
            if (items == null)
            {
                throw new ArgumentException(
                    "itemsがNullである");
            }
            if (items.Length < 1)
            {
                throw new ArgumentException(
                    "itemsの内容が設定されていない");
            }
            // The array is kept as passed, and ValueListItems returns that same array.
            this.items = items;
        }

        private ISDMValueListItemDef[] items;
        private Type valueListType;
    }
}
