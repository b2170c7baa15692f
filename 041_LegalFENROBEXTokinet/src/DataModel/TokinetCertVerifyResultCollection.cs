/*
 * Keeps TokinetCertVerifyResult items in an editable list that can be filled from XML and written
 * back to it. SetXElementValues turns each TokinetCertVerifyResult child element into an item, and
 * GetXElementValues emits one element of that name per item in list order, matching what
 * SetXElementValues reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    public class TokinetCertVerifyResultCollection : ICollection<TokinetCertVerifyResult>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Items keep the order in which they were added or read from XML.
        /// </summary>
        private List<TokinetCertVerifyResult> _items = new List<TokinetCertVerifyResult>();


        /// <summary>
        /// Items are appended to whatever the list already holds. Only immediate children with this
        /// exact local name become items, whatever their namespace.
        /// </summary>
        public void SetXElementValues(XElement src)
        {
            string nm;
            TokinetCertVerifyResult item;
            foreach (XElement x in src.Elements())
            {
                nm = x.Name.LocalName;
                switch (nm)
                {
                    case "TokinetCertVerifyResult":
                        item = new TokinetCertVerifyResult();
                        item.SetXElementValues(x);
                        this.Add(item);
                        break;
                }
            }
        }

        /// <summary>
        /// For three items this yields three TokinetCertVerifyResult elements in list order; an
        /// empty list yields an empty array.
        /// </summary>
        public object[] GetXElementValues()
        {
            List<object> lst = new List<object>();

            lst.AddRange(
                from obj in _items
                select new XElement("TokinetCertVerifyResult", (object[])obj.GetXElementValues()));

            return lst.ToArray();
        }

        #region CollectionEditor用のコード
        public void Add(TokinetCertVerifyResult item)
        {
            _items.Add(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Matching uses the item type's Equals, so it depends on how that type defines equality.
        /// </summary>
        public bool Contains(TokinetCertVerifyResult item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(TokinetCertVerifyResult[] array, int arrayIndex)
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

        public bool Remove(TokinetCertVerifyResult item)
        {
            return _items.Remove(item);
        }

        public IEnumerator<TokinetCertVerifyResult> GetEnumerator()
        {
            // The list's enumerator is boxed here and throws InvalidOperationException if the list
            // changes mid-enumeration.
            return (IEnumerator<TokinetCertVerifyResult>)_items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
