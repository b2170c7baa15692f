/*
 * Reads a flat key-value view of an XML file: each direct child of the root becomes a key, its
 * element name, with the element's text as the value. Lookups then go through GetValue, and
 * Mokuteki is one such key.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;

namespace Legal.Tokinet.Exchanger.DataModel
{
    public class ShinseiInfo
    {
         /// <summary>
         /// Keys ignore case, so "mokuteki" and "Mokuteki" name the same entry.
         /// </summary>
         protected Dictionary<string, string> _dic = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
         
         /// <summary>
         /// A missing key gives an empty string, never null.
         /// </summary>
         public string GetValue(string key)
        {
            string val;
            if (_dic.TryGetValue(key, out val))
            {
                return val;
            }
            return string.Empty;
        }

        public string Mokuteki
        {
            get
            {
                return GetValue("Mokuteki");
            }
        }

        public void Load(string filepath)
        {
            // A missing file loads nothing, and earlier entries are kept; the dictionary is never
            // cleared, so repeated loads merge.
            if (File.Exists(filepath))
            {
                using (var sr = new StreamReader(filepath))
                {
                    var doc = XDocument.Load(sr);
                    if (doc.Root != null)
                    {
                        foreach (var elm in doc.Root.Elements())
                        {
                            // The three listed sections are skipped. Every other element is stored
                            // with XElement.Value, which joins all nested text. A repeated element
                            // name overwrites the earlier value.
                            switch (elm.Name.ToString())
                            {
                                case "FileInfos":
                                case "IndexInfo":
                                case "Rule":
                                    continue;
                                default:
                                _dic[elm.Name.ToString()] = elm.Value;
                                        break;

                            }
                        }
                    }
                }
            }
        }
    }
}
