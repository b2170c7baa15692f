/*
 * Two-method contract: Merge takes a DateTime, and both methods report success as a bool.
 */
using System;
using JalsaLia.Util;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace JalsaLia.Sync
{
	public interface IDBSyncProvider
	{
		bool Merge( DateTime dtm );

		bool SaveExpertModified();
	}
}
