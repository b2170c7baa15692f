/*
 * Wraps a DataTable so it can be walked two ways: as an enumeration of template data contexts
 * through TEDataCtxEnumerator, and as an indexed collection whose items are TableRecordAdaptor row
 * views. FindColumn and GetRowColumnData are the accessors those adaptors call, so an adaptor sees
 * the table's current contents each time it is read.
 */
using System;
using System.Collections.Generic;
using JalsaLia.TemplateEngine;
using Legal.Guardian.Model.SDM;
using System.Data;
using System.Collections;

namespace Legal.Guardian.Model.ObjectBind {
    /// <summary>
    /// .NetのDataTable情報を保管・走査する機能を提供する
    /// </summary>
    class DataTableEnumCtx : ITEDataEnumCtx, IBindableObjectCollection {
        private DataTable dTable;

        public DataTableEnumCtx(DataTable dTable) {
            if (dTable == null) {
                throw new ArgumentNullException("dataTable");
            }
            this.dTable = dTable;
        }

        public Int32 RowCount {
            get { return dTable.Rows.Count; }
        }

        public Int32 ColumnCount {
            get { return dTable.Columns.Count; }
        }

        public DataColumn FindColumn(String name) {
            if (!String.IsNullOrEmpty(name)) {
                for (Int32 i = 0 ; i < dTable.Columns.Count ; i++) {
                    DataColumn dc = dTable.Columns[i];
                    // The match is ordinal and ignores case, and the first matching column wins;
                    // null or empty names return null.
                    if (dc.ColumnName.Equals(name, StringComparison.OrdinalIgnoreCase) ) {
                        return dc;
                    }
                }
            }
            return null;
        }

        public Object GetRowColumnData(int rowIdx, DataColumn dc) {
            // An out-of-range row index throws from the DataTable indexer, so callers must pass a
            // value from 0 to RowCount-1.
            return dTable.Rows[rowIdx][dc];
        }
        public Object GetRowColumnData(int rowIdx, int colIdx) {
            return dTable.Rows[rowIdx][colIdx];
        }


        #region ITEDataEnum メンバ
        /// <summary>
        /// IEnumerable generic をサポートする。
        /// </summary>
        /// <returns></returns>
        public IEnumerator<ITEDataCtx> GetEnumerator() {
            return new TEDataCtxEnumerator(this);
        }

        /// <summary>
        /// IEnumeable loose をサポートする。
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
        #endregion

        #region IBindableObjectCollection メンバ
        public object GetObjectItemByIndex(int index) {
            // Example: with RowCount 3, indexes 0 to 2 give adaptors, while 3 or -1 give null.
            if (index < 0 || index >= RowCount) return null;
            return new TableRecordAdaptor(this, index);
        }

        public int GetObjectItemCount() {
            return RowCount;
        }
        #endregion
    }
}
