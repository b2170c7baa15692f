/*
 * Storage contract for schedules keyed by schedule_id, with three Create overloads, Set and Delete
 * variants that take a lastModified time, and list queries bounded by a start and end.
 */
using JalsaLia.Model.Calendar;
using System;

namespace JalsaLia.DataAccess.Calendar
{
    public interface IScheduleDataAccess
    {
        Schedule Create();

        /// <summary>
        /// Takes a single baseTime, where the next overload takes explicit start and end; both
        /// accept an IAttendLinkList.
        /// </summary>
        Schedule Create(DateTime baseTime, IAttendLinkList attlist);

        Schedule Create(DateTime start, DateTime end, IAttendLinkList attlist);

        ISchedule Get(Guid schedule_id);

        bool Set(ISchedule entity);

        bool Set(ISchedule entity, DateTime lastModified);

        bool Delete(Guid schedule_id);

        bool Delete(Guid schedule_id, DateTime lastModified);

        bool DeleteAll();

        IScheduleList GetList();

        IScheduleList GetList(DateTime start, DateTime end);

        IScheduleList GetFullList(DateTime start, DateTime end);

        IScheduleList GetModifiedList(DateTime start, DateTime end, DateTime lastModified);
    }
}
