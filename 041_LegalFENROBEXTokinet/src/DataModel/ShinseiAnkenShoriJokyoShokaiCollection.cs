/*
 * Reads and writes a list of ShinseiAnkenShoriJokyoShokai items. Reading appends one item per
 * direct child named ShoriJokyoShokai without clearing the list. Writing wraps each item in a
 * ShoriJokyoShokai element, keeping list order.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel {
	/// <summary>
	/// 処理状況照会の集合クラスです。
	/// </summary>
	public class ShinseiAnkenShoriJokyoShokaiCollection :
		List<ShinseiAnkenShoriJokyoShokai> {
		public void SetXElementValues(XElement src) {
			foreach (var el in src.Elements()) {
				var elName = el.Name.LocalName;
				// Children with other names are skipped, and the case-sensitive match uses the
				// local name only.
				if (elName.Equals("ShoriJokyoShokai")) {
					var newItem = new ShinseiAnkenShoriJokyoShokai();
					newItem.SetXElementValues(el);
					this.Add(newItem);
				}
			}
		}
		public object[] GetXElementValues() {
			var result = new List<object>();
			foreach (var item in this) {
				result.Add(new XElement("ShoriJokyoShokai", item.GetXElementValues()));
			}
			return result.ToArray();
		}
	}
}
