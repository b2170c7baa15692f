/*
 * Holds a duplicate-free set of UDC characters as TJSBmpChar objects, in insertion order. The
 * string overloads wrap the code in a new TJSBmpChar and pass it to the TJSChar overloads. Adding
 * or removing by string therefore depends on List.Contains judging the new object equal to a
 * stored one.
 */
namespace Legal.ToukiJouhouService.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using System.Xml.Linq;


    public class UdcCharSet : IEnumerable<TJSChar>
    {
        List<TJSChar> _items = new List<TJSChar>();
        /// <summary>
        /// 指定するＵＤＣに相当する文字を集合に設定します．
        /// </summary>
        /// <param name="udcCode">ＵＤＣ文字</param>
        public void SetUdcChar(string udcCode)
        {
            TJSBmpChar ch = new TJSBmpChar(udcCode);
            this.SetUdcChar(ch);
        }
        /// <summary>
        /// 指定するＵＤＣに相当する文字を集合に設定します．
        /// </summary>
        /// <param name="tch">ＵＤＣ文字</param>
        public void SetUdcChar(TJSChar tch)
        {
            // A null argument, or any TJSChar that is not a TJSBmpChar, is ignored without error.
            TJSBmpChar ch = tch as TJSBmpChar;
            if (ch != null && !this._items.Contains(ch))
            {
                this._items.Add(ch);
            }
        }
        /// <summary>
        /// 指定するＵＤＣを集合から取り除きます．
        /// </summary>
        /// <param name="udcCode">ＵＤＣ文字</param>
        public void Remove(string udcCode)
        {
            TJSBmpChar ch = new TJSBmpChar(udcCode);
            this.Remove(ch);
        }
        /// <summary>
        /// 指定するＵＤＣを集合から取り除きます．
        /// </summary>
        /// <param name="tch">ＵＤＣ文字</param>
        public void Remove(TJSChar tch)
        {
            TJSBmpChar ch = tch as TJSBmpChar;
            // A character that is absent, or that is not a TJSBmpChar, leaves the set unchanged.
            if (ch != null && this._items.Contains(ch))
            {
                this._items.Remove(ch);
            }
        }

        public IEnumerator<TJSChar> GetEnumerator()
        {
            // Yields the stored characters in the order they were first added.
            return this._items.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
