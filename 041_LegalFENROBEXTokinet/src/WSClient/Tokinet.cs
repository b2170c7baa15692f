/*
 * Converts character-info records to and from XML. The collection reads each CharacterInfo child
 * of a source element into a TokinetCharacterInfo, and writes each item back as a CharacterInfo
 * element. Each item maps five string fields by element name, and the Image bytes are stored as
 * Base64 text. TokinetCharacterInfosResult simply pairs such a collection with a count.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using JalsaLia.Util;
using JalsaLia.Util.Logging;
using JalsaLia.Util.Xml;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSClient.Extension;

namespace Legal.FENROBEX.Tokinet.WSClient
{
	#region TokinetCharacterInfoCollection
	public class TokinetCharacterInfoCollection : List<TokinetCharacterInfo>
	{
		/// <summary>
		/// Only children whose local name is CharacterInfo are read, so namespaces are ignored for
		/// matching and other children are skipped. Document order is kept.
		/// </summary>
		public void SetXElementValues(XElement src){
		    foreach(XElement element in src.Elements()){
		        string name = element.Name.LocalName;
		        if (name.Equals("CharacterInfo"))
		        {
		            TokinetCharacterInfo item = new TokinetCharacterInfo();
		            item.SetXElementValues(element);
		            this.Add(item);
		        }
		    }
		}

		public object[] GetXElementValues()
		{
            List<Object> list = new List<object>();
            foreach (TokinetCharacterInfo item in this)
            {
            
                // Returns only the child elements; the caller supplies the parent element around
                // them.
                list.Add(new XElement("CharacterInfo", item.GetXElementValues()));
            }
            return list.ToArray();
			
		}
	}
	#endregion TokinetCharacterInfoCollection
	#region TokinetCharacterInfo
	public class TokinetCharacterInfo
	{
		public string YomisForSearch{ set; get; }
		public string Kakusus{ set; get; }
		public string RepRadicalCodes{ set; get; }
		public string KosekiCode{ set; get; }
		public string MorohashiCode{ set; get; }
		public byte[] Image{ set; get; }
		public void SetXElementValues(XElement src){
            YomisForSearch = src.GetStringValue("YomisForSearch");
            Kakusus = src.GetStringValue("Kakusus");
            RepRadicalCodes = src.GetStringValue("RepRadicalCodes");
            KosekiCode = src.GetStringValue("KosekiCode");
            MorohashiCode = src.GetStringValue("MorohashiCode");
            // Convert.FromBase64String throws FormatException when the text is not valid Base64.
            Image = System.Convert.FromBase64String(src.GetStringValue("Image"));
		}

		public object[] GetXElementValues()
		{
            List<Object> list = new List<object>();
            list.Add(new XElement("YomisForSearch",YomisForSearch));
            list.Add(new XElement("Kakusus",Kakusus));
            list.Add(new XElement("RepRadicalCodes",RepRadicalCodes));
            list.Add(new XElement("KosekiCode",KosekiCode));
            list.Add(new XElement("MorohashiCode",MorohashiCode));
            // Image must be set before writing, because Convert.ToBase64String throws
            // ArgumentNullException on null.
            list.Add(new XElement("Image",System.Convert.ToBase64String(Image)));
            return list.ToArray();
		}
	}
	#endregion TokinetCharacterInfo

    #region TokinetCharacterInfosResult
	public class TokinetCharacterInfosResult
	{
		public int UnlimitedRecordCount{ set; get; }
		public TokinetCharacterInfoCollection CharacterInfos{ set; get; }
	}
	#endregion TokinetCharacterInfosResult
}
