/*
 * Attend-link storage kept per schedule: Create needs only a staff_id, while Get, Set, Delete and
 * GetList also take the schedule_id.
 */
using JalsaLia.Model.Calendar;
using System;

namespace JalsaLia.DataAccess.Calendar
{
    public interface IAttendLinkDataAccess
    {
        IAttendLink Create(Guid staff_id);

        IAttendLink Get(Guid schedule_id, Guid staff_id);

        bool Set(Guid schedule_id, IAttendLink entity);

        bool Delete(Guid schedule_id, Guid staff_id);

        IAttendLinkList GetList(Guid schedule_id);
    }
}
