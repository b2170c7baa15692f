/*
 * Storage contract for IGooglePub records keyed by publication_id, offering single-record reads
 * and writes, DeleteAll and three list queries.
 */
using JalsaLia.Model.Calendar;
using System;

namespace JalsaLia.DataAccess.Calendar
{
    public interface IGooglePubDataAccess
    {
        /// <summary>
        /// Returns the concrete GooglePub, whereas Get and the list queries return interfaces.
        /// </summary>
        GooglePub Create();

        IGooglePub Get(Guid publication_id);

        bool Set(IGooglePub entity);

        bool Set(IGooglePub entity, DateTime lastModified);

        bool Delete(Guid publication_id);

        bool DeleteAll();

        IGooglePubList GetList();

        IGooglePubList GetFullList();

        IGooglePubList GetModifiedList(DateTime lastModified);
    }
}
