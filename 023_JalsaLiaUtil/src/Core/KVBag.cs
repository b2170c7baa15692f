/*
 * A case-insensitive string map that implements IKVBag over a Dictionary and reads and writes
 * itself as XML. FromXmlElement and ToXmlElement work on a single bag element and are shared with
 * KVBagList, which nests several bags under one root. Loading builds a fresh bag from the item
 * elements; saving writes each pair back in enumeration order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace JalsaLia.Util
{
    /// <summary>
    /// キーと文字列値の組。XML では
    /// &lt;kvbag&gt;&lt;item key="キー"&gt;値&lt;/item&gt;...&lt;/kvbag&gt; の形で保存する
    /// </summary>
    public class KVBag : IKVBag
    {
        internal const string TAG_BAG = "kvbag";
        internal const string TAG_ITEM = "item";
        internal const string ATTR_KEY = "key";

        /// <summary>
        /// OrdinalIgnoreCase makes "Name" and "NAME" one entry; after an overwrite the key keeps
        /// the spelling it was first added with.
        /// </summary>
        private readonly Dictionary<string, string> _map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public KVBag()
        {
        }

        public string this[string key]
        {
            get
            {
                string value;
                // TryGetValue leaves value null when the key is missing, so the getter does not
                // throw for an absent key; a null key still throws from the dictionary.
                _map.TryGetValue(key, out value);
                return value;
            }
            set { SetValue(key, value); }
        }

        public int Count
        {
            get { return _map.Count; }
        }

        public ICollection<string> Keys
        {
            // Keys and Values are live views of the dictionary and change as the bag changes.
            get { return _map.Keys; }
        }

        public ICollection<string> Values
        {
            get { return _map.Values; }
        }

        public bool ContainsKey(string key)
        {
            return _map.ContainsKey(key);
        }

        public bool GetValue(string key, out string value)
        {
            return _map.TryGetValue(key, out value);
        }

        public void SetValue(string key, string value)
        {
            _map[key] = value;
        }

        public void Add(string key, string value)
        {
            // Add throws when the key already exists, even in a different case; SetValue
            // overwrites instead.
            _map.Add(key, value);
        }

        public void CopyFrom(IKVBag other)
        {
            if (other == null) return;
            foreach (KeyValuePair<string, string> kv in other)
            {
                // Overwrites matching keys and keeps the keys that only this bag has.
                SetValue(kv.Key, kv.Value);
            }
        }

        public IKVBag CloneKVBag()
        {
            KVBag clone = new KVBag();
            // Strings are immutable, so the clone's entries are independent of this bag.
            clone.CopyFrom(this);
            return clone;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _map.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region XML

        public static KVBag LoadXmlFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the file are not fetched
            // during Load.
            doc.XmlResolver = null;
            doc.Load(path);
            return FromXmlElement(doc.DocumentElement);
        }

        public static KVBag LoadXmlStream(Stream stream)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(stream);
            return FromXmlElement(doc.DocumentElement);
        }

        public static XmlDocument ToXmlDocument(IKVBag kvb)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            doc.AppendChild(ToXmlElement(doc, kvb));
            return doc;
        }

        public static void SaveXmlFile(string path, IKVBag kvb)
        {
            ToXmlDocument(kvb).Save(path);
        }

        internal static KVBag FromXmlElement(XmlElement bagElement)
        {
            KVBag kvb = new KVBag();
            foreach (XmlNode nd in bagElement.ChildNodes)
            {
                XmlElement item = nd as XmlElement;
                // Text, comments and elements with other names are skipped; the root element's
                // name is not checked.
                if (item == null || item.Name != TAG_ITEM) continue;
                // A missing key attribute reads as an empty key, and a repeated key keeps the text
                // of the last item.
                kvb.SetValue(item.GetAttribute(ATTR_KEY), item.InnerText);
            }
            return kvb;
        }

        internal static XmlElement ToXmlElement(XmlDocument doc, IKVBag kvb)
        {
            XmlElement bagElement = doc.CreateElement(TAG_BAG);
            foreach (KeyValuePair<string, string> kv in kvb)
            {
                XmlElement item = doc.CreateElement(TAG_ITEM);
                item.SetAttribute(ATTR_KEY, kv.Key);
                // Null values are written as empty text, so after a save and a load they come back
                // as empty strings.
                item.InnerText = kv.Value ?? string.Empty;
                bagElement.AppendChild(item);
            }
            return bagElement;
        }

        #endregion
    }
}
