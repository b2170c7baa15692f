/*
 * Holds one property's registry keys, fills them from a KeyInfoBag XML node, and writes them out
 * again as an XML document. Type stores a romanized kind, and TypeJp converts between that and the
 * Japanese label that ToWriteInXml uses to choose elements.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;

namespace JalsaLia.QUABEVIK.Bukken {
	class BukkenData {
		public string BukkenID { get; set; }
		public string Type { get; set; }
		public string Syozai { get; set; }
		public string ChibanOrKaoku { get; set; }
		public string TibanCode { get; set; }
		public string FudousanBangou { get; set; }
		public string SiteName { get; set; }
		public string TatemonoMeisyou { get; set; }
		public string IttouTatemonoBangou { get; set; }

		public string TypeJp {
			get {
				// Type must be non-null. "tochi", "tatemono" and "kubun" match in any case, e.g.
				// "TOCHI" gives "土地"; any other value is returned unchanged.
				string t = Type;
				switch (t.ToLower()) {
				case "tochi":
					t = "土地";
					break;
				case "tatemono":
					t = "建物";
					break;
				case "kubun":
					t = "区分";
					break;
				}
				return t;
			}
			set {
				// This is the reverse mapping; unrecognized labels are stored in Type as given.
				string t = value;
				switch (t.ToLower()) {
				case "土地":
					t = "tochi";
					break;
				case "建物":
					t = "tatemono";
					break;
				case "区分":
					t = "kubun";
					break;
				}
				this.Type = t;
			}
		}

		public string[] TypeJpValues {
			get {
				// A new array is built on each read.
				return new List<string>() { "土地", "建物", "区分" }.ToArray();
			}
		}

		public void FromToukiJohoSession(XElement resultNode) {
			// Each field is read from a child of KeyInfoBag, and a missing node yields an empty
			// string through GetXPathValue. BukkenID is not set here.
			XElement keyInfoNode = resultNode.XPathSelectElement("KeyInfoBag");
			this.Type = GetXPathValue(keyInfoNode, "BukkenType");
			this.Syozai = GetXPathValue(keyInfoNode, "Syozai");
			this.ChibanOrKaoku = GetXPathValue(keyInfoNode, "ChibanOrKaoku");
			this.TibanCode = GetXPathValue(keyInfoNode, "Tibancd");
			this.FudousanBangou = GetXPathValue(keyInfoNode, "FudousanBangou");
			this.SiteName = GetXPathValue(keyInfoNode, "SiteName");
			this.TatemonoMeisyou = GetXPathValue(keyInfoNode, "TatemonoMeisyou");
			this.IttouTatemonoBangou = GetXPathValue(keyInfoNode, "IttouTatemonoBangou");
		}

		public XDocument ToWriteInXml() {
			string jptype = this.TypeJp;
			var doc = new XDocument();
			// For 土地 the number goes into 地番, otherwise into 家屋番号. 建物番号 appears only for 区分,
			// because XElement ignores a null child.
			doc.Add(new XElement("物件書戻",
				new XElement("key",
					new XElement("type", jptype),
					new XElement("syozai", this.Syozai),
					new XElement("bango", this.ChibanOrKaoku),
					new XElement("houmu", this.SiteName),
					new XElement("hdobango", this.FudousanBangou)
				),
				new XElement("表題情報",
					new XElement("所在", this.Syozai),
					(jptype == "土地" ? new XElement("地番", this.ChibanOrKaoku) : new XElement("家屋番号", this.ChibanOrKaoku)),
					(jptype == "区分" ? new XElement("建物番号", this.TatemonoMeisyou) : null),
					new XElement("不動産番号", this.FudousanBangou)
				)
			));
			if (jptype == "区分") {
				// 区分 also gets an 一棟表題部 section appended to the root element.
				doc.XPathSelectElement("物件書戻").Add(
					new XElement("一棟表題部",
						new XElement("WriteInType", "登記情報取得"),
						new XElement("所在", this.Syozai),
						new XElement("一棟建物番号", this.IttouTatemonoBangou)
					));
			}
			return doc;
		}

		private string GetXPathValue(XElement element, string path) {
			try {
				// Any exception, including one from a null element or a path with no match, gives
				// an empty string.
				return element.XPathSelectElement(path).Value;
			} catch { }
			return string.Empty;
		}
	}
}
