/*
 * Reads and writes the rows that link staff members to a Google publication, using one provider
 * taken from the pool in the constructor. Ids are stored and queried as "N"-format strings.
 * GooglePubDA relies on GetList to fill a publication's StaffList and on Delete(publication_id) to
 * clear the old links before rewriting them.
 */
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.Model.Calendar;
using JalsaLia.Util;

namespace JalsaLia.DataAccess.Calendar {
	public class GooglePubStaffDA : IGooglePubStaffDA {
		private const string CONNECTION_NAME = "LCloud";
		private const string TABLE_NAME = "LTS_google_publication_staff";

		/// <summary>
		/// Obtained once per instance; GooglePubDA creates a new instance for each save, delete or
		/// fill.
		/// </summary>
		private IDBProvider _provider;

		public GooglePubStaffDA() {
			_provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
		}

		#region ICRUDDataAccess
		public IGooglePubStaffLink Create( System.Guid staff_id ) {
			IGooglePubStaffLink obj = new GooglePubStaffLink();
			// The staff id becomes the link's Uid; the publication id is attached only when the
			// link is written through Set.
			obj.Uid = staff_id;
			return obj;
		}

		public IGooglePubStaffLink Get( System.Guid publication_id, System.Guid staff_id ) {
			QueryCondition cond = new QueryCondition();
			cond.TableName = TABLE_NAME;
			cond.AddExpression( "publication_id", QueryOperator.StringEqual, publication_id.ToString( "N" ) );
			cond.AddExpression( "staff_id", QueryOperator.StringEqual, staff_id.ToString( "N" ) );

			GooglePubStaffLink entity = new GooglePubStaffLink();
			try {
				IKVBag propList = _provider.GetSingleRecord( cond );
				// Returns null when no row matches; the catch below also returns null for any read
				// or conversion error.
				if( propList == null ) return null;
				entity.FromKVBag( propList );
			} catch {
				return null;
			}
			return entity;
		}

		public bool Set( System.Guid publication_id, IGooglePubStaffLink entity ) {
			if( entity == null ) return false;

			IKVBag entitySet = entity.ToKVBag();
			// The publication_id column is filled from the argument so the stored row belongs to
			// that publication.
			entitySet.SetValue( "publication_id", publication_id.ToString( "N" ) );

			return _provider.Set( TABLE_NAME, entitySet );
		}

		public bool Delete( System.Guid publication_id ) {
			// Deletes every staff link of the publication; used before links are rewritten and
			// when a publication is soft-deleted.
			string sql = "DELETE FROM LTS_google_publication_staff WHERE publication_id = "
				+ StringUtility.EnQuote( publication_id.ToString( "N" ) );
			bool rst = _provider.Execute( sql );
			return rst;
		}

		public bool Delete( System.Guid publication_id, System.Guid staff_id ) {
			// Deletes only the one link matching both the publication id and the staff id.
			string sql = "DELETE FROM LTS_google_publication_staff"
				+ " WHERE publication_id = " + StringUtility.EnQuote( publication_id.ToString( "N" ) )
				+ " AND staff_id=" + StringUtility.EnQuote( staff_id.ToString( "N" ) );
			bool rst = _provider.Execute( sql );
			return rst;
		}
		#endregion #region ICRUDDataAccess

		#region IEntityCollectionDA
		public IGooglePubStaffLinkList GetList( System.Guid publication_id ) {
			QueryCondition cond = new QueryCondition();
			cond.TableName = TABLE_NAME;
			cond.AddExpression( "publication_id", QueryOperator.StringEqual, publication_id.ToString( "N" ) );

			IKVBagList propList = _provider.Get( cond );
			IGooglePubStaffLinkList list = new GooglePubStaffLinkList();
			// Builds one GooglePubStaffLink per returned row, keeping the provider's order.
			foreach( IKVBag prop in propList ) {
				GooglePubStaffLink obj = new GooglePubStaffLink();
				obj.FromKVBag( prop );
				list.Add( obj );
			}
			return list;
		}
		#endregion #region IEntityCollectionDA
	}
}
