/*
 * A List of bags that saves as a kvbaglist root with one kvbag element per bag and loads the same
 * shape back, reusing KVBag's per-element helpers. The Count, indexer and Add that IKVBagList
 * requires come from List.
 */
using System.Collections.Generic;
using System.Xml;

namespace JalsaLia.Util
{
    /// <summary>
    /// IKVBag の並び。XML では &lt;kvbaglist&gt;&lt;kvbag&gt;...&lt;/kvbag&gt;...&lt;/kvbaglist&gt; の形で保存する
    /// </summary>
    public class KVBagList : List<IKVBag>, IKVBagList
    {
        private const string TAG_LIST = "kvbaglist";

        public static KVBagList LoadXmlFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            KVBagList list = new KVBagList();
            // Only children named kvbag are read; the root's own name is not checked, and an empty
            // root yields an empty list.
            foreach (XmlNode nd in doc.DocumentElement.ChildNodes)
            {
                XmlElement bag = nd as XmlElement;
                if (bag == null || bag.Name != KVBag.TAG_BAG) continue;
                list.Add(KVBag.FromXmlElement(bag));
            }
            return list;
        }

        public static void SaveXmlFile(string path, IKVBagList list)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement(TAG_LIST);
            doc.AppendChild(root);
            foreach (IKVBag kvb in list)
            {
                root.AppendChild(KVBag.ToXmlElement(doc, kvb));
            }
            doc.Save(path);
        }
    }
}
