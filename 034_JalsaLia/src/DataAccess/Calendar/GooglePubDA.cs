/*
 * Stores publication records in a main table and their staff links in a sub table, fetching a
 * provider from the pool on every call rather than holding one. A read loads the publication row
 * and then fills its StaffList through GooglePubStaffDA. A write stamps LastModified, stores the
 * row, deletes all existing links for the publication id and inserts one link row per StaffList
 * entry. Delete does not remove the row: it marks it XDisposed, clears its staff and saves it
 * again. GetList adds a delete_flag condition that GetFullList leaves out, and GetModifiedList
 * selects rows by update time.
 */
using System;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.Model.Calendar;
using JalsaLia.Util;

namespace JalsaLia.DataAccess.Calendar {
	public class GooglePubDA : IGooglePubDataAccess {
		private const string CONNECTION_NAME = "LCloud";
		private const string TABLE_NAME = "LTS_google_publication";
		private const string SUB_TABLE_NAME = "LTS_google_publication_staff";

		public static void SetNewUriParts( GooglePub pub ) {
			// A fresh random 32-digit hex value, so calling this again on an existing publication
			// replaces its UriParts.
			pub.UriParts = Guid.NewGuid().ToString( "N" );
		}

		#region ICRUDDataAccess

		public GooglePub Create() {
			GooglePub pub = new GooglePub();
			// New Uid, with Created and LastModified set to the same instant; nothing is stored
			// until Set is called.
			pub.Uid = Guid.NewGuid();
			pub.Created = DateTime.Now;
			pub.LastModified = pub.Created;
			GooglePubDA.SetNewUriParts( pub );
			return pub;
		}

		public IGooglePub Get( Guid publication_id ) {
			IDBProvider provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
			QueryCondition cond = new QueryCondition();
			cond.TableName = TABLE_NAME;
			cond.AddExpression( "publication_id", QueryOperator.StringEqual, publication_id.ToString( "N" ) );

			GooglePub pub = new GooglePub();
			try {
				IKVBag propList = provider.GetSingleRecord( cond );
				// Any exception from the read, from FromKVBag or from the staff fill makes Get
				// return null.
				pub.FromKVBag( propList );
				if( !this.fillStaff( publication_id, pub ) ) return null;
			} catch {
				return null;
			}
			return pub;
		}

		public bool Set( IGooglePub entity ) {
			return Set( entity, DateTime.Now );
		}

		public bool Set( IGooglePub entity, DateTime lastModified ) {
			bool rst = true;
			if( entity == null ) return false;
			// The cast gives access to LastModified and Uid; an entity that does not implement
			// IEntity throws InvalidCastException here.
			IEntity _e = (IEntity)entity;

			IDBProvider provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
			_e.LastModified = lastModified;
			
			IKVBag entitySet = (IKVBag)entity.ToKVBag();
			// `&=` on bools does not short-circuit, so every later write still runs after a
			// failure, but the overall result stays false.
			rst &= provider.Set( TABLE_NAME, entitySet );

			//Links
			GooglePubStaffDA linkDA = new GooglePubStaffDA();
			// The result of this delete is not folded into rst; the links are then rewritten
			// wholesale, so an empty StaffList leaves the publication with no links.
			linkDA.Delete( _e.Uid );	//기존 링크 목록 모두 삭제
			foreach( GooglePubStaffLink obj in entity.StaffList ) {
				entitySet = obj.ToKVBag();
				// Each link row is stamped with the owning publication's id before it is written
				// to the sub table.
				entitySet.SetValue( "publication_id", _e.Uid.ToString( "N" ) );
				rst &= provider.Set( SUB_TABLE_NAME, entitySet );
			}
			return rst;
		}

		public bool Delete( Guid publication_id ) {
			// Loading through Get brings back the full record so it can be saved again; an unknown
			// or unreadable id returns false.
			IGooglePub pub = Get( publication_id );
			if( pub == null ) return false;

			GooglePubStaffDA f = new GooglePubStaffDA();
			bool rst = f.Delete( publication_id );
			pub.XDisposed = true;
			// With the list cleared, the Set below deletes the links again and writes none back,
			// leaving only the flagged row.
			pub.StaffList.Clear();
			rst &= Set( pub );
			return rst;
		}

		public bool DeleteAll() {
			bool rst = true;
			try {
				IDBProvider provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
				// Empties both tables; any exception turns the result into false.
				rst &= provider.Execute( "DELETE FROM LTS_google_publication" );
				rst &= provider.Execute( "DELETE FROM LTS_google_publication_staff" );
			} catch {
				return false;
			}
			return rst;
		}
		#endregion #region ICRUDDataAccess

		#region IGooglePubDA
		public IGooglePubList GetList() {
			IDBProvider provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
			QueryCondition cond = new QueryCondition();
			cond.TableName = TABLE_NAME;
			// The fourth argument to AddExpression is passed only here and in ScheduleDA.GetList,
			// alongside the delete_flag condition.
			cond.AddExpression( "delete_flag", QueryOperator.NumEqual, "1", true );
			IKVBagList propList = provider.Get( cond );
			IGooglePubList list = toGooglePubList( propList );
			return list;
		}

		
		public IGooglePubList GetFullList() {
			IDBProvider provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
			QueryCondition cond = new QueryCondition();
			cond.TableName = TABLE_NAME;
			IKVBagList propList = provider.Get( cond );
			IGooglePubList list = toGooglePubList( propList );
			return list;
		}
		

		public IGooglePubList GetModifiedList( DateTime lastModified ) {
			IDBProvider provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );

			// The cutoff is converted by TimeToDigit and compared strictly against update_date, so
			// a row stamped exactly at lastModified is not returned.
			long digitMod = CastUtility.TimeToDigit( lastModified );

			QueryCondition cond = new QueryCondition();
			cond.TableName = TABLE_NAME;
			cond.AddExpression( "update_date", QueryOperator.NumLargerThan, digitMod.ToString() );

			IKVBagList propList = provider.Get( cond );
			IGooglePubList list = toGooglePubList( propList );
			return list;
		}
		#endregion #region IGooglePubDA

		#region private method
		/// <summary>
		/// Clears StaffList before copying, so repeated fills do not duplicate links. It returns
		/// false only for a null pub.
		/// </summary>
		private bool fillStaff( Guid id, IGooglePub pub ) {
			if( pub == null ) return false;

			GooglePubStaffDA f = new GooglePubStaffDA();
			IGooglePubStaffLinkList links = f.GetList( id );

			pub.StaffList.Clear();
			foreach(IGooglePubStaffLink link in links) {
				pub.StaffList.Add( link );
			}
			return true;
		}

		private IGooglePubList toGooglePubList( IKVBagList propList ) {
			// A null result from the provider passes through as null rather than as an empty list.
			if( propList == null ) return null;
			GooglePubList list = new GooglePubList();
			foreach( IKVBag prop in propList ) {
				GooglePub obj = new GooglePub();
				obj.FromKVBag( prop );
				// One staff query runs per publication row, so a list of N rows costs N+1 queries.
				this.fillStaff( obj.Uid, obj );
				list.Add( obj );
			}
			return list;
		}
		#endregion #region private method
	}
}
