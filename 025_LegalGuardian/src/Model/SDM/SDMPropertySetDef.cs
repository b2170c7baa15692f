/*
 * Pairs a property set type with the item definitions that make it up; both are required at
 * construction. Items can then be looked up by name.
 */
using System;

namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	/// ISDMPropertySetの基本的な定義実現クラス。<br/>
	/// </summary>
	public class SDMPropertySetDef : ISDMPropertySetDef
	{
		private ISDMPropertySetItemDef[] items;
		private System.Type propSetType;
		//
		public SDMPropertySetDef(Type propSetType, params ISDMPropertySetItemDef[] items)
		{
			if (propSetType == null)
			{
				throw new System.ArgumentNullException("propSetType");
			}
			this.propSetType = propSetType;
			if (items == null)
			{
				throw new System.ArgumentException("itemsがNullである");
			}
			this.items = items;
		}
		//
		public System.Type PropertySetType
		{
			get
			{
				return propSetType;
			}
		}

		public ISDMPropertySetItemDef[] PropertySetItems
		{
			get
			{
				return items;
			}
		}

		public ISDMPropertySetItemDef FindPropertySetItem(string name, bool fullSearch)
		{
			// Exact, case-sensitive names are checked across all items first. Only when none
			// matches and fullSearch is set are alias names compared ignoring case, skipping null
			// or empty aliases. Example: an item named "Path" with alias "filepath" is always
			// found by "Path", and by "FILEPATH" only with fullSearch.
			foreach (ISDMPropertySetItemDef item in items)
			{
				if (item.PropertyDef.Name.Equals(name))
				{
					return item;
				}
			}
			if (fullSearch)
			{
				foreach (ISDMPropertySetItemDef item in items)
				{
					string[] antbl = item.PropertyDef.AliasNames;
					if (antbl != null)
					{
						foreach (string an in antbl)
						{
							if ((! string.IsNullOrEmpty(an)) && an.Equals(name, StringComparison.OrdinalIgnoreCase))
							{
								return item;
							}
						}
					}
				}
			}
			return null;
		}
	}
}
