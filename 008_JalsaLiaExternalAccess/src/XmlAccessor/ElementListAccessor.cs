/*
 * Presents the children of one container element that carry T's root element name as an IList<T>.
 * Nothing is cached: every member re-runs the query, so results follow the current XML, and each
 * read builds new T wrappers. Indexes count only matching children; other children of the
 * container are never counted or removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.XPath;

namespace JalsaLia.ExternalAccess.XmlAccessor
{
    public class ElementListAccessor<T> : IList<T> where T : ElementAccessor, new()
    {
        private XElement _xmlContent;

        public ElementListAccessor(XElement element)
        {
            _xmlContent = element;
        }

        private List<XElement> GetTargetList()
        {
            // A throwaway T supplies the name, which is used as an XPath step, so only direct
            // children are selected.
            T t = new T();
            return _xmlContent.XPathSelectElements(t.GetRootElementName()).ToList();

        }

        #region IList<T> メンバ

        public int IndexOf(T item)
        {
            try
            {
                // Matches by XElement reference, so a wrapper around an equal-looking copy gives
                // -1. A null item also ends up as -1 through the catch.
                return GetTargetList().IndexOf(item.XmlContent);
            }
            catch
            {
                return -1;
            }
        }

        public void Insert(int index, T item)
        {
            List<XElement> targetList = GetTargetList();

            // index must point at an existing item because the new element goes before it; an
            // index equal to Count throws ArgumentOutOfRangeException.
            XElement target = targetList[index];
            target.AddBeforeSelf(item.XmlContent);
        }

        public void RemoveAt(int index)
        {
            XElement target = GetTargetList()[index];
            target.Remove();
        }

        public T this[int index]
        {
            get
            {
                XElement xe = null;
                xe = GetTargetList()[index];
                T acc = new T();
                acc.XmlContent = xe;
                return acc;
            }
            set
            {
                List<XElement> targetList = GetTargetList();
                XElement target = targetList[index];
                // Inserting before removing puts the replacement in the old element's position.
                target.AddBeforeSelf(value.XmlContent);
                target.Remove();
            }
        }

        #endregion

        #region ICollection<T> メンバ

        public void Add(T item)
        {
            // Appended as the container's last child, after any non-matching children as well.
            _xmlContent.Add(item.XmlContent);
        }

        public void Clear()
        {
            // The matches were gathered into a list first, so removing them does not disturb this
            // loop.
            foreach (XElement xe in GetTargetList())
            {
                xe.Remove();
            }
        }

        public bool Contains(T item)
        {
            if (IndexOf(item) < 0)
                return false;
            return true;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            int cur = arrayIndex;
            foreach (XElement xe in GetTargetList())
            {
                // An array shorter than arrayIndex plus Count throws IndexOutOfRangeException
                // after some slots are already filled.
                array[cur] = new T();
                array[cur].XmlContent = xe;
                cur++;
            }
        }

        public int Count
        {
            get { return GetTargetList().Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            try
            {
                int index = this.IndexOf(item);
                // For an item not in the list, IndexOf gives -1 and RemoveAt throws, and the catch
                // turns that into false.
                this.RemoveAt(index);
                return true;
            }
            catch
            {
            }
            return false;
        }

        #endregion

        #region IEnumerable<T> メンバ

        public IEnumerator<T> GetEnumerator()
        {
            // All wrappers are built up front, so XML changes made while enumerating are not seen.
            List<T> retList = new List<T>();
            foreach (XElement xe in GetTargetList())
            {
                T acc = new T();
                acc.XmlContent = xe;
                retList.Add(acc);
            }
            return retList.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
