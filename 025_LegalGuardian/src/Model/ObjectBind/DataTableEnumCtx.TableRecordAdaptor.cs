/*
 * Presents one row of a DataTableEnumCtx as an item container whose items are looked up by column
 * name, reading through the owner on each call rather than from a copy.
 */
using System;
using Legal.Guardian.Model.SDM;
using System.Data;

namespace Legal.Guardian.Model.ObjectBind {
    /// <summary>
    /// オブジェクト表現アダプタ実装
    /// </summary>
    class TableRecordAdaptor : IBindableObjectItemContainer {

        private DataTableEnumCtx owner;
        private int rowPosition = -1;

        public TableRecordAdaptor(DataTableEnumCtx owner, int rowPosition) {
            this.owner = owner;
            this.rowPosition = rowPosition;
        }

        #region IBindableObjectItemContainer メンバ

        public object GetObjectItem(string name) {
            Object o = null;
            DataColumn dc = this.owner.FindColumn(name);
            // An unknown column name yields null instead of an exception.
            if (dc != null) {
                o = this.owner.GetRowColumnData(this.rowPosition, dc);
            }
            return o;
        }
        #endregion
    }
}
