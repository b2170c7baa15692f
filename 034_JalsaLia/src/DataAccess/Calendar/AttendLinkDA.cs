/*
 * Reads and writes the rows that link staff members to a schedule, using one provider taken from
 * the connection pool in the constructor and reused by every call on the instance. Ids go to the
 * database as 32-digit hex strings without hyphens (the "N" format), the same form used to query
 * the schedule_id and staff_id columns. Create only builds an in-memory link, and the schedule id
 * is attached when Set writes it. Get returns null both when no row matches and when the read
 * throws.
 */
using System.Collections.Generic;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.Util;

namespace JalsaLia.DataAccess.Calendar {
	public class AttendLinkDA : IAttendLinkDataAccess {
		private const string CONNECTION_NAME = "LCloud";
		private const string TABLE_NAME = "LTS_schedule_staff";

		/// <summary>
		/// Set once in the constructor, so every method of one instance talks to the same provider.
		/// </summary>
		private IDBProvider _provider;

		public AttendLinkDA() {
			_provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
		}

		#region ICRUDDataAccess
		public JalsaLia.Model.Calendar.IAttendLink Create( System.Guid staff_id ) {
			JalsaLia.Model.Calendar.IAttendLink entity = new JalsaLia.Model.Calendar.AttendLink();
			// The staff id becomes the link's Uid; no schedule is attached yet, since Set supplies
			// the schedule id at write time.
			entity.Uid = staff_id;
			return entity;
		}

		public JalsaLia.Model.Calendar.IAttendLink Get( System.Guid schedule_id, System.Guid staff_id ) {
			QueryCondition cond = new QueryCondition();
			cond.TableName = TABLE_NAME;
			cond.AddExpression( "schedule_id", QueryOperator.StringEqual, schedule_id.ToString( "N" ) );
			cond.AddExpression( "staff_id", QueryOperator.StringEqual, staff_id.ToString( "N" ) );

			Model.Calendar.AttendLink entity = new JalsaLia.Model.Calendar.AttendLink();
			try {
				Util.IKVBag propList = _provider.GetSingleRecord( cond );
				// A missing row gives null, and the catch below also gives null, so a caller
				// cannot tell an absent link from a failed read.
				if( propList == null ) return null;
				entity.FromKVBag( propList );
			} catch {
				return null;
			}
			return entity;
		}

		public bool Set(  System.Guid schedule_id, JalsaLia.Model.Calendar.IAttendLink entity ) {
			if( entity == null ) return false;

			Util.IKVBag entitySet = entity.ToKVBag();
			// The schedule_id column is filled from the argument, which ties the stored row to
			// that schedule.
			entitySet.SetValue( "schedule_id", schedule_id.ToString( "N" ) );

			return _provider.Set( TABLE_NAME, entitySet );
		}

		public bool Delete( System.Guid schedule_id, System.Guid staff_id ) {
			// Removes the single link matching both ids, each quoted through
			// StringUtility.EnQuote.
			string sql = "DELETE FROM LTS_schedule_staff WHERE schedule_id = " + StringUtility.EnQuote( schedule_id.ToString( "N" ) )
								+ "AND staff_id=" + StringUtility.EnQuote( staff_id.ToString( "N" ) );

			bool rst = _provider.Execute( sql );
			return rst;
		}

		public bool Delete( System.Guid schedule_id ) {
			// Removes every link of the schedule; ScheduleDA.Set calls this before re-inserting
			// the current attendees.
			string sql = "DELETE FROM LTS_schedule_staff WHERE schedule_id = " + StringUtility.EnQuote( schedule_id.ToString( "N" ) );

			bool rst = _provider.Execute( sql );
			return rst;
		}
		#endregion #region ICRUDDataAccess

		#region IEntityCollectionDA
		public JalsaLia.Model.Calendar.IAttendLinkList GetList( System.Guid schedule_id ) {
			QueryCondition cond = new QueryCondition();
			cond.TableName = TABLE_NAME;
			cond.AddExpression( "schedule_id", QueryOperator.StringEqual, schedule_id.ToString( "N" ) );

			IKVBagList propList = _provider.Get( cond );
			Model.Calendar.IAttendLinkList list = new JalsaLia.Model.Calendar.AttendLinkList();
			// Each row becomes a new AttendLink, in the order the provider returns them.
			foreach( IKVBag prop in propList ) {
				Model.Calendar.AttendLink obj = new JalsaLia.Model.Calendar.AttendLink();
				obj.FromKVBag( prop );
				list.Add( obj );
			}
			return list;
		}
		#endregion #region IEntityCollectionDA

		/// <summary>
		/// 한 일정에 연결된 참석자 목록을 구해낸다.
		/// </summary>
		/// <param name="id">schedule_id</param>
		/// <returns>AttendLink 객체 목록</returns>
		public IList<JalsaLia.Model.Calendar.AttendLink> GetScheduleAttendant(System.Guid id ) {
			// Runs the same query as GetList but returns a plain List of concrete AttendLink
			// objects, which is what ScheduleDA.fillAttendee iterates.
			IList<JalsaLia.Model.Calendar.AttendLink> list = new List<JalsaLia.Model.Calendar.AttendLink>();

			QueryCondition cond = new QueryCondition();
			cond.TableName = TABLE_NAME;
			cond.AddExpression(
				"schedule_id",
				QueryOperator.StringEqual,
				id.ToString("N") );

			IKVBagList propList = _provider.Get(cond);
			foreach(IKVBag prop in propList) {
				Model.Calendar.AttendLink l = new JalsaLia.Model.Calendar.AttendLink();
				l.FromKVBag(prop);
				list.Add(l);
			}

			return list;
		}
	}
}
