/*
 * Extension that joins two item definition arrays into a new array, with items1 first and items2
 * after. A null array is treated as empty and duplicates are kept.
 */
using System.Collections.Generic;
using System.Linq;

namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	/// ISDMPropertySetItemDef補助クラス
	/// </summary>
	public static class SDMPropertySetItemDefUtil
	{
		/// <summary>
		/// ISDMPropertySetItemDefの配列を統合するメソッド
		/// </summary>
		/// <param name="items1">統合する側の配列</param>
		/// <param name="items2">統合される側の配列</param>
		/// <returns>統合された配列</returns>
		public static SDMPropertySetItemDef[] MergeItemDefs(this SDMPropertySetItemDef[] items1, SDMPropertySetItemDef[] items2)
		{
			List<SDMPropertySetItemDef> retLIst = new List<SDMPropertySetItemDef>();
			if (items1 != null)
			{
				retLIst.AddRange(items1);
			}
			if (items2 != null)
			{
				retLIst.AddRange(items2);
			}
			// If both arrays are null, the result is an empty array, not null.
			return retLIst.ToArray();
		}
	}
}
