/*
 * Storage contract for staff records keyed by staff_id, plus GetLinkedAccountInfo, which returns a
 * string for a staff_id, and three list queries.
 */
using JalsaLia.Model.Contact;
using System;

namespace JalsaLia.DataAccess.Contact
{
    public interface IStaffDataAccess
    {
        IStaff Create();

        IStaff Get(Guid staff_id);

        bool Set(IStaff entity);

        bool Set(IStaff entity, DateTime lastModified);

        bool Delete(Guid staff_id);

        bool DeleteAll();

        string GetLinkedAccountInfo(Guid staff_id);

        IStaffList GetList();

        IStaffList GetFullList();

        IStaffList GetModifiedList(DateTime since);
    }
}
