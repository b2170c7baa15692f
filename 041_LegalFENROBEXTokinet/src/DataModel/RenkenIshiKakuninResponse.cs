/*
 * Holds one RenkenIshiKakunin result and round-trips it through XML. SetXElementValues reads the
 * inherited ActionDate first, then ShinseiBango, Decision and Result. GetXElementValues writes the
 * base elements first, then those three in the same order.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel {
	/// <summary>
	/// 連件の意思確認結果です。
	/// </summary>
	public class RenkenIshiKakuninResponse :
		ShinseiAnkenTraceItem {
		public string ShinseiBango { get; set; }
		public bool Decision { get; set; }
		public bool Result { get; set; }
		public override void SetXElementValues(XElement src) {
			base.SetXElementValues(src);
			ShinseiBango = src.GetStringValue("ShinseiBango");
			// The explicit bool cast on an XElement throws if the element is missing or its text
			// is not a valid XML boolean, so Decision and Result must both be present.
			Decision = (bool)src.Element("Decision");
			Result = (bool)src.Element("Result");
		}
		public override object[] GetXElementValues() {
			var values = new List<object>(base.GetXElementValues());
			values.Add(new XElement("ShinseiBango", ShinseiBango));
			values.Add(new XElement("Decision", Decision));
			values.Add(new XElement("Result", Result));
			return values.ToArray();
		}
	}
}
