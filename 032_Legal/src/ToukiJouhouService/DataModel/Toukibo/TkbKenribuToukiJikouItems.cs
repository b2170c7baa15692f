/*
 * Splits a rights-section entry column into items and exposes them for enumeration. A text
 * carrying the yohaku mark yields no items.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Legal.ToukiJouhouService.DataModel.Toukibo
{
    /// <summary>
    /// 権利部の登記事項欄の項目の列を表すクラスです。
    /// </summary>
    public class TkbKenribuToukiJikouItems : IEnumerable<TkbKenribuToukiJikouItem>
    {
        private List<TkbKenribuToukiJikouItem> _items = new List<TkbKenribuToukiJikouItem>();

        internal TkbKenribuToukiJikouItems(TJSCharText txt)
        {
            if (txt.HasYohakuMark())
                return;

            TkbKenribuToukiJikouItem tj = null;

            TkbTextReader rd = new TkbTextReader(txt);
            while (rd.HasMoreLines())
            {
                if (!rd.CurrentLine.IsEmptyContent())
                {
                    if (rd.CurrentLine[0].IsWhiteSpace)
                    {
                        if (tj == null)
                            tj = new TkbKenribuToukiJikouItem();

                        tj.RawText.Lines.Add(rd.CurrentLine);
                    }
                    else
                    {
                        if (tj != null)
                        {
                            this._items.Add(tj);
                            tj = null;
                        }
                        if (tj == null)
                            tj = new TkbKenribuToukiJikouItem();

                        tj.RawText.Lines.Add(rd.CurrentLine);
                    }
                }
                rd.MoveNextLine();
            }

            // Adds the item still open when the text ends.
            if (tj != null)
                this._items.Add(tj);
        }

        #region IEnumerable<TkbKenribuToukiJikouItem> メンバ

        /// <summary>
        /// 所属するインスタンスを列挙するための列挙子を返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerator<TkbKenribuToukiJikouItem> GetEnumerator()
        {
            return _items.GetEnumerator();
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
