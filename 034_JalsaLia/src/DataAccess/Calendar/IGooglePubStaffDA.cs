/*
 * Storage contract for staff links under a publication, shaped like the attend-link contract but
 * with an extra Delete that takes only publication_id.
 */
using JalsaLia.Model.Calendar;
using System;

namespace JalsaLia.DataAccess.Calendar
{
    public interface IGooglePubStaffDA
    {
        IGooglePubStaffLink Create(Guid staff_id);

        IGooglePubStaffLink Get(Guid publication_id, Guid staff_id);

        bool Set(Guid publication_id, IGooglePubStaffLink entity);

        bool Delete(Guid publication_id, Guid staff_id);

        bool Delete(Guid publication_id);

        IGooglePubStaffLinkList GetList(Guid publication_id);
    }
}
