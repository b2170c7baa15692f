/*
 * Stores and looks up rows of the LTS_IDMap table, each pairing a Guid with a product name, table
 * name and entity ID string, on a SQL Server connection held in _con. Before running, execQuery,
 * execCommand and getExpertEntry open a new connection if _con is missing or not open. The insert
 * and delete helpers use _con as it stands after the lookups that registerEntry runs first. Every
 * Set goes through registerEntry, which removes rows sharing either key and then inserts. Guids
 * are stored and compared as their 32-digit "N" text.
 */
namespace JalsaLia.Sync.IDMap
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;

	using JalsaLia.Util;
	using JalsaLia.Database.Provider;

	public class IDMapSQL : IIDMap
	{
		const string TABLE_NAME = "LTS_IDMap";
		SqlConnection _con;

		/// <summary>
		/// Connection settings; connectDatabase rebuilds the connection string from them on each
		/// reconnect.
		/// </summary>
		SQLConnectCtx _ctx = new SQLConnectCtx();

		/// <summary>
		/// Copies the settings with no checks; nothing connects until the first query.
		/// </summary>
		public IDMapSQL( IKVBag kvb )
		{
			_ctx.CopyFrom( kvb );
		}

		public IDMapSQL( SQLConnectCtx ctx )
		{
			_ctx.CopyFrom( ctx );
		}

		public IDMapSQL( string server, string catalog, string user, string pwd )
		{
			// Only these four settings are filled; the SqlConnection built below is never opened,
			// so the first query replaces it with one built from _ctx.ToConnectString().
			_ctx.Server = server;
			_ctx.Catalog = catalog;
			_ctx.User = user;
			_ctx.Password = pwd;
			// _con is created here but not opened; the first query opens a connection.
			_con = new SqlConnection( _ctx.ToString() );
		}

		#region - database interface -

		private void connectDatabase()
		{
			// Errors from building or opening the connection are not reported here; the next
			// command on _con throws instead.
			try
			{
				string connectStr = _ctx.ToConnectString();
				_con = new SqlConnection( connectStr );
				_con.Open();
			}
			catch
			{ }

		}

		/// <summary>
		/// Closes but keeps the reference; a later call reconnects because the connection is not open.
		/// </summary>
		private void disconnectDatabase()
		{
			if( _con != null )
			{
				try
				{
					_con.Close();
				}
				catch
				{ }
			}
		}

		/// <summary>
		/// Reconnects whenever _con is missing or not open, which covers a prior disconnect, a
		/// failed open and the four-string constructor. Every row is loaded into a new DataTable,
		/// so it never returns null.
		/// </summary>
		private DataTable execQuery( string query )
		{
			if( _con == null || _con.State != ConnectionState.Open )
				connectDatabase();

			SqlCommand cmd = new SqlCommand( query, _con );
			DataTable tbl = new DataTable();
			using( SqlDataReader rdr = cmd.ExecuteReader() )
			{
				tbl.Load( rdr );
			}
			return tbl;
		}

		/// <summary>
		/// Returns false instead of throwing when the command fails, including when no open
		/// connection could be made.
		/// </summary>
		private bool execCommand( string cmdString )
		{
			if( _con == null || _con.State != ConnectionState.Open )
				connectDatabase();

			SqlCommand cmd = new SqlCommand( cmdString, _con );
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch
			{
				return false;
			}
			return true;
		}
		#endregion
		#region IIDMap メンバ



		public IIDPair GetAt( Guid uid )
		{
			IIDPair pair = null;
			// Compares against the 32-digit "N" text that insertEntry stores; only the first
			// matching row is read.
			string queryString = "SELECT * FROM LTS_IDMap WHERE Uid="
				+ StringUtility.EnQuote( uid.ToString( "N" ), "'" );

			using( DataTable tbl = execQuery( queryString ) )
			{
				if( tbl == null )
					return null;
				if( tbl.Rows.Count != 0 )
				{
					pair = row2idpair( tbl.Rows[ 0 ] );
				}
			}

			return pair;
		}

		public IIDPair GetAt( string productName, string tableName, string entityID )
		{
			IIDPair pair = null;

			// Null parts of the triple are matched as empty strings, as getExpertEntry sends them.
			using( DataTable tbl = getExpertEntry( productName, tableName, entityID ) )
			{
				if( tbl == null )
					return null;
				if( tbl.Rows.Count != 0 )
					pair = row2idpair( tbl.Rows[ 0 ] );
			}

			return pair;
		}

		/// <summary>
		/// Returns Guid.Empty when no row matches the triple.
		/// </summary>
		public Guid GetNextIdentifier( string productName, string tableName, string entityID )
		{
			IIDPair pair = GetAt( productName, tableName, entityID );
			if( pair != null )
				return pair.Uid;

			return Guid.Empty;
		}

		/// <summary>
		/// Returns string.Empty when no row matches, which callers cannot tell apart from a stored
		/// empty entity ID.
		/// </summary>
		public string GetExpertIdentifier( Guid uid )
		{
			IIDPair pair = GetAt( uid );
			if( pair != null )
				return pair.EntityID;

			return string.Empty;
		}

		public bool Contains( Guid uid )
		{
			using( DataTable tbl = getNextEntry( uid ) )
			{
				if( tbl.Rows.Count == 0 )
					return false;
			}

			return true;
		}

		public bool Contains( string productName, string tableName, string entityID )
		{
			using( DataTable tbl = getExpertEntry( productName, tableName, entityID ) )
			{
				if( tbl.Rows.Count == 0 )
					return false;
			}

			return true;
		}

		public bool Set( IIDPair idpair )
		{
			return registerEntry( idpair );
		}

		public bool Set( Guid uid, string productName, string tableName, string entityID )
		{
			IIDPair pair = new IDPair();
			pair.Uid = uid;
			pair.ProductName = productName;
			pair.TableName = tableName;
			pair.EntityID = entityID;

			return registerEntry( pair );
		}

		/// <summary>
		/// Keeps going after a failed pair and returns false if any failed; a null element throws
		/// from registerEntry, leaving the earlier pairs already written.
		/// </summary>
		public bool Set( IList<IIDPair> idpairlist )
		{
			bool ret = true;

			if( idpairlist == null )
				throw new ArgumentNullException( "IList<IIDPair> idpairlist" );

			foreach( IIDPair pair in idpairlist )
			{
				if( !Set( pair ) )
					ret = false;
			}

			return ret;
		}

		public bool Clear()
		{
			string queryString = "DELETE FROM LTS_IDMap";
			try
			{
				execCommand( queryString );
			}
			catch
			{
				return false;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Same Guid text form as GetAt; Contains(Guid) relies on it to find rows written by
		/// insertEntry.
		/// </summary>
		private DataTable getNextEntry( Guid uid )
		{
			string queryString = "SELECT * FROM LTS_IDMap WHERE Uid="
				+ StringUtility.EnQuote( uid.ToString( "N" ), "'" );

			return execQuery( queryString );
		}

		/// <summary>
		/// SqlClient binds these parameters by name. A null argument is sent as an empty string, so
		/// it matches rows whose column is empty.
		/// </summary>
		private DataTable getExpertEntry( string productName, string tableName, string entityID )
		{
			string queryString = "SELECT * FROM LTS_IDMap WHERE ProductName=@productname"
				+ " AND TableName=@tablename"
				+ " AND EntityID=@entityid";

			if( _con == null || _con.State != ConnectionState.Open )
				connectDatabase();

			SqlCommand cmd = new SqlCommand( queryString, _con );
			cmd.Parameters.AddWithValue( "@productname", (object)productName ?? string.Empty );
			cmd.Parameters.AddWithValue( "@tablename", (object)tableName ?? string.Empty );
			cmd.Parameters.AddWithValue( "@entityid", (object)entityID ?? string.Empty );

			DataTable tbl = new DataTable();
			using( SqlDataReader rdr = cmd.ExecuteReader() )
			{
				tbl.Load( rdr );
			}
			return tbl;
		}

		private IIDPair row2idpair( DataRow dr )
		{
			if( dr == null )
				throw new ArgumentNullException( "DataRow dr" );
			IIDPair pair = new IDPair();
			// Uid holds 32 hex digits; new Guid parses that form back and throws FormatException
			// for anything else.
			pair.Uid = new Guid( dr[ "Uid" ].ToString() );
			pair.ProductName = dr[ "ProductName" ].ToString();
			pair.TableName = dr[ "TableName" ].ToString();
			pair.EntityID = dr[ "EntityID" ].ToString();

			return pair;
		}

		/// <summary>
		/// Deletes any row with the same Guid, then any row with the same triple, then inserts.
		/// Example: with rows (G1,P,T,E1) and (G2,P,T,E2), Set(G1,P,T,E2) removes both and leaves
		/// only (G1,P,T,E2). Delete results are ignored, so the insert runs regardless.
		/// </summary>
		private bool registerEntry( IIDPair pair )
		{
			if( pair == null )
				throw new ArgumentNullException( "IIDPair idpair" );
			if( Contains( pair.Uid ) )
				deleteEntry( pair.Uid );
			if( Contains( pair.ProductName, pair.TableName, pair.EntityID ) )
				deleteEntry( pair.ProductName, pair.TableName, pair.EntityID );

			return insertEntry( pair );
		}

		private bool insertEntry( IIDPair pair )
		{
			string text =
				"INSERT INTO LTS_IDMap (" +
				"[uid],[productname],[tablename],[entityid]" +
				") " +
				"VALUES (" +
				"@uid, @productname, @tablename, @entityid" +
				")";
			try
			{
				// _con is used without a connect check; reached through registerEntry, the
				// Contains lookups have already opened it.
				using( SqlCommand insertCommand = new SqlCommand( text, _con ) )
				{
					insertCommand.Parameters.Add( new SqlParameter( "@uid", DbType.String ) );
					insertCommand.Parameters.Add( new SqlParameter( "@productname", DbType.String ) );
					insertCommand.Parameters.Add( new SqlParameter( "@tablename", DbType.String ) );
					insertCommand.Parameters.Add( new SqlParameter( "@entityid", DbType.String ) );
					// Stored in the "N" form so the Guid lookups find the row.
					insertCommand.Parameters[ "@uid" ].Value = pair.Uid.ToString( "N" );
					insertCommand.Parameters[ "@productname" ].Value = pair.ProductName;
					insertCommand.Parameters[ "@tablename" ].Value = pair.TableName;
					insertCommand.Parameters[ "@entityid" ].Value = pair.EntityID;

					insertCommand.ExecuteNonQuery();
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		private bool deleteEntry( Guid uid )
		{
			string text = "DELETE FROM LTS_IDMap WHERE ([uid]=@uid)";
			try
			{
				SqlCommand deleteCommand = new SqlCommand( text, _con );
				deleteCommand.Parameters.Add( new SqlParameter( "@uid", DbType.String ) );
				deleteCommand.Parameters[ "@uid" ].Value = uid.ToString( "N" );

				deleteCommand.ExecuteNonQuery();
			}
			catch
			{
				return false;
			}
			return true;
		}

		private bool deleteEntry( string productName, string tableName, string entityID )
		{
			string text = "DELETE FROM LTS_IDMap " +
				"WHERE ([productname]=@productname) AND " +
				"([tablename]=@tablename) AND " +
				"([entityid]=@entityid)";
			try
			{
				using( SqlCommand deleteCommand = new SqlCommand( text, _con ) )
				{
					deleteCommand.Parameters.Add( new SqlParameter( "@productname", DbType.String ) );
					deleteCommand.Parameters.Add( new SqlParameter( "@tablename", DbType.String ) );
					deleteCommand.Parameters.Add( new SqlParameter( "@entityid", DbType.String ) );
					deleteCommand.Parameters[ "@productname" ].Value = productName;
					deleteCommand.Parameters[ "@tablename" ].Value = tableName;
					deleteCommand.Parameters[ "@entityid" ].Value = entityID;

					deleteCommand.ExecuteNonQuery();
				}
			}
			catch
			{
				return false;
			}
			return true;
		}
	}
}
