using System.Text;
using System.Xml.Linq;

namespace Legal.ToukiJouhouService.DataModel
{
    /// <summary>
    /// The informer file (informerf*.xml) that the online search gateway hands over for one
    /// property: its location and lot number (propertykey) and its registry office code
    /// (sitecode), in the layout that the property informer of the online application reads:
    /// &lt;propertykey&gt;&lt;key&gt;location&lt;/key&gt;&lt;number&gt;lot&lt;/number&gt;&lt;/propertykey&gt;
    /// &lt;sitecode&gt;code&lt;/sitecode&gt;.
    /// </summary>
    public class FenrobexInformerF
    {
        public FenrobexInformerF()
        {
            Propertykey = new PropertykeyInfo();
        }

        public PropertykeyInfo Propertykey { get; private set; }

        public string Sitecode { get; private set; }

        /// <summary>
        /// A missing or malformed file throws; a missing element leaves its value null.
        /// </summary>
        public void LoadFromInformerfXml(string path)
        {
            XElement root = XDocument.Load(path).Root;

            XElement pkey = root.Element("propertykey");
            if (pkey != null)
            {
                Propertykey.Syozai = KeyText(pkey.Element("key"));
                Propertykey.Number = (string)pkey.Element("number");
            }
            Sitecode = (string)root.Element("sitecode");
        }

        /// <summary>
        /// The location's text. A special character stands in it as a pattern element holding its
        /// glyph bitmap, not text, so it is left out.
        /// </summary>
        private static string KeyText(XElement key)
        {
            if (key == null) return null;
            var sb = new StringBuilder();
            foreach (XNode node in key.Nodes())
            {
                XText text = node as XText;
                if (text != null) sb.Append(text.Value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 物件の所在と地番（家屋番号）
        /// </summary>
        public class PropertykeyInfo
        {
            public string Syozai { get; set; }

            public string Number { get; set; }
        }
    }
}
