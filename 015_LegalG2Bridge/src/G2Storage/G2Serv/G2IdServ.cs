/*
 * Hands out sequential identifiers per owner name from the IDPool table, whose value column holds
 * a numeric string. GetNextIDStr chooses a path by provider type. An IG2Database is updated in
 * place through a transaction and a recordset. Any other provider takes a named edit lock and
 * issues a SELECT and then an UPDATE. Both paths return the value read before the increment and
 * store that value plus one. Each public method logs exceptions and returns an empty string or
 * false instead of throwing.
 */
using System;
namespace Legal.G2Bridge.G2Storage.G2Serv
{
	using Legal.G2Bridge.G2Storage.Provider;
	using Legal.G2Bridge.G2Storage.ResourceLock;
	using JalsaLia.Database;
	using JalsaLia.Util;
	using JalsaLia.Util.Logging;
	public class G2IdServ
	{
		private static ILog Log = Logger.GetLog(typeof(G2IdServ));
		private static object _lock = new object();
		private static G2IdServ _instance = null;
		private const string CONNECTION_NAME = "TkrDB";
		private const string TABLE_NAME = "IDPool";
		private const string FIELD_OWNER = "strOwner";
		private const string FIELD_VALUE = "strValue";
		private G2IdServ()
		{
		}
		/// <summary>
		/// Double-checked lazy singleton. The outer null check skips the lock once the instance
		/// exists. The inner check stops two threads that both saw null from each building an
		/// instance.
		/// </summary>
		public static G2IdServ Instance
		{
			get
			{
				if (null == _instance)
				{
					lock (_lock)
					{
						if (null == _instance)
						{
							_instance = new G2IdServ();
						}
					}
				}
				return _instance;
			}
		}
		public string GetNextIDStr(string objName)
		{
			try
			{
				IDBProvider iDBProvider = G2ConnectionPool.Instance.GetProvider("TkrDB");
				// The as-cast yields null for providers that are not IG2Database, and those go
				// down the lock-and-SQL path.
				IG2Database iG2Database = iDBProvider as IG2Database;
				if (null != iG2Database)
				{
					return this.GetNextIDStrG2(iG2Database, objName);
				}
				return this.GetNextIDStrNext(iDBProvider, objName);
			}
			catch (Exception ex)
			{
				G2IdServ.Log.Write(ex);
				return string.Empty;
			}
		}
		private string GetNextIDStrNext(IDBProvider provider, string objName)
		{
			try
			{
				// Lock key built from the upper-cased owner: "order" and "Order" both become
				// "ID-ORDER", so they share one lock.
				string text = string.Format("ID-{0}", objName.ToUpper());
				using (IG2ResourceLock editLockObject = G2ResourceLockMgr.Instance.GetEditLockObject(text, "IDの更新"))
				{
					// If the lock is not obtained, any last error is logged and an empty string is
					// returned without reading or changing the row.
					if (!editLockObject.LockResource(100))
					{
						if (editLockObject.GetLastError() != null)
						{
							G2IdServ.Log.Write(editLockObject.GetLastError());
						}
						string result = string.Empty;
						return result;
					}
					using (IDBRecordReader reader = provider.ExecuteQuery(this.MakeSelectQueryStr(objName)))
					{
						if (reader.IsEnd)
						{
							throw new Exception(objName + "が登録されていない");
						}
						// The pre-increment value is what the caller receives: a stored "41" is
						// returned as "41" and the row becomes "42".
						string value = reader.GetValue("strValue");
						long num;
						if (long.TryParse(value, out num))
						{
							num += 1L;
							if (!provider.Execute(this.MakeUpdateQueryStr(objName, num.ToString())))
							{
								throw new Exception(objName + "の登録に失敗しました");
							}
						}
						else
						{
							// A non-numeric stored value throws here, and the catch below turns it
							// into an empty string.
							throw new Exception(objName + "の登録値が不正です");
						}
						// Reached only after the UPDATE reported success; the using blocks then
						// close the reader and release the lock.
						return value;
					}
				}
			}
			catch (Exception ex)
			{
				G2IdServ.Log.Write(ex);
				return string.Empty;
			}
		}
		public string GetNextIDStrG2(IG2Database database, string objName)
		{
			if (null == database)
			{
				return string.Empty;
			}
			try
			{
				string text = string.Empty;
				// The read and the write-back below both happen inside this transaction, so the
				// increment goes through the recordset rather than a separate UPDATE.
				database.StartTransaction();
				using (IG2Recordset iG2Recordset = database.OpenRecordset(this.MakeSelectQueryStr(objName), true))
				{
					if (iG2Recordset.IsEnd)
					{
						throw new Exception(objName + "が登録されていない");
					}
					text = iG2Recordset.GetValue("strValue");
					long num;
					if (!long.TryParse(text, out num))
					{
						throw new Exception(objName + "の登録値が不正です");
					}
					// Writes the incremented value through the open recordset: stored "7" is
					// returned as "7" and becomes "8".
					iG2Recordset.SetValue("strValue", (num += 1L).ToString());
				}
				return text;
			}
			catch (Exception ex)
			{
				G2IdServ.Log.Write(ex);
				return string.Empty;
			}
			finally
			{
				// The commit in finally runs whether the body returned normally or went through
				// the catch.
				database.CommitTransaction();
			}
		}
		/// <summary>
		/// Reads the stored value without changing it. A missing row and a database error both give
		/// an empty string.
		/// </summary>
		public string GetCurIDStr(string objName)
		{
			try
			{
				IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
				using (IDBRecordReader reader = provider.ExecuteQuery(this.MakeSelectQueryStr(objName)))
				{
					if (reader.IsEnd)
					{
						throw new Exception(objName + "に対するエントリがない");
					}
					return reader.GetValue("strValue");
				}
			}
			catch (Exception ex)
			{
				G2IdServ.Log.Write(ex);
				return string.Empty;
			}
		}
		/// <summary>
		/// Upsert: the SELECT decides between INSERT and UPDATE. True means no exception was
		/// thrown, because the Boolean from Execute is not checked.
		/// </summary>
		public bool SetIDStr(string objName, string nextIDStr)
		{
			try
			{
				IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
				using (IDBRecordReader reader = provider.ExecuteQuery(this.MakeSelectQueryStr(objName)))
				{
					if (reader.IsEnd)
					{
						provider.Execute(this.MakeInsertQueryStr(objName, nextIDStr));
					}
					else
					{
						provider.Execute(this.MakeUpdateQueryStr(objName, nextIDStr));
					}
				}
			}
			catch (Exception ex)
			{
				G2IdServ.Log.Write(ex);
				return false;
			}
			return true;
		}
		/// <summary>
		/// Doubles single quotes so a value stays inside its SQL string literal, e.g. a'b becomes
		/// a''b. Null is passed through unchanged.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return null == value ? null : value.Replace("'", "''");
		}
		private string MakeSelectQueryStr(string objName)
		{
			return string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "IDPool", "strOwner", EscapeSql(objName));
		}
		private string MakeUpdateQueryStr(string objName, string objValue)
		{
			return string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} ='{4}'", new object[]
			{
				"IDPool",
				"strValue",
				EscapeSql(objValue),
				"strOwner",
				EscapeSql(objName)
			});
		}
		private string MakeInsertQueryStr(string objName, string objValue)
		{
			return string.Format("INSERT INTO {0} ({1},{2}) VALUES ('{3}','{4}')", new object[]
			{
				"IDPool",
				"strOwner",
				"strValue",
				EscapeSql(objName),
				EscapeSql(objValue)
			});
		}
		/// <summary>
		/// Builds an UPDATE that sets the owner column to its own value, touching the row without
		/// changing its data.
		/// </summary>
		private string MakeLockQueryStr(string objName)
		{
			return string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} ='{4}'", new object[]
			{
				"IDPool",
				"strOwner",
				EscapeSql(objName),
				"strOwner",
				EscapeSql(objName)
			});
		}
	}
}
