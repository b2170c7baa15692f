/*
 * Stores and looks up rows of the LTS_IDMap table, each pairing a Guid with a product name, table
 * name and entity ID string, through an OleDb connection to a database file. The connection is
 * opened lazily by execQuery, execCommand or getExpertEntry and kept in _con. The insert and
 * delete helpers use _con without checking it, relying on the lookups that registerEntry runs
 * first. Every Set goes through registerEntry, which removes rows sharing either key before
 * inserting. Guid lookups compare the Guid's 32-digit "N" text, and triple lookups use parameters,
 * with null sent as an empty string.
 */
namespace JalsaLia.Sync.IDMap
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.OleDb;
	using System.IO;

	using JalsaLia.Util;
	using JalsaLia.Database.Provider;

	public class IDMapMdb : IIDMap
	{
		const string TABLE_NAME = "LTS_IDMap";

		OleDbConnection _con;
		string _mdbFileName = string.Empty;
		/// <summary>
		/// Connection settings, filled only by the constructors; connectDatabase builds the
		/// connection string from them each time it opens _con.
		/// </summary>
		JetConnectCtx _ctx = new JetConnectCtx();

		/// <summary>
		/// Copies the settings without the null and file-existence checks that the JetConnectCtx
		/// constructor applies through initMap.
		/// </summary>
		public IDMapMdb( IKVBag kvb )
		{
			_ctx.CopyFrom( kvb );
		}

		public IDMapMdb( JetConnectCtx ctx )
		{
			initMap( ctx );
		}

		/// <summary>
		/// Rejects a null context or a database path that does not exist before copying, so a map
		/// built this way fails at construction rather than at its first query.
		/// </summary>
		private void initMap( JetConnectCtx ctx )
		{
			if( ctx == null )
				throw new ArgumentNullException( "JetConnectCtx ctx" );
			if( !File.Exists( ctx.MdbFileName ) )
				throw new FileNotFoundException( ctx.MdbFileName );
			_ctx.CopyFrom( ctx );
		}
		#region - database interface -
		private void connectDatabase()
		{
			// Errors from building or opening the connection are not reported here; they surface
			// as an exception from the first command run on _con.
			try
			{
				string connectStr = _ctx.ToConnectString();
				_con = new OleDbConnection( connectStr );
				_con.Open();
			}
			catch
			{ }
		}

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
			// Clearing the reference makes the next execQuery, execCommand or getExpertEntry open
			// a new connection, since they test only for null and reuse a closed connection as it
			// is.
			_con = null;
		}
		/// <summary>
		/// Loads every row of the result into a new DataTable, so it never returns null; reader
		/// errors propagate to the caller.
		/// </summary>
		private DataTable execQuery( string query )
		{
			if( _con == null )
				connectDatabase();

			OleDbCommand cmd = new OleDbCommand( query, _con );
			DataTable tbl = new DataTable();
			using( OleDbDataReader rdr = cmd.ExecuteReader() )
			{
				tbl.Load( rdr );
			}
			return tbl;
		}

		/// <summary>
		/// Returns false instead of throwing when the command fails, including when the connection
		/// it needed could not be opened.
		/// </summary>
		private bool execCommand( string cmdString )
		{
			if( _con == null )
				connectDatabase();

			OleDbCommand cmd = new OleDbCommand( cmdString, _con );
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
			// The Guid is written as 32 hex digits with no hyphens, the same form insertEntry
			// stores.
			string queryString = "SELECT * FROM LTS_IDMap WHERE Uid="
				+ StringUtility.EnQuote( uid.ToString( "N" ), "\"");

			using( DataTable tbl = execQuery( queryString ) )
			{
				if( tbl == null )
					return null;
				if( tbl.Rows.Count == 0 )
					return null;

				// Only the first row is read; registerEntry's deletes before each insert are what
				// keep a Guid to a single row when they succeed.
				pair = row2idpair( tbl.Rows[ 0 ] );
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
				if( tbl.Rows.Count == 0 )
					return null;

				pair = row2idpair( tbl.Rows[ 0 ] );
			}

			return pair;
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

		public bool Set( Guid uid, string productName, string tableName, string entityID )
		{
			IIDPair pair = new IDPair();
			pair.Uid = uid;
			pair.ProductName = productName;
			pair.TableName = tableName;
			pair.EntityID = entityID;
			return registerEntry( pair );
		}

		public bool Set( IIDPair pair )
		{
			return registerEntry( pair );
		}

		/// <summary>
		/// Keeps going after a failed pair and returns false if any failed; a null element throws
		/// from registerEntry, leaving the pairs before it already written.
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
		/// Uses the same "N" text form as the stored Uid column, which is what lets Contains(Guid)
		/// find rows written by insertEntry.
		/// </summary>
		private DataTable getNextEntry( Guid uid )
		{
			string queryString = "SELECT * FROM LTS_IDMap WHERE Uid="
				+ StringUtility.EnQuote( uid.ToString( "N" ), "'" );

			return execQuery( queryString );
		}

		/// <summary>
		/// OleDb binds parameters by position, not by name, so the AddWithValue order must follow
		/// ProductName, TableName, EntityID in the query text. A null argument is sent as an empty
		/// string, so it matches rows whose column is empty.
		/// </summary>
		private DataTable getExpertEntry( string productName, string tableName, string entityID )
		{
			string queryString = "SELECT * FROM LTS_IDMap WHERE ProductName=@productname"
				+ " AND TableName=@tablename"
				+ " AND EntityID=@entityid";

			if( _con == null )
				connectDatabase();

			OleDbCommand cmd = new OleDbCommand( queryString, _con );
			cmd.Parameters.AddWithValue( "@productname", (object)productName ?? string.Empty );
			cmd.Parameters.AddWithValue( "@tablename", (object)tableName ?? string.Empty );
			cmd.Parameters.AddWithValue( "@entityid", (object)entityID ?? string.Empty );

			DataTable tbl = new DataTable();
			using( OleDbDataReader rdr = cmd.ExecuteReader() )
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
			// if the column holds anything else.
			pair.Uid = new Guid( dr[ "Uid" ].ToString() );
			pair.ProductName = dr[ "ProductName" ].ToString();
			pair.TableName = dr[ "TableName" ].ToString();
			pair.EntityID = dr[ "EntityID" ].ToString();

			return pair;
		}

		/// <summary>
		/// Deletes any row with the same Guid, then any row with the same triple, then inserts.
		/// Example: with rows (G1,P,T,E1) and (G2,P,T,E2), Set(G1,P,T,E2) removes both and leaves
		/// only (G1,P,T,E2). Delete results are ignored, so the insert runs even if a delete
		/// failed.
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
				// Contains lookups have already connected it.
				using( OleDbCommand insertCommand = new OleDbCommand( text, _con ) )
				{
					// Added in the same order as the placeholders, because OleDb binds them by
					// position.
					insertCommand.Parameters.Add( new OleDbParameter( "@uid", DbType.String ) );
					insertCommand.Parameters.Add( new OleDbParameter( "@productname", DbType.String ) );
					insertCommand.Parameters.Add( new OleDbParameter( "@tablename", DbType.String ) );
					insertCommand.Parameters.Add( new OleDbParameter( "@entityid", DbType.String ) );
					// Stored in the "N" form so the Guid lookups, which compare against that text,
					// find the row.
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
				OleDbCommand deleteCommand = new OleDbCommand( text, _con );
				deleteCommand.Parameters.Add( new OleDbParameter( "@uid", DbType.String ) );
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
				using( OleDbCommand deleteCommand = new OleDbCommand( text, _con ) )
				{
					// Same positional binding as insertEntry: the order must match the
					// placeholders in the WHERE clause.
					deleteCommand.Parameters.Add( new OleDbParameter( "@productname", DbType.String ) );
					deleteCommand.Parameters.Add( new OleDbParameter( "@tablename", DbType.String ) );
					deleteCommand.Parameters.Add( new OleDbParameter( "@entityid", DbType.String ) );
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
