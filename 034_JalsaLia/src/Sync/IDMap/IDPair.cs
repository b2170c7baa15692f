/*
 * Links a Guid to a product name, a table name and an entity ID, and reads and writes them as
 * child elements of an XML node.
 */
using System;
using System.Xml;
using JalsaLia.Util.Xml;

namespace JalsaLia.Sync.IDMap
{
	public class IDPair : IIDPair
	{
		#region IIDPairプロパティ
		public Guid Uid
		{
			get;
			set;
		}

		public string ProductName
		{
			get;
			set;
		}

		public string TableName
		{
			get;
			set;
		}

		public string EntityID
		{
			get;
			set;
		}
		#endregion

		#region IXmlConvert
		public void ToXml(XmlNode nd)
		{
			if (nd == null) { throw new ArgumentNullException("XmlNode nd"); }
			// The "N" form is 32 hex digits. The Guid constructor in FromXml reads it back and
			// throws on malformed text.
			XmlCvtUtility.AddElementValue(nd, "uid", this.Uid.ToString("N"));
			XmlCvtUtility.AddElementValue(nd, "productname", this.ProductName);
			XmlCvtUtility.AddElementValue(nd, "tablename", this.TableName);
			XmlCvtUtility.AddElementValue(nd, "entityid", this.EntityID);
		}

		public void FromXml(XmlNode nd)
		{
			if (nd == null) { throw new ArgumentNullException("XmlNode nd"); }

			// Children are matched by lowercased name; unknown ones are skipped, and a missing one
			// leaves its property unchanged.
			foreach (XmlNode ch in nd.ChildNodes) {
				switch (ch.Name.ToLower()) {
					case "uid": this.Uid = new Guid(ch.InnerText); break;
					case "productname": this.ProductName = ch.InnerText; break;
					case "tablename": this.TableName = ch.InnerText; break;
					case "entityid": this.EntityID = ch.InnerText; break;
				}
			}
		}
		#endregion
	}
}
