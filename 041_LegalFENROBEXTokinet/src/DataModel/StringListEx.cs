/*
 * A string list whose SetValue and SetValues add only items that are not already present, ignoring
 * case. It can also be rebuilt from comma-separated text and written back out as comma-separated
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Legal.FENROBEX.Tokinet.DataModel
{
	/// <summary>
	/// 拡張した List<string>
	/// </summary>
	internal class StringListEx : List<string>
	{
		/// <summary>
		/// 今までのリストに存在しないアイテムなら追加する。
		/// </summary>
		/// <param name="value"></param>
		public void SetValue(string value)
		{
			// The comparison is ordinal and ignores case, so "abc" is not added when "ABC" exists,
			// and the first spelling is kept.
			if (!this.Contains(value, StringComparer.OrdinalIgnoreCase))
			{
				Add(value);
			}
		}

		/// <summary>
		/// 一覧を追加する。
		/// </summary>
		/// <param name="values"></param>
		public void SetValues(string[] values)
		{
			if (values != null && values.Length > 0)
			{
				foreach (string value in values)
				{
					SetValue(value);
				}
			}
		}

		/// <summary>
		/// カンマ区切りの文字列からリストを作り直す。
		/// </summary>
		/// <param name="values"></param>
		public void ResetFromCSVString(string values)
		{
			// Loading bypasses SetValue, so "a,A" gives two items. A null or empty string leaves
			// the list empty.
			this.Clear();
			if (!string.IsNullOrEmpty(values))
			{
				string[] ary = values.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				if (ary != null)
				{
					foreach (string str in ary)
					{
						if (!string.IsNullOrEmpty(str))
						{
							this.Add(str);
						}
					}
				}
			}
		}
		/// <summary>
		/// 文字列連結して文字列を返却
		/// </summary>
		/// <returns></returns>
		public string ToCSVString()
		{
			// Items are joined with no quoting, so text with a comma inside an item splits into
			// more items when loaded back.
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < Count; i++)
			{
				if (i > 0)
				{
					sb.Append(',');
				}
				sb.Append(this[i]);
			}
			return (sb.ToString());
		}
	}
}
