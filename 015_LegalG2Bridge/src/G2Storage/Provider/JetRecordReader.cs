/*
 * Adapts an IG2Recordset to IDBRecordReader. Value reads, moving to the next record and the end
 * test are forwarded to the wrapped recordset, which is disposed when this reader is disposed.
 * GetContent adds a snapshot of the current record as a KVBag.
 */
using System;
using JalsaLia.Database;
using JalsaLia.Util;
using System.Data.OleDb;

namespace Legal.G2Bridge.G2Storage.Provider
{
	public class JetRecordReader : IDBRecordReader, IDisposable
	{
		//=============================================================
		//  メンバ
		//=============================================================
		private IG2Recordset _rst = null;

		//=============================================================
		//  コンストラクタ
		//=============================================================
		#region 構築・破棄

		public JetRecordReader(IG2Recordset rst)
		{
			_rst = rst;
		}

		#endregion

		//=============================================================
		//  メソッド
		//=============================================================
		#region IDBRecordReader メンバ

		public string GetValue(string fieldName)
		{
			return _rst.GetValue(fieldName);
		}

		/// <summary>
		/// Copies every column of the current record into a new KVBag keyed by column name. Past
		/// the last record it returns null instead of an empty bag.
		/// </summary>
		public IKVBag GetContent()
		{
			if (IsEnd)
			{
				return null;
			}
			IKVBag retObj = new KVBag();
			// i holds the column count and j walks indexes 0 to count-1: a three-column record
			// reads columns 0, 1 and 2.
			for (long i = _rst.ColumnCount, j = 0; j < i; ++j)
			{
				string fieldName = _rst.GetColumnName(j);
				retObj.SetValue(fieldName, _rst.GetValue(fieldName));
			}
			return retObj;
		}

		public bool NextRecord()
		{
			return _rst.NextElement();
		}

		public bool IsEnd
		{
			get { return _rst.IsEnd; }
		}
		#endregion

		//=============================================================
		//  IDisposable メンバ
		//=============================================================
		public void Dispose()
		{
			// Clearing the field after disposing means a second Dispose call skips the recordset.
			if (null != _rst)
			{
				_rst.Dispose();
			}
			_rst = null;
		}
	}
}
