/*
 * Adapts a DataTableEnumCtx to the template engine's data contexts so a template can loop over
 * rows and then over the columns of each row. TEDataCtxEnumerator walks the rows and is itself the
 * current row context, so every value read uses its row position at that moment. A row's
 * GetEnumCtx opens a TERecordColumnDataCtx. Its enumerator walks the columns the same way and
 * reads each cell through the row enumerator's current position. NullEnumCtx enumerates an empty
 * list, so a loop over it runs zero times.
 */
using JalsaLia.TemplateEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Legal.Guardian.Model.ObjectBind
{
    /// <summary>
    /// Because Current returns this object, a caller that keeps a row context and then calls
    /// MoveNext sees the new row, not the one it was handed.
    /// </summary>
    internal class TEDataCtxEnumerator : IEnumerator<ITEDataCtx>,ITEDataCtx
    {
        private DataTableEnumCtx owner;
        /// <summary>
        /// Starts at -1, before the first row, so the first MoveNext moves to row 0.
        /// </summary>
        private int rowPosition = -1;

        public TEDataCtxEnumerator(DataTableEnumCtx owner)
        {
            this.owner = owner;
        }

        #region ITEDataCtx メンバ

        public int ColumnCount
        {
            get { return owner.ColumnCount; }
        }

        public object GetRowColumnData(int colIdx)
        {
            return this.owner.GetRowColumnData(this.rowPosition, colIdx);
        }

        #endregion

        #region IEnumerator<ITEDataCtx> メンバ

        public ITEDataCtx Current
        {
            get {  return this;  }
        }

        #endregion

        #region IDisposable メンバ

        public void Dispose()
        {
        }

        #endregion

        #region IEnumerator メンバ

        object System.Collections.IEnumerator.Current
        {
            get { return this.Current; }
        }

        public bool MoveNext()
        {
            // The position advances first and is then compared with the owner's RowCount. With 3
            // rows, calls return true at positions 0, 1 and 2 and false at 3, and the position
            // keeps growing on later calls.
            this.rowPosition++;
            if (this.rowPosition >= this.owner.RowCount)
            {
                return false;
            }
            return true;
        }

        public void Reset()
        {
            this.rowPosition = -1;
        }

        #endregion

        #region ITEDataCtx メンバ

        public string GetStringValue(string expr)
        {
            // The expression is taken as a column name for the owner's FindColumn. An unknown
            // column and a null cell both yield the empty string, never null.
            System.Data.DataColumn c = owner.FindColumn(expr);
            if (c != null)
            {
                object columnData = this.owner.GetRowColumnData(this.rowPosition, c);
                if (columnData != null)
                {
                    return columnData.ToString();
                }
            }
            return String.Empty;
        }

        public long GetCollectionCount(string expr)
        {
            // Returns the owner's column count whatever expression is given.
            return this.owner.ColumnCount;
        }

        #endregion

        #region ITEDataCtx メンバ


        public ITEDataEnumCtx GetEnumCtx(string expr)
        {
            // The expression is not used, so any enumeration requested from a row walks that row's
            // columns.
            return new TERecordColumnDataCtx(this);
        }

        #endregion
    }

    /// <summary>
    /// Holds only the row enumerator, so each value is read from whichever row that enumerator is
    /// on at the time of the read.
    /// </summary>
    internal class TERecordColumnDataCtx : ITEDataEnumCtx
    {
        private TEDataCtxEnumerator owner;

        public TERecordColumnDataCtx(TEDataCtxEnumerator owner)
        {
            this.owner = owner;
        }


        #region ITEDataEnumCtx メンバ

        public int ColumnCount
        {
            get { return owner.ColumnCount; }
        }

        public object GetRowColumnData(int colIdx)
        {
            return this.owner.GetRowColumnData(colIdx);
        }

        #endregion

        #region IEnumerable<ITEDataCtx> メンバ

        public IEnumerator<ITEDataCtx> GetEnumerator()
        {
            // Each call makes a new enumerator that starts before the first column.
            return new TERecordColumnDataCtxEnumerator(this);
        }

        #endregion

        #region IEnumerable メンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }

    internal class TERecordColumnDataCtxEnumerator : IEnumerator<ITEDataCtx>, ITEDataCtx
    {
        private TERecordColumnDataCtx owner;
        /// <summary>
        /// Starts at -1. With 4 columns, MoveNext returns true for positions 0 to 3 and false from
        /// 4 on.
        /// </summary>
        private int colPosition = -1;

        public TERecordColumnDataCtxEnumerator(TERecordColumnDataCtx owner)
        {
            this.owner = owner;
        }

        #region IEnumerator<ITEDataCtx> メンバ

        public ITEDataCtx Current
        {
            get {  return this; }
        }

        #endregion

        #region IDisposable メンバ

        public void Dispose()
        {
        }

        #endregion

        #region IEnumerator メンバ

        object System.Collections.IEnumerator.Current
        {
            get { return this.Current; }
        }

        public bool MoveNext()
        {
            this.colPosition++;
            if (this.colPosition >= this.owner.ColumnCount)
            {
                return false;
            }
            return true;
        }

        public void Reset()
        {
            this.colPosition = -1;
        }

        #endregion

        #region ITEDataCtx メンバ

        public string GetStringValue(string expr)
        {
            // The expression is ignored. The value is the cell at the current column of the
            // owner's current row, as ToString, or the empty string for null.
            object columnData = this.owner.GetRowColumnData(this.colPosition);
            if (columnData != null)
            {
                return columnData.ToString();
            }
            return String.Empty;
        }

        /// <summary>
        /// Column values have no nested collections, so both count and enumeration requests throw
        /// NotSupportedException.
        /// </summary>
        public long GetCollectionCount(string expr)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ITEDataCtx メンバ


        public ITEDataEnumCtx GetEnumCtx(string expr)
        {
            throw new NotSupportedException();
        }

        #endregion
    }

    /// <summary>
    /// ObjectBindTEDataSource returns this when a path does not resolve to anything enumerable.
    /// </summary>
    internal class NullEnumCtx : ITEDataEnumCtx
    {
        private class NullDataCtxList : List<ITEDataCtx>
        {
            public string GetStringValue(string expr)
            {
                return String.Empty;
            }

            public long GetCollectionCount(string expr)
            {
                return 0;
            }

            public ITEDataEnumCtx GetEnumCtx(string expr)
            {
                return new NullEnumCtx();
            }
        }

        private NullDataCtxList ctxs = new NullDataCtxList();

        #region IEnumerable<ITEDataCtx> メンバ

        public IEnumerator<ITEDataCtx> GetEnumerator()
        {
            // The boxed enumerator of the empty list implements IEnumerator<ITEDataCtx>, so the
            // cast succeeds and MoveNext returns false at once.
            return (IEnumerator<ITEDataCtx>)this.ctxs.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

    }
}
