/*
 * Keeps string pairs in insertion order by pairing a key list with a dictionary. The list fixes
 * the order for enumeration, GetKeys and XML output, while the dictionary gives lookup. Both must
 * be changed together, as the indexer and Clear do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 文字列キーと文字列値の組(追加順を保持)。存在しないキーはnullを返す。
    /// </summary>
    public class KVStringSet : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<string> _keys = new List<string>();
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string this[string key]
        {
            get
            {
                string value;
                // A missing or null key reads as null instead of throwing.
                return key != null && _values.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                // Overwriting an existing key keeps its first position; only new keys are
                // appended.
                if (!_values.ContainsKey(key))
                {
                    _keys.Add(key);
                }
                _values[key] = value;
            }
        }

        public int Count
        {
            get { return _keys.Count; }
        }

        public string[] GetKeys()
        {
            return _keys.ToArray();
        }

        public void Clear()
        {
            _keys.Clear();
            _values.Clear();
        }

        public void Import(KVStringSet src)
        {
            foreach (var pair in src)
            {
                // Existing keys keep their position and take the source value; new keys follow in
                // the source's order.
                this[pair.Key] = pair.Value;
            }
        }

        public object[] GetXElementValues()
        {
            // A null value adds no content, so it is written as an empty Item and reads back as an
            // empty string.
            return _keys.Select(key => (object)new XElement("Item", new XAttribute("Key", key), _values[key])).ToArray();
        }

        public void SetXElementValues(XElement src)
        {
            foreach (var item in src.Elements("Item"))
            {
                this[(string)item.Attribute("Key")] = item.Value;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _keys.Select(key => new KeyValuePair<string, string>(key, _values[key])).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
