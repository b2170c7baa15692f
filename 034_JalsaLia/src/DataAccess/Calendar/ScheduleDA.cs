/*
 * Stores a schedule across four tables (body, time range, extension and staff links) and reads it
 * back through one view that the list queries and Get all use. Set writes the same key-value bag
 * to the body and range tables, copies the related_* values under the extension table's own column
 * names, then replaces every attendee link. Each read fills Attendee through AttendLinkDA, one
 * query per schedule. Delete does not remove the schedule: it marks it XDisposed, saves it, then
 * removes its links. Range queries widen the requested dates to whole days and select schedules
 * that overlap them.
 */
using System;
using System.Collections.Generic;
using Legal.G2Bridge.G2Storage;
using JalsaLia.Database;
using JalsaLia.Model.Calendar;
using JalsaLia.Util;

namespace JalsaLia.DataAccess.Calendar {
	public class ScheduleDA : IScheduleDataAccess {
		private const string CONNECTION_NAME = "LCloud";
		private const string TABLE_BODY = "LTS_schedule";
		private const string TABLE_RANGE = "LTS_schedule_range";
		private const string TABLE_EXT = "LTS_schedule_extension";
		private const string TABLE_LNK = "LTS_schedule_staff";
		
		/// <summary>
		/// Get and all list queries read from this view; writes go to the four tables above
		/// instead.
		/// </summary>
		private const string VIEW_NAME = "LTS_schedule_fullview";

		#region ICRUDDataAccess
		public Schedule Create() {
			return Create( DateTime.Now, null );
		}

		public Schedule Create( System.DateTime baseTime, IAttendLinkList attlist ) {
			// Truncates to the start of the hour and makes a one-hour slot, so a base time of
			// 14:37:20 gives 14:00 to 15:00.
			DateTime dfStart = new DateTime( baseTime.Year, baseTime.Month, baseTime.Day, baseTime.Hour, 0, 0 );
			DateTime dfEnd = dfStart.AddHours( 1 );

			return Create( dfStart, dfEnd, attlist );
		}

		public Schedule Create( DateTime start, DateTime end, IAttendLinkList attlist ) {
			Schedule entity = new Schedule();
			entity.Uid = Guid.NewGuid();
			entity.DtStart = start;
			entity.DtEnd = end;
			entity.Created = DateTime.Now;
			entity.LastModified = entity.Created;
			// A null attendee list is allowed and gives a schedule without attendees, which is
			// what the parameterless Create passes.
			if(attlist != null) {
				// Iterating as AttendLink casts each item, so a list holding another IAttendLink
				// implementation throws InvalidCastException.
				foreach(AttendLink l in attlist) {
					entity.Attendee.Add(l);
				}
			}
			return entity;
		}

		public ISchedule Get( Guid id ) {
			IDBProvider provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );

			Schedule entity = new Schedule();
			QueryCondition cond = new QueryCondition();
			cond.TableName = VIEW_NAME;
			cond.AddExpression( "schedule_id", QueryOperator.StringEqual, id.ToString( "N" ) );

			try {
				IKVBag propList = provider.GetSingleRecord( cond );
				// A read or conversion error lands in the catch and makes Get return null.
				entity.FromKVBag( propList );
				if(!this.fillAttendee(id, entity)) return null;
			} catch {
				return null;
			}
			return entity;
		}

		public bool Set( ISchedule entity ) {
			return this.Set( entity, DateTime.Now );
		}

		public bool Set( ISchedule entity, DateTime lastModified ) {
			bool rst = true;
			if( entity == null ) return false;
			// The stamp is set before ToKVBag so the new modification time is part of the written
			// bag.
			entity.LastModified = lastModified;
			IDBProvider provider = G2ConnectionPool.Instance.GetProvider( CONNECTION_NAME );
			
			IKVBag entitySet = entity.ToKVBag();
			rst &= provider.Set( TABLE_BODY, entitySet );
			// The same bag goes to both the body and the range tables, keyed by the same schedule
			// id.
			rst &= provider.Set( TABLE_RANGE, entitySet );

			IKVBag extEntitySet = new KVBag();
			// The extension row reuses the schedule_id and renames the related_* keys to
			// product_name, summary and description.
			extEntitySet.SetValue( "schedule_id", entitySet["schedule_id"] );
			extEntitySet.SetValue( "product_name", entitySet["related_product_name"] );
			extEntitySet.SetValue( "summary", entitySet["related_summary"] );
			extEntitySet.SetValue( "description", entitySet["related_description"] );
			extEntitySet.SetValue( "schedule_type", entitySet["schedule_type"] );
			extEntitySet.SetValue( "parent_id", entitySet["parent_id"] );
			rst &= provider.Set( TABLE_EXT, extEntitySet );

			//Links
			AttendLinkDA linkDA = new AttendLinkDA();
			// The delete's result is not counted; all links are then rewritten from Attendee, so
			// an empty list leaves the schedule with no links.
			linkDA.Delete( entity.Uid );	//기존 링크 목록 모두 삭제
			foreach( AttendLink l in entity.Attendee ) {
				entitySet = l.ToKVBag();
				entitySet.SetValue( "schedule_id", entity.Uid.ToString( "N" ) );
				rst &= provider.Set( TABLE_LNK, entitySet );	//새로운 데이터는 추가
			}
			return rst;
		}

		public bool Delete( Guid id ) {
			return Delete( id, DateTime.Now );
		}

		public bool Delete( Guid id, DateTime lastModified ) {
			ISchedule schd = this.Get( id );
			// An unknown or unreadable id returns false before anything is written.
			if( schd == null ) return false;
			AttendLinkDA asDA = new AttendLinkDA();
			schd.XDisposed = true;
			// Set first rewrites the links from the loaded attendees, and the delete on the next
			// line then removes them, leaving only the flagged schedule rows.
			bool rst = this.Set( schd, lastModified );
			rst &= asDA.Delete( id );

			return rst;
		}

		public bool DeleteAll() {
			bool rst = true;
			try {
				IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
				// Clears all four tables; any exception makes the result false, and a failed
				// statement makes it false without stopping the rest.
				rst &= provider.Execute("DELETE FROM LTS_schedule");
				rst &= provider.Execute( "DELETE FROM LTS_schedule_range" );
				rst &= provider.Execute( "DELETE FROM LTS_schedule_extension" );
				rst &= provider.Execute( "DELETE FROM LTS_schedule_staff" );
			} catch {
				return false;
			}
			return rst;
		}
		#endregion #region ICRUDDataAccess

		public IScheduleList GetList() {
			// MinValue and MaxValue ask for every non-deleted schedule; the MaxValue check in
			// GetList keeps AddDays from overflowing.
			return GetList( DateTime.MinValue, DateTime.MaxValue );
		}
		
		#region IScheduleDataAccess
		/// <summary>
		/// Same overlap query as GetList but without the delete_flag condition, so flagged
		/// schedules are returned too.
		/// </summary>
		public IScheduleList GetFullList( DateTime start, DateTime end ) {
			IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
			
			long digitStart = CastUtility.TimeToDigit( new DateTime(start.Year, start.Month, start.Day) );
			// Moves the bound to midnight after the end day, so an end at 09:00 on a day still
			// matches schedules starting late that day; MaxValue is kept as is because AddDays
			// would throw ArgumentOutOfRangeException.
			DateTime sEnd = ( end >= DateTime.MaxValue ) ? DateTime.MaxValue : end.AddDays( 1 );
			long digitEnd = CastUtility.TimeToDigit( new DateTime( sEnd.Year, sEnd.Month, sEnd.Day ) );

			QueryCondition cond = new QueryCondition();
			cond.TableName = VIEW_NAME;
			// Overlap test: a schedule matches when it ends after the first day's midnight and
			// starts before the bound, which also catches schedules that span the whole range.
			cond.AddExpression( "end_time", QueryOperator.NumLargerThan, digitStart.ToString() );
			cond.AddExpression( "start_time", QueryOperator.NumSmaller, digitEnd.ToString() );
			
			IKVBagList propList = provider.Get(cond);
			IScheduleList list = this.toScheduleList( propList );
			return list;
		}
		#endregion #region IScheduleDataAccess
		
		public IScheduleList GetList( DateTime start, DateTime end ) {
			IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);
			
			long digitStart = CastUtility.TimeToDigit( new DateTime(start.Year, start.Month, start.Day) );
			DateTime enDate = ( end >= DateTime.MaxValue ) ? DateTime.MaxValue : end.AddDays( 1 );
			long digitEnd = CastUtility.TimeToDigit( new DateTime( enDate.Year, enDate.Month, enDate.Day ) );

			QueryCondition cond = new QueryCondition();
			cond.TableName = VIEW_NAME;
			cond.AddExpression( "end_time", QueryOperator.NumLargerThan, digitStart.ToString() );
			cond.AddExpression( "start_time", QueryOperator.NumSmaller, digitEnd.ToString() );

			// The delete_flag condition is the only thing that sets this method apart from
			// GetFullList.
			cond.AddExpression( "delete_flag", QueryOperator.NumEqual, "1", true );
			
			IKVBagList propList = provider.Get(cond);
			IScheduleList list = this.toScheduleList( propList );
			return list;
		}
		
		public IScheduleList GetModifiedList( DateTime start, DateTime end, DateTime lastModified ) {
			IDBProvider provider = G2ConnectionPool.Instance.GetProvider(CONNECTION_NAME);

			long digitStart = CastUtility.TimeToDigit( new DateTime( start.Year, start.Month, start.Day ) );
			DateTime sEnd = ( end >= DateTime.MaxValue ) ? DateTime.MaxValue : end.AddDays( 1 );
			long digitEnd = CastUtility.TimeToDigit( new DateTime( sEnd.Year, sEnd.Month, sEnd.Day ) );
			// The cutoff uses the full time, unlike the range bounds, and the update_date
			// comparison is strict.
			long digitMod = CastUtility.TimeToDigit( lastModified );

			QueryCondition cond = new QueryCondition();
			cond.TableName = VIEW_NAME;
			cond.AddExpression( "end_time", QueryOperator.NumLargerThan, digitStart.ToString() );
			cond.AddExpression( "start_time", QueryOperator.NumSmaller, digitEnd.ToString() );
			cond.AddExpression( "update_date", QueryOperator.NumLargerThan, digitMod.ToString() );
			// Only this query asks for an order, ascending by start time; the other lists keep
			// whatever order the provider returns.
			cond.AddOrder( "start_time", SortDirection.Ascending );
			
			IKVBagList propList = provider.Get(cond);
			IScheduleList list = this.toScheduleList( propList );
			return list;
		}
		#region private method
		private IScheduleList toScheduleList( IKVBagList propList ) {
			// A null provider result comes back as null, not as an empty list.
			if( propList == null ) return null;
			ScheduleList list = new ScheduleList();
			foreach( IKVBag prop in propList ) {
				Schedule obj = new Schedule();
				obj.FromKVBag( prop );
				// One attendee query runs per schedule row, so N schedules cost N+1 queries.
				this.fillAttendee( obj.Uid, obj );
				list.Add( obj );
			}
			return list;
		}

		/// <summary>
		/// Appends to Attendee without clearing it first and always returns true, so the check in
		/// Get never leads to null through this call.
		/// </summary>
		private bool fillAttendee(Guid id, Schedule sc ) {
			AttendLinkDA attendDA = new AttendLinkDA();
			IList<AttendLink> attendLink = attendDA.GetScheduleAttendant(id);
			foreach(AttendLink l in attendLink) {
				sc.Attendee.Add(l);
			}
			return true;
		}
		#endregion #region private method
	}
}
