/*
 * Keyed store of TJSUdcPattern by code that ignores case and keeps the first pattern added for
 * each code.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.ToukiJouhouService.DataModel
{
    public class TJSUdcPatternCollection
    {
        /// <summary>
        /// OrdinalIgnoreCase makes "00AB" and "00ab" the same key.
        /// </summary>
        private Dictionary<String, TJSUdcPattern> _items = new Dictionary<string, TJSUdcPattern>(StringComparer.OrdinalIgnoreCase);

        public void Clear()
        {
            this._items.Clear();
        }

        public string[] GetCodes()
        {
            return this._items.Keys.ToArray();
        }

        public void SetPattern(TJSUdcPattern ptn)
        {
            // A later pattern with an existing code is dropped silently, so the first one wins.
            if (this._items.ContainsKey(ptn.Code) == false)
            {
                this._items.Add(ptn.Code, ptn);
            }
        }

        /// <summary>
        /// Returns null for an unknown code; HasPattern answers the same question without a lookup
        /// result.
        /// </summary>
        public TJSUdcPattern GetPattern(string code)
        {
            if (this._items.ContainsKey(code))
            {
                return this._items[code];
            }
            return null;
        }

        public bool HasPattern(string code)
        {
            return this._items.ContainsKey(code);
        }
    }
}
