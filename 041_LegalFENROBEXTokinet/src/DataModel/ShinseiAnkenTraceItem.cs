/*
 * Base for every trace record: it holds the nullable ActionDate and writes it first. Subclasses
 * call the base SetXElementValues and GetXElementValues before handling their own elements.
 */
using System;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel {
	/// <summary>
	/// 案件トレース履歴の単位となる。
	/// </summary>
	public class ShinseiAnkenTraceItem {
		public DateTime? ActionDate {
			get;
			set;
		}
		public virtual void SetXElementValues(XElement src) {
			ActionDate = src.GetNullableDateTimeValue("ActionDate");
		}
		public virtual object[] GetXElementValues() {
			return new object[] {
				new XElement("ActionDate", ActionDate)
			};
		}
	}
}
