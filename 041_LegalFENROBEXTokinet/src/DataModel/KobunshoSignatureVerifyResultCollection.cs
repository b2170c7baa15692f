/*
 * Keeps an editable, ordered list of KobunshoSignatureVerifyResult items that loads from and saves
 * to XML. SetXElementValues builds an item from each child element with that name, and
 * GetXElementValues writes each item back under the same name, so saved output reads back into the
 * same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    public class KobunshoSignatureVerifyResultCollection : ICollection<KobunshoSignatureVerifyResult>, System.Collections.IEnumerable
    {
        /// <summary>
        /// The order of this list is the document order of the elements it was read from.
        /// </summary>
        private List<KobunshoSignatureVerifyResult> _items = new List<KobunshoSignatureVerifyResult>();


        /// <summary>
        /// Appends without clearing first, so earlier items stay. Children with any other name, and
        /// deeper descendants, are ignored.
        /// </summary>
        public void SetXElementValues(XElement src)
        {
            string nm;
            KobunshoSignatureVerifyResult item;
            foreach (XElement x in src.Elements())
            {
                nm = x.Name.LocalName;
                switch (nm)
                {
                    case "KobunshoSignatureVerifyResult":
                        item = new KobunshoSignatureVerifyResult();
                        item.SetXElementValues(x);
                        this.Add(item);
                        break;
                }
            }
        }

        /// <summary>
        /// An empty collection gives an empty array; the elements still need a parent element from
        /// the caller.
        /// </summary>
        public object[] GetXElementValues()
        {
            List<object> lst = new List<object>();

            lst.AddRange(
                from obj in _items
                select new XElement("KobunshoSignatureVerifyResult", (object[])obj.GetXElementValues()));

            return lst.ToArray();
        }

        #region CollectionEditor用のコード
        public void Add(KobunshoSignatureVerifyResult item)
        {
            _items.Add(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(KobunshoSignatureVerifyResult item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(KobunshoSignatureVerifyResult[] array, int arrayIndex)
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

        /// <summary>
        /// Uses the item type's Equals and removes only the first match, returning false when
        /// nothing matched.
        /// </summary>
        public bool Remove(KobunshoSignatureVerifyResult item)
        {
            return _items.Remove(item);
        }

        public IEnumerator<KobunshoSignatureVerifyResult> GetEnumerator()
        {
            // Returns a boxed List enumerator; adding or removing items during enumeration makes
            // it throw InvalidOperationException.
            return (IEnumerator<KobunshoSignatureVerifyResult>)_items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
