/*
 * Reads and writes a list of RenkenIshiKakuninResponse items. Reading appends one item per direct
 * child with that name and does not clear existing items first. Writing wraps each item in an
 * element of the same name, so list order survives a round trip.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel {
	/// <summary>
	/// 連件の意思確認結果の集合クラスです。
	/// </summary>
	public class RenkenIshiKakuninResponseCollection :
		List<RenkenIshiKakuninResponse> {
		public void SetXElementValues(XElement src) {
			foreach (var el in src.Elements()) {
				var elName = el.Name.LocalName;
				// The match is case-sensitive and uses the local name only; children with any
				// other name are skipped silently.
				if (elName.Equals("RenkenIshiKakuninResponse")) {
					var newItem = new RenkenIshiKakuninResponse();
					newItem.SetXElementValues(el);
					this.Add(newItem);
				}
			}
		}
		public object[] GetXElementValues() {
			var result = new List<object>();
			foreach (var item in this) {
				result.Add(new XElement("RenkenIshiKakuninResponse", item.GetXElementValues()));
			}
			return result.ToArray();
		}
	}
}
