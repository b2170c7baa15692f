/*
 * Contract for a two-way map between a Guid and a product name, table name and entity ID triple:
 * lookups by either key, membership tests, single or batch writes reporting success, and Clear.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace JalsaLia.Sync.IDMap
{
	public interface IIDMap
	{
		IIDPair GetAt( Guid uid );
		IIDPair GetAt( string productName, string tableName, string entityID );

		Guid GetNextIdentifier( string productName, string tableName, string entityID );

		string GetExpertIdentifier( Guid uid );

		bool Contains( Guid uid );

		bool Contains( string productName, string tableName, string entityID );

		bool Set( IIDPair idpair );

		bool Set( IList<IIDPair> idpairlist );

		bool Set( Guid uid, string productName, string tableName, string entityID );

		bool Clear();
	}
}
