/*
 * Defines the filing's submit record and the RenkenLinkItem entries it can carry. RenkenLinkItem
 * holds a ShinseiBango and an optional folder, and its collection nests inside a RenkenLinks
 * element. ShinseiAnkenSubmitInformation holds the endpoint ID, user, office code, sequence
 * numbers, status, dates and linked numbers, reading them after the base ActionDate.
 * RenkenLinkItem's folder, RenkenBangos and RenkenLinks are written only when non-empty or
 * non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel {
	/// <summary>
	/// 連件のリンク情報
	/// </summary>
	public class RenkenLinkItem {
		/// <summary>
		/// The setter normalizes its input: null or "" becomes "", and anything else is trimmed, so
		/// " 123 " is stored as "123". The getter never returns null.
		/// </summary>
		public string ShinseiBango {
			get{return _shinseiBango;}
			set{
				if (string.IsNullOrEmpty(value)) {
					_shinseiBango = string.Empty;
				} else {
					_shinseiBango = value.Trim();
				}
			}
		}
		public string OriginalAnkenFolder {
			get;
			set;
		}
		public void SetXElementValues(XElement src) {
			ShinseiBango = src.GetStringValue("ShinseiBango");
			OriginalAnkenFolder = src.GetStringValue("OriginalAnkenFolder");
		}
		public object[] GetXElementValues() {
			var values = new List<object>();
			values.Add(new XElement("ShinseiBango", ShinseiBango));
			// The folder element is left out when the folder is null or empty.
			if (!string.IsNullOrEmpty(OriginalAnkenFolder)) {
				values.Add(new XElement("OriginalAnkenFolder", OriginalAnkenFolder));
			}
			return values.ToArray();
		}
		private string _shinseiBango = string.Empty;
	}
	public class RenkenLinkItemCollection : List<RenkenLinkItem> {
		/// <summary>
		/// Appends one RenkenLinkItem per direct child with that name; it neither clears existing
		/// links nor reads children with other names.
		/// </summary>
		public void SetXElementValues(XElement src) {
			foreach (var el in src.Elements()) {
				var elName = el.Name.LocalName;
				if (elName.Equals("RenkenLinkItem")) {
					var newItem = new RenkenLinkItem();
					newItem.SetXElementValues(el);
					Add(newItem);
				}
			}
		}
		public object[] GetXElementValues() {
			var result = new List<object>();
			foreach (var item in this) {
				result.Add(new XElement("RenkenLinkItem", item.GetXElementValues()));
			}
			return result.ToArray();
		}
	}

	/// <summary>
	/// 申請情報です
	/// </summary>
	public class ShinseiAnkenSubmitInformation :
		ShinseiAnkenTraceItem {
		/// <summary>
		/// Kept as a string; EndPoint parses it again on every access.
		/// </summary>
		public string EndPointID {
			get;
			set;
		}
		public WsTokinetEndPoint EndPoint {
			get {
				// int.Parse throws if EndPointID is null or not numeric, so this property can only
				// be read after a numeric ID has been set.
				return WsTokinetEndPoint.Find(int.Parse(this.EndPointID));
			}
		}
		public string UserName {
			get;
			set;
		}
		public string TokishoCode {
			get;
			set;
		}
		public int Seq {
			get;
			set;
		}
		public int Total {
			get;
			set;
		}
		/// <summary>
		/// 同順位番号
		/// </summary>
		public int DojuniBango {
			get;
			set;
		}
		/// <summary>
		/// 申請番号。nullまたは空の場合は空文字列、それ以外は前後の空白を除いた値が設定されます。
		/// </summary>
		public string ShinseiBango {
			get{return _shinseiBango;}
			set{
				if (string.IsNullOrEmpty(value)) {
					_shinseiBango = string.Empty;
				} else {
					_shinseiBango = value.Trim();
				}
			}
		}
		
		public int Status {
			get;set;
		}
		/// <summary>
		/// [連件申請所属用]ほかの申請案件の申請番号
		/// </summary>
		public string RenkenBangos {
			// Same normalization as ShinseiBango: null becomes "", and anything else is trimmed.
			get{return _renkenBangos;}
			set{
				if (string.IsNullOrEmpty(value)) {
					_renkenBangos = string.Empty;
				} else {
					_renkenBangos = value.Trim();
				}
			}
		}
		public string OriginalAnkenFolder {
			get;
			set;
		}
		/// <summary>
		/// [連件申請所属用]複数案件間のリンクを保持する情報
		/// </summary>
		public RenkenLinkItemCollection RenkenLinks {
			get;
			set;
		}
		public override void SetXElementValues(XElement src) {
			base.SetXElementValues(src);
			EndPointID = src.GetStringValue("EndPointID");
			UserName = src.GetStringValue("UserName");
			TokishoCode = src.GetStringValue("TokishoCode");
			// Seq, Total, DojuniBango and Status use explicit int casts, so each element must
			// exist and hold integer text, or reading throws.
			Seq = (int)src.Element("Seq");
			Total = (int)src.Element("Total");
			DojuniBango = (int)src.Element("DojuniBango");
			// SaishuKoshinNichiji is declared near the end of the class but is read and written
			// here like the other fields.
			SaishuKoshinNichiji = src.GetNullableDateTimeValue("SaishuKoshinNichiji");
			ShinseiBango = src.GetStringValue("ShinseiBango");
			Status = (int)src.Element("Status");
			RenkenBangos = src.GetStringValue("RenkenBangos");
			// When RenkenLinks is absent the property is left untouched, which is null on a fresh
			// instance. GetXElementValues relies on that null to leave the element out.
			var renkenLinksEl = src.Element("RenkenLinks");
			if (renkenLinksEl != null) {
				RenkenLinks = new RenkenLinkItemCollection();
				RenkenLinks.SetXElementValues(renkenLinksEl);
			}
		}
		public override object[] GetXElementValues() {
			var values = new List<object>(base.GetXElementValues());
			values.Add(new XElement("EndPointID", EndPointID));
			values.Add(new XElement("UserName", UserName));
			values.Add(new XElement("TokishoCode", TokishoCode));
			values.Add(new XElement("Seq", Seq));
			values.Add(new XElement("Total", Total));
			values.Add(new XElement("DojuniBango", DojuniBango));
			values.Add(new XElement("SaishuKoshinNichiji", SaishuKoshinNichiji));
			values.Add(new XElement("ShinseiBango", ShinseiBango));
			values.Add(new XElement("Status", Status));
			// The setter turns null into "", so this check omits the element whenever there are no
			// linked numbers.
			if (!string.IsNullOrEmpty(RenkenBangos)) {
				values.Add(new XElement("RenkenBangos", RenkenBangos));
			}
			if (RenkenLinks != null) {
				values.Add(new XElement("RenkenLinks", RenkenLinks.GetXElementValues()));
			}
			return values.ToArray();
		}
		
		public DateTime? SaishuKoshinNichiji {
			get;set;
		}
		
		private string _shinseiBango = string.Empty;
		private string _renkenBangos = string.Empty;
	}
}
