/*
 * Holds the 一棟 building number, structure and floor area read from a 表題 element, and writes them
 * back together with a 所在 value. That 所在 value is taken from the owning TkrBukkenData's Hyoudaibu.
 * Construction is internal and binds the object to one TkrBukkenData, which writing depends on.
 */
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    /// <summary>
    /// 一棟表題情報右部
    /// </summary>
    public class TkrIttouHyoudaibu
    {
        private TkrBukkenData _bknData = null;

        public TkrBukkenData BukkenData
        {
            get
            {
                return _bknData;
            }
        }

        internal TkrIttouHyoudaibu(TkrBukkenData bukkenData)
        {
            _bknData = bukkenData;
        }

        /// <summary>
        /// 一棟建物番号
        /// </summary>
        public string IttouTatemonoBangou { get; set; }

        /// <summary>
        /// 構造
        /// </summary>
        public string IttouKouzou { get; set; }

        /// <summary>
        /// 床面積
        /// </summary>
        public string IttouYukamenseki { get; set; }

        public void LoadFrom(XElement xHyoudai)
        {
            // A null element leaves the three values as they were.
            if (xHyoudai == null) return;

            IttouTatemonoBangou = XmlUtil.GetElementValue(xHyoudai, "一棟建物番号");
            IttouKouzou = XmlUtil.GetElementValue(xHyoudai, "構造");
            IttouYukamenseki = XmlUtil.GetElementValue(xHyoudai, "床面積");
        }

        public XElement AddHyoudaiXElements(XElement rootElement)
        {
            // 所在 is not stored in this object; it is read from the bukken data at write time.
            // BukkenData and its Hyoudaibu must therefore be set before this is called.
            rootElement.Add(new XElement("所在", BukkenData.Hyoudaibu.Syozai));
            rootElement.Add(new XElement("一棟建物番号", IttouTatemonoBangou));
            rootElement.Add(new XElement("構造", IttouKouzou));
            rootElement.Add(new XElement("床面積", IttouYukamenseki));

            return rootElement;
        }
    }
}
