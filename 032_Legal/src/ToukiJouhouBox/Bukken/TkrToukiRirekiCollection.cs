/*
 * Holds an ordered list of registration history entries (TkrToukiRireki) in a private list, while
 * subclasses supply the section flag, property data, annotation flag and owning entity. Items
 * enter the list only through AddNewToukiRireki, which LoadFrom calls once per "登記" child element,
 * so list order follows document order. The navigation methods locate an entry with IndexOf and
 * step to its neighbouring list position. The two output methods walk the entries in list order
 * and leave the per-entry XML to each entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    /// <summary>
    /// 登記履歴集のベースクラス
    /// </summary>
    public abstract class TkrToukiRirekiCollection :
          IEnumerable<TkrToukiRireki>
    {
        /// <summary>
        /// 乙区かどうか
        /// </summary>
        public abstract Boolean IsOtuku { get; }
        /// <summary>
        /// 物件データを取得する。
        /// </summary>
        public abstract TkrBukkenData BukkenData { get; }

        /// <summary>
        /// 付記型式かどうか
        /// </summary>
        public abstract Boolean IsFuki { get; }

        /// <summary>
        /// 親オブジェクトを取得する。
        /// </summary>
        public abstract TkrToukiEntity OwnerToukiEntity { get; }

        /// <summary>
        /// 登記の件数を取得する。
        /// 件数に表題部は含まない
        /// </summary>
        public Int32 Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// 登記を取得する。
        /// </summary>
        public TkrToukiRireki this[Int32 index]
        {
            // The List indexer throws ArgumentOutOfRangeException for an index outside 0 to
            // Count-1.
            get { return _items[index]; }
        }


        /// <summary>
        /// 新しい登記を追加する。
        /// </summary>
        public TkrToukiRireki AddNewToukiRireki()
        {
            // The new entry is built with a reference to this collection and appended last, so it
            // becomes the final item.
            var result = new TkrToukiRireki(this);
            _items.Add(result);
            return result;
        }

        /// <summary>
        /// 登記履歴を順位番号で検索する。
        /// </summary>
        public TkrToukiRireki FindToukiRirekiByJunniBangou(String value)
        {
            // Linear scan in list order: with duplicate rank numbers the earliest-added entry
            // wins, and entries whose number is null are skipped. A null argument never matches
            // because String.Equals(null) is false.
            foreach (var itm in this)
            {
                if (itm.JunniBangou != null)
                {
                    if (itm.JunniBangou.Equals(value))
                    {//値の比較は「==」ではなく「.Equals」を使用する
                        return itm;
                    }
                }
            }

            return null;
        }

        public Int32 IndexOf(TkrToukiRireki rireki)
        {
            // A null argument returns -1 directly. Otherwise List.IndexOf returns the first
            // position of the entry, or -1 if the collection does not hold it.
            if (rireki == null) return -1;

            return _items.IndexOf(rireki);
        }

        public TkrToukiRireki GetFirstToukiRireki()
        {
            // An empty collection yields null rather than throwing.
            if (_items.Count <= 0) return null;

            return _items[0];
        }

        public TkrToukiRireki GetNextToukiRireki(TkrToukiRireki rireki)
        {
            // An entry that is absent gives -1, so the result is null. Example: with 3 items, an
            // entry at index 2 gives next = 3, which is not below 3, so the result is null.
            Int32 index = IndexOf(rireki);
            if (index >= 0)
            {
                Int32 next = index + 1;
                if (next < _items.Count)
                {
                    return _items[next];
                }
            }

            return null;
        }

        public TkrToukiRireki GetPreviousToukiRireki(TkrToukiRireki rireki)
        {
            // The check index > 0 rejects both the first item (0) and an entry that is not found
            // (-1).
            Int32 index = IndexOf(rireki);
            if (index > 0)
            {
                return _items[index - 1];
            }

            return null;
        }

        /// <summary>
        /// 登記履歴をXMLから解析する。
        /// </summary>
        public void LoadFrom(XElement xToukiCollection)
        {
            // Items are appended without clearing, so calling this twice duplicates the entries
            // unless Clear is called first.
            foreach (XElement elt in xToukiCollection.Elements("登記"))
            {
                TkrToukiRireki rireki = AddNewToukiRireki();
                rireki.LoadFrom(elt);
            }
        }

        /// <summary>
        /// ルールエンジンに送るコマンド集
        /// </summary>
        public void AddWriteInCommands(XElement rootElement)
        {
            foreach (TkrToukiRireki rireki in this)
            {
                rireki.AddWriteInCommands(rootElement);
            }
        }

        /// <summary>
        /// 物件を生成する為のXMLを出力する。
        /// </summary>
        public XElement WriteBukkenXml(XElement rootElement)
        {
            foreach (TkrToukiRireki rireki in this)
            {
                // Each entry fills a fresh "登記" element, and whatever it returns is added to
                // rootElement. The same rootElement is returned to the caller.
                var eltToukiRireki = new XElement("登記");
                rootElement.Add(rireki.WriteBukkenXml(eltToukiRireki));
            }
            return rootElement;

        }

        /// <summary>
        /// 要素をクリアする
        /// </summary>
        public void Clear()
        {
            // Entries still referenced elsewhere are no longer found by IndexOf, so the navigation
            // methods return null for them.
            _items.Clear();
        }


        /// <summary>
        /// 内部要素
        /// </summary>
        private List<TkrToukiRireki> _items = new List<TkrToukiRireki>();

        #region IEnumerable<TkrToukiRireki> メンバ

        public IEnumerator<TkrToukiRireki> GetEnumerator()
        {
            // Adding or clearing during a foreach makes the List enumerator throw
            // InvalidOperationException.
            return _items.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
