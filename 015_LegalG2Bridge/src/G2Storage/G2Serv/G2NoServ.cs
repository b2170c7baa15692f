/*
 * Keeps numbers per owner and revision in the NoPool table, and a current revision per owner in
 * the Revision table. A NoPool row has a type: 255 is the counter row holding the next number, and
 * 1 is a number pushed back for reuse. GetNextNoStr reads an owner's rows ordered by type and then
 * number. If a pushed-back number exists it is handed out and deleted; otherwise the counter's
 * value is returned and incremented. A DAO database does this in a transaction through a
 * recordset, and any other provider uses a named edit lock plus SQL. Failures are logged and
 * reported as an empty string, false or -1.
 */
using System;
namespace Legal.G2Bridge.G2Storage.G2Serv
{
	using Legal.G2Bridge.G2Storage.Provider;
	using Legal.G2Bridge.G2Storage.ResourceLock;
	using JalsaLia.Database;
	using JalsaLia.Util;
	using JalsaLia.Util.Logging;
	public class G2NoServ
	{
		private static ILog Log = Logger.GetLog(typeof(G2IdServ));
		private static object _lock = new object();
		private static G2NoServ _instance = null;
		private const string CONNECTION_NAME = "TkrDB";
		private const string TABLE_NAME_NOPOOL = "NoPool";
		private const string TABLE_NAME_REVEISION = "Revision";
		private const string FIELD_OWNER = "strOwner";
		private const string FIELD_REVISION = "intRevision";
		private const string FIELD_NO = "lngNo";
		private const string FIELD_TYPE = "bytType";
		private const string FIELD_RESERVED = "bytReserved";
		private G2NoServ()
		{
		}
		public static G2NoServ Instance
		{
			get
			{
				if (null == _instance)
				{
					lock (_lock)
					{
						if (null == _instance)
						{
							_instance = new G2NoServ();
						}
					}
				}
				return _instance;
			}
		}
		/// <summary>
		/// Returns -1 when the owner has no Revision row, when the value is not numeric (long.Parse
		/// throws) or when the query fails.
		/// </summary>
		public long GetCurRevision(string objName)
		{
			try
			{
				IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
				using (IDBRecordReader reader = provider.ExecuteQuery(this.MakeRevSelectQueryStr(objName)))
				{
					if (reader.IsEnd)
					{
						throw new Exception(objName + "に対するエントリがない");
					}
					return long.Parse(reader.GetValue("intRevision"));
				}
			}
			catch (Exception ex)
			{
				G2NoServ.Log.Write(ex);
				return -1L;
			}
		}
		/// <summary>
		/// Upsert on the Revision table. Unlike the ID service, the result is the Boolean returned
		/// by Execute.
		/// </summary>
		public bool SetCurRevision(string objName, long revision)
		{
			try
			{
				IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
				using (IDBRecordReader reader = provider.ExecuteQuery(this.MakeRevSelectQueryStr(objName)))
				{
					if (reader.IsEnd)
					{
						return provider.Execute(this.MakeRevInsertQueryStr(objName, revision));
					}
					return provider.Execute(this.MakeRevUpdateQueryStr(objName, revision));
				}
			}
			catch (Exception ex)
			{
				G2NoServ.Log.Write(new Exception(objName + "のRevision登録に失敗", ex));
				return false;
			}
		}
		private static string EscapeSql(string value)
		{
			return null == value ? null : value.Replace("'", "''");
		}
		/// <summary>
		/// Numbers go into SQL unquoted, so the string is parsed and reformatted: "007" becomes
		/// "7". Non-numeric input throws a FormatException, which the calling method's catch turns
		/// into an empty string or false.
		/// </summary>
		private static string ToSqlNumber(string value)
		{
			long number;
			if (!long.TryParse(value, out number))
			{
				throw new FormatException(value + "は数値ではありません");
			}
			return number.ToString();
		}
		private string MakeRevSelectQueryStr(string objName)
		{
			return string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", "Revision", "strOwner", EscapeSql(objName));
		}
		private string MakeRevUpdateQueryStr(string objName, long revision)
		{
			return string.Format("UPDATE {0} SET {1} = {2} WHERE {3} = '{4}'", new object[]
			{
				"Revision",
				"intRevision",
				revision,
				"strOwner",
				EscapeSql(objName)
			});
		}
		private string MakeRevInsertQueryStr(string objName, long revision)
		{
			return string.Format("INSERT INTO {0} ({1},{2}) VALUES ('{3}',{4})", new object[]
			{
				"Revision",
				"strOwner",
				"intRevision",
				EscapeSql(objName),
				revision
			});
		}
		private string MakeRevLockQueryStr(string objName)
		{
			return string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = '{4}'", new object[]
			{
				"Revision",
				"strOwner",
				EscapeSql(objName),
				"strOwner",
				EscapeSql(objName)
			});
		}
		/// <summary>
		/// Returns the counter (type 255) row's number, or an empty string when there is none.
		/// </summary>
		public string GetCurNoStr(string objName, long revision)
		{
			try
			{
				IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
				// Type 255 selects the counter row only; pushed-back type-1 rows are ignored here.
				using (IDBRecordReader reader = provider.ExecuteQuery(this.MakeNoSelectQueryStr(objName, revision, 255L)))
				{
					if (reader.IsEnd)
					{
						throw new Exception(objName + "に対するエントリがない");
					}
					return reader.GetValue("lngNo");
				}
			}
			catch (Exception ex)
			{
				G2NoServ.Log.Write(ex);
				return string.Empty;
			}
		}
		public string GetNextNoStr(string objName, long revision)
		{
			try
			{
				IDBProvider iDBProvider = G2ConnectionPool.Instance.GetProvider("TkrDB");
				IG2Database iG2Database = iDBProvider as IG2Database;
				// Only an IG2Database that also reports IsDAO takes the transaction path. Other
				// IG2Database providers use the lock path.
				if (null != iG2Database && iG2Database.IsDAO)
				{
					return this.GetNextNoStrG2(iG2Database, objName, revision);
				}
				return this.GetNextNoStrNext(iDBProvider, objName, revision);
			}
			catch (Exception ex)
			{
				G2NoServ.Log.Write(ex);
				return string.Empty;
			}
		}
		private string GetNextNoStrG2(IG2Database database, string objName, long revision)
		{
			if (null == database)
			{
				return string.Empty;
			}
			try
			{
				string text = string.Empty;
				database.StartTransaction();
				using (IG2Recordset iG2Recordset = database.OpenRecordset(this.MakeRevSelectQueryStr(objName), true))
				{
					if (!iG2Recordset.IsEnd)
					{
						iG2Recordset.GetValue("intRevision");
					}
					// Sorting by type then number puts the smallest pushed-back number first. With
					// rows (type 1, 5), (1, 9) and (255, 20), successive calls return "5", then
					// "9", then "20", and the counter becomes 21.
					using (IG2Recordset iG2Recordset2 = database.OpenRecordset(this.MakeNoQueryStr(objName, revision), true))
					{
						if (iG2Recordset2.IsEnd)
						{
							throw new Exception(objName + "が登録されていない");
						}
						text = iG2Recordset2.GetValue("lngNo");
						long num;
						if (!long.TryParse(text, out num))
						{
							throw new Exception(objName + "の登録値が不正です");
						}
						string value = iG2Recordset2.GetValue("bytType");
						// The type is compared as a string. Any value other than "1" or "255"
						// throws, which yields an empty string.
						switch (value)
						{
							case "1":
								// Deletes the pushed-back row so the same number is not handed out
								// again.
								iG2Recordset2.RemoveCurrentElement();
								break;
							case "255":
								iG2Recordset2.SetValue("lngNo", (num += 1L).ToString());
								break;
							default:
								throw new Exception(objName + "のType値が不正です");
						}
					}
				}
				return text;
			}
			catch (Exception ex)
			{
				G2NoServ.Log.Write(ex);
				return string.Empty;
			}
			finally
			{
				// The commit runs on both the success and the caught-exception route.
				database.CommitTransaction();
			}
		}
		private string GetNextNoStrNext(IDBProvider provider, string objName, long revision)
		{
			try
			{
				string text = string.Empty;
				// The lock key includes the revision: owner "doc" with revision 3 gives
				// "NO-DOC-3", so each owner and revision pair is locked separately.
				string lockKey = string.Format("NO-{0}-{1}", objName.ToUpper(), revision.ToString().ToUpper());
				using (IG2ResourceLock editLockObject = G2ResourceLockMgr.Instance.GetEditLockObject(lockKey, "Noの更新"))
				{
					if (!editLockObject.LockResource(100))
					{
						if (editLockObject.GetLastError() != null)
						{
							G2NoServ.Log.Write(editLockObject.GetLastError());
						}
						string result = string.Empty;
						return result;
					}
					using (IDBRecordReader reader = provider.ExecuteQuery(this.MakeNoQueryStr(objName, revision)))
					{
						if (reader.IsEnd)
						{
							throw new Exception(objName + "が登録されていない");
						}
						text = reader.GetValue("lngNo");
						long num;
						if (!long.TryParse(text, out num))
						{
							throw new Exception(objName + "の登録値が不正です");
						}
						string value = reader.GetValue("bytType");
						switch (value)
						{
							case "1":
								// The DELETE also requires type 1, so a counter row that happens
								// to hold the same number is not removed.
								if (!provider.Execute(this.MakeNoDeleteQueryStr(objName, revision, text)))
								{
									throw new Exception(objName + "の削除に失敗しました");
								}
								break;
							case "255":
								num += 1L;
								// The UPDATE finds the counter by its old number, in this case
								// text, and writes num, which is already incremented.
								if (!provider.Execute(this.MakeNoUpdateQueryStr(objName, revision, text, num.ToString())))
								{
									throw new Exception(objName + "の登録に失敗しました");
								}
								break;
							default:
								throw new Exception(objName + "のType値が不正です");
						}
					}
				}
				return text;
			}
			catch (Exception ex)
			{
				G2NoServ.Log.Write(ex);
				return string.Empty;
			}
		}
		/// <summary>
		/// Adds a type-1 row only if no row of any type already holds that number for the owner and
		/// revision. Pushing back a duplicate does nothing and still returns true. The result of
		/// Execute is not checked.
		/// </summary>
		public bool PushBackNoStr(string objName, long revision, string pushBackNoStr)
		{
			try
			{
				IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
				using (IDBRecordReader reader = provider.ExecuteQuery(this.MakeNoPushBackQueryStr(objName, revision, pushBackNoStr)))
				{
					if (reader.IsEnd)
					{
						provider.Execute(this.MakeNoInsertQueryStr(objName, revision, pushBackNoStr, 1L));
					}
				}
			}
			catch (Exception ex)
			{
				G2NoServ.Log.Write(new Exception("PushBackNoStrで登録失敗", ex));
				return false;
			}
			return true;
		}
		/// <summary>
		/// Moves an existing counter row from its current number to nextNoStr, or creates a
		/// type-255 row when there is none. As with push-back, true only means no exception.
		/// </summary>
		public bool SetNextNoStr(string objName, long revision, string nextNoStr)
		{
			try
			{
				IDBProvider provider = G2ConnectionPool.Instance.GetProvider("TkrDB");
				using (IDBRecordReader reader = provider.ExecuteQuery(this.MakeNoSelectQueryStr(objName, revision, 255L)))
				{
					if (!reader.IsEnd)
					{
						string value = reader.GetValue("lngNo");
						provider.Execute(this.MakeNoUpdateQueryStr(objName, revision, value, nextNoStr));
					}
					else
					{
						provider.Execute(this.MakeNoInsertQueryStr(objName, revision, nextNoStr, 255L));
					}
				}
			}
			catch (Exception ex)
			{
				G2NoServ.Log.Write(new Exception("SetNextNoStrで登録失敗", ex));
				return false;
			}
			return true;
		}
		/// <summary>
		/// Row order is type then number, which is what lets GetNextNoStr take the first row as the
		/// one to hand out.
		/// </summary>
		private string MakeNoQueryStr(string objName, long revision)
		{
			return string.Format("SELECT * FROM {0} WHERE {1} = '{2}' AND {3} = {4} ORDER BY {5}, {6}", new object[]
			{
				"NoPool",
				"strOwner",
				EscapeSql(objName),
				"intRevision",
				revision,
				"bytType",
				"lngNo"
			});
		}
		private string MakeNoUpdateQueryStr(string objName, long revision, string oldNo, string newNo)
		{
			return string.Format("UPDATE {0} SET {1} = {2} WHERE {3} = '{4}' AND {5} = {6} AND {7} = {8}", new object[]
			{
				"NoPool",
				"lngNo",
				ToSqlNumber(newNo),
				"strOwner",
				EscapeSql(objName),
				"intRevision",
				revision,
				"lngNo",
				ToSqlNumber(oldNo)
			});
		}
		private string MakeNoDeleteQueryStr(string objName, long revision, string no)
		{
			return string.Format("DELETE FROM {0} WHERE {1} = '{2}' AND {3} = {4} AND {5} = {6} AND {7} = {8}", new object[]
			{
				"NoPool",
				"strOwner",
				EscapeSql(objName),
				"intRevision",
				revision,
				"lngNo",
				ToSqlNumber(no),
				"bytType",
				1L
			});
		}
		private string MakeNoPushBackQueryStr(string objName, long revision, string no)
		{
			return string.Format("SELECT * FROM {0} WHERE {1} = '{2}' AND {3} = {4} AND {5} = {6}", new object[]
			{
				"NoPool",
				"strOwner",
				EscapeSql(objName),
				"intRevision",
				revision,
				"lngNo",
				ToSqlNumber(no)
			});
		}
		private string MakeNoSelectQueryStr(string objName, long revision, long type)
		{
			return string.Format("SELECT * FROM {0} WHERE {1} = '{2}' AND {3} = {4} AND {5} = {6}", new object[]
			{
				"NoPool",
				"strOwner",
				EscapeSql(objName),
				"intRevision",
				revision,
				"bytType",
				type
			});
		}
		/// <summary>
		/// New rows always get 0 in the bytReserved column.
		/// </summary>
		private string MakeNoInsertQueryStr(string objName, long revision, string no, long type)
		{
			return string.Format("INSERT INTO {0} ({1},{2},{3},{4},{5}) VALUES ('{6}',{7},{8},{9},0)", new object[]
			{
				"NoPool",
				"strOwner",
				"intRevision",
				"lngNo",
				"bytType",
				"bytReserved",
				EscapeSql(objName),
				revision,
				ToSqlNumber(no),
				type
			});
		}
		/// <summary>
		/// An UPDATE that sets the owner to itself for one number, touching the row without
		/// changing its data.
		/// </summary>
		private string MakeNoLockQueryStr(string objName, long revision, string no)
		{
			return string.Format("UPDATE {0} SET {1} = '{2}' WHERE {3} = '{4}' AND {5} = {6} AND {7} = {8}", new object[]
			{
				"NoPool",
				"strOwner",
				EscapeSql(objName),
				"strOwner",
				EscapeSql(objName),
				"intRevision",
				revision,
				"lngNo",
				ToSqlNumber(no)
			});
		}
	}
}
