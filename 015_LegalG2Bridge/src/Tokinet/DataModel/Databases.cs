/*
 * Holds a list of AnkenShoriJokyoGuard items that is filled from "ShoriJokyo" XML elements and
 * written back out as "ShoriJokyo" elements. It can write every item in stored order, or only the
 * recently updated items with the newest first. The ICollection members all pass straight through
 * to the one shared list.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using JalsaLia.Util;
using JalsaLia.Util.Xml;
using JalsaLia.Util.IO;
using JalsaLia.Database;


namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// 案件処理状況一覧
    /// </summary>
    public class AnkenShoriJokyoGuardCollection : ICollection<AnkenShoriJokyoGuard>
    {
        /// <summary>
        /// Sorts by saishuKoshinNichiji in descending order, because it compares y against x; null
        /// elements go after all non-null ones.
        /// </summary>
        private class XShoriJokyoComparer : IComparer<XElement>
        {
            public int Compare(XElement x, XElement y)
            {
                if( x == null && y == null )
                {
                    return 0;
                }
                if (x == null)
                {
                    return 1;
                }
                if (y == null)
                {
                    return -1;
                }

                return y.GetDateTimeValue("saishuKoshinNichiji", DateTime.MinValue).CompareTo(x.GetDateTimeValue("saishuKoshinNichiji", DateTime.MinValue));
            }
        }

        /// <summary>
        /// Appends one item for each "ShoriJokyo" child of src and never clears what is already
        /// held, so loading twice gives duplicate entries.
        /// </summary>
        public void SetXElementValues(XElement src)
        {
            foreach (XElement elem in src.Elements("ShoriJokyo"))
            {
                AnkenShoriJokyoGuard item = new AnkenShoriJokyoGuard();
                item.SetXElementValues(elem);
                _items.Add(item);
            }
        }
        /// <summary>
        /// Wraps each item's values in its own "ShoriJokyo" element, in list order; the array holds
        /// XElements typed as object so it can be passed as XElement content.
        /// </summary>
        public object[] GetXElementValues()
        {
            List<XElement> valuesArray = new List<XElement>();
            foreach (AnkenShoriJokyoGuard item in _items)
            {
                valuesArray.Add(new XElement("ShoriJokyo", item.GetXElementValues()));
            }
            return valuesArray.ToArray();
        }

        /// <summary>
        /// Builds only the elements for items updated at or after limit, then sorts them newest
        /// first.
        /// </summary>
        public object[] GetXElementValuesEX(DateTime limit)
        {
            List<XElement> valuesArray = new List<XElement>();
            foreach (AnkenShoriJokyoGuard item in _items)
            {
                // Items without an update time are left out entirely, not treated as old.
                if (item.saishuKoshinNichiji != null)
                {
                    // The comparison is inclusive, so an item updated exactly at limit is kept.
                    if (item.saishuKoshinNichiji.Value >= limit)
                    {
                        valuesArray.Add(new XElement("ShoriJokyo", item.GetXElementValues()));
                    }
                }
            }
            // The sort runs on the built elements, so the comparer reads saishuKoshinNichiji back
            // from each "ShoriJokyo" wrapper.
            XShoriJokyoComparer comp = new XShoriJokyoComparer();
            valuesArray.Sort(comp);

            return valuesArray.ToArray();
        }
        
        #region "ICollection(of AnkenShoriJokyoGuard)"

        /// <summary>
        /// Backing store shared by the XML methods and the ICollection members.
        /// </summary>
        private List<AnkenShoriJokyoGuard> _items = new List<AnkenShoriJokyoGuard>();

        public void Add(AnkenShoriJokyoGuard item)
        {
            _items.Add(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(AnkenShoriJokyoGuard item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(AnkenShoriJokyoGuard[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(AnkenShoriJokyoGuard item)
        {
            return _items.Remove(item);
        }

        public System.Collections.Generic.IEnumerator<AnkenShoriJokyoGuard> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion


   
    }
}
