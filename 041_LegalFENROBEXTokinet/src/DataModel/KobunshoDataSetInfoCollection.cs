/*
 * Keeps an ordered, editable list of KobunshoDataSetInfo items and converts it to and from XML.
 * SetXElementValues appends one item per matching child element, and GetXElementValues writes each
 * item back under that same element name, so the two round-trip. MakeClone copies the list through
 * each item's own MakeClone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 公文書データセット情報コレクション
    /// </summary>
    public class KobunshoDataSetInfoCollection : ICollection<KobunshoDataSetInfo>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Insertion order here is the order items are read from XML and written back to it.
        /// </summary>
        private List<KobunshoDataSetInfo> _items = new List<KobunshoDataSetInfo>();

        /// <summary>
        /// Get-only; an index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
        /// </summary>
        public KobunshoDataSetInfo this[int idx]
        {
            get
            {
                return _items[idx];
            }
        }



        /// <summary>
        /// Existing items are not cleared, so reading the same source twice doubles the list. Only
        /// direct children named KobunshoDataSetInfo are read; any other child is skipped.
        /// </summary>
        public void SetXElementValues(XElement src)
        {
            string nm;
            KobunshoDataSetInfo item;
            foreach (XElement x in src.Elements())
            {
                nm = x.Name.LocalName;
                switch (nm)
                {
                    case "KobunshoDataSetInfo":
                        item = new KobunshoDataSetInfo();
                        item.SetXElementValues(x);
                        this.Add(item);
                        break;
                }
            }
        }



        /// <summary>
        /// Returns one element per item, or an empty array for an empty collection; the caller
        /// supplies the parent element.
        /// </summary>
        public object[] GetXElementValues()
        {
            List<object> lst = new List<object>();

            lst.AddRange(
                from obj in _items
                select new XElement("KobunshoDataSetInfo", (object[])obj.GetXElementValues()));

            return lst.ToArray();
        }



        /// <summary>
        /// Adds straight to the new list, bypassing Add; how deep the copy goes depends on each
        /// item's MakeClone.
        /// </summary>
        public KobunshoDataSetInfoCollection MakeClone()
        {
            KobunshoDataSetInfoCollection rslt = new KobunshoDataSetInfoCollection();

            foreach (KobunshoDataSetInfo obj in _items)
            {
                rslt._items.Add(obj.MakeClone());
            }

            return rslt;
        }



        #region CollectionEditor用のコード
        public void Add(KobunshoDataSetInfo item)
        {
            _items.Add(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(KobunshoDataSetInfo item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(KobunshoDataSetInfo[] array, int arrayIndex)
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

        public bool Remove(KobunshoDataSetInfo item)
        {
            return _items.Remove(item);
        }

        public IEnumerator<KobunshoDataSetInfo> GetEnumerator()
        {
            // This boxes the list's enumerator, so changing the collection inside a foreach throws
            // InvalidOperationException.
            return (IEnumerator<KobunshoDataSetInfo>)_items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

    }
}
