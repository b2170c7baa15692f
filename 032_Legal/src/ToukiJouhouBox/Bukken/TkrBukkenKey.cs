/*
 * Identifies a property by its BukkenType, BukkenId, Houmukyoku and Heisa strings, which are read
 * from a key element. When written back, the key also carries address and number fields taken from
 * the parent's heading sections. BukkenTypeId converts to and from the BukkenType string through
 * TkrBukkenUtil.
 */
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    public class TkrBukkenKey
    {
        private TkrBukkenData _bknData;
        public TkrBukkenData BukkenData { get { return this._bknData; } }

        internal TkrBukkenKey(TkrBukkenData bukkenData)
        {
            this._bknData = bukkenData;
        }

        public string BukkenType { get; set; }
        public TkrBukkenTypeId BukkenTypeId
        {
            // Computed on each read; throws when BukkenType is unset or not recognised.
            get { return TkrBukkenUtil.BukkenTypeToId( BukkenType ); }
            set { BukkenType = TkrBukkenUtil.BukkenTypeIdToBukkenType( value ); }
        }
        public string BukkenId { get; set; }
        public string Houmukyoku { get; set; }
        public string Heisa { get; set; }

        /// <summary>
        /// 物件不動産情報から復元する
        /// </summary>
        /// <param name="xKey">キー情報</param>
        public void LoadFrom(XElement xKey)
        {
            if (xKey == null) return;
            // The element names differ from the property names: type, id, houmu and messitu.
            BukkenType = XmlUtil.GetElementValue(xKey, "type");
            BukkenId   = XmlUtil.GetElementValue(xKey, "id");
            Houmukyoku = XmlUtil.GetElementValue(xKey, "houmu");
            Heisa      = XmlUtil.GetElementValue(xKey, "messitu");
        }
         
        public XElement AddKeyXElements(XElement rootElement)
        {
            // Of this object's own values, only houmu and type are written; BukkenId and Heisa are
            // not.
            rootElement.Add(new XElement("houmu", Houmukyoku));
            rootElement.Add(new XElement("syozai", BukkenData.Hyoudaibu.Syozai));
            switch (BukkenData.BukkenTypeId)
            {
                case TkrBukkenTypeId.Tochi:
                    // bango carries Chiban for Tochi and KaokuBangou otherwise. tbango is empty
                    // except for Kubun, where it takes IttouTatemonoBangou from the whole-building
                    // heading.
                    rootElement.Add(new XElement("bango", BukkenData.Hyoudaibu.Chiban));
                    rootElement.Add(new XElement("tbango", ""));
                    break;
                case TkrBukkenTypeId.Tatemono:
                    rootElement.Add(new XElement("bango", BukkenData.Hyoudaibu.KaokuBangou));
                    rootElement.Add(new XElement("tbango", ""));
                    break;
                case TkrBukkenTypeId.Kubun:
                    rootElement.Add(new XElement("bango", BukkenData.Hyoudaibu.KaokuBangou));
                    rootElement.Add(new XElement("tbango", BukkenData.Ittou.IttouTatemonoBangou));
                    break;
            }
            rootElement.Add(new XElement("type", BukkenType));

            return rootElement;
        }
    }
}
