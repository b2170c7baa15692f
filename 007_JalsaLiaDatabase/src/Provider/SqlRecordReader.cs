/*
 * Walks the rows of a DataTable one at a time through a row index, giving cells as text either by
 * column name or as a whole-row KVBag. The index starts at 0, NextRecord advances it, and IsEnd
 * reports when it has passed the last row. Dispose disposes the table, after which the reader must
 * not be used.
 */
using System;
using System.Linq;
using JalsaLia.Util;
using System.Data;

namespace JalsaLia.Database.Provider
{
    public class SqlRecordReader : IDBRecordReader, IDisposable
    {
        DataTable _dt;
        int _idx;

        public SqlRecordReader(DataTable dt)
        {
            _dt = dt;
            _idx = 0;
        }

        /// <summary>
        /// Unknown column names give an empty string; IsEnd is not checked here, so call this only
        /// while it is false.
        /// </summary>
        public string GetValue(string fieldName)
        {
            if (!_dt.Columns.Contains(fieldName))
                return string.Empty;

            DataColumn dc = _dt.Columns[fieldName];
            object cell = _dt.Rows[_idx][fieldName];
            return formatCell(cell, dc);
        }

        private string formatCell(object cell, DataColumn col)
        {
            string _ret = string.Empty;
            if (col == null)
                return _ret;

            _ret = cell.ToString();

            return _ret;
        }

        public IKVBag GetContent()
        {
            if (this.IsEnd)
                return null;

            IKVBag content = new KVBag();

            DataRow row = _dt.Rows[_idx];
            foreach (DataColumn dc in _dt.Columns)
            {
                content.SetValue(dc.ColumnName, this.formatCell(row[dc.ColumnName], dc));
            }

            return content;
        }

        /// <summary>
        /// Returns true once the index has moved past the last row, so a loop continues while the
        /// result is false; a table of 3 rows gives false, false, true.
        /// </summary>
        public bool NextRecord()
        {
            _idx++;
            return this.IsEnd;
        }

        public bool IsEnd
        {
            get
            {
                if (_idx < 0 || _dt.Rows.Count <= _idx)
                    return true;

                return false;
            }
        }

        public void Dispose()
        {
            if (_dt != null)
                _dt.Dispose();
            _dt = null;
        }
    }
}
