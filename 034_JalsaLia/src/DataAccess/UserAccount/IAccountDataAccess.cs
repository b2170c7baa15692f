/*
 * Storage contract for user accounts keyed by a string account_id rather than a Guid, with an
 * active-account count and web-sync list queries beside the usual ones.
 */
using JalsaLia.Model.UserAccount;
using System;

namespace JalsaLia.DataAccess.UserAccount
{
    public interface IAccountDataAccess
    {
        /// <summary>
        /// Fully qualified because a bare UserAccount here resolves to the
        /// JalsaLia.DataAccess.UserAccount namespace, not the model class.
        /// </summary>
        JalsaLia.Model.UserAccount.UserAccount Create();

        IUserAccount Get(string account_id);

        bool Set(IUserAccount entity);

        bool Set(IUserAccount entity, DateTime lastModified);

        bool Delete(string account_id);

        bool DeleteAll();

        int GetActiveAccountCount();

        IUserAccountList GetList();

        IUserAccountList GetFullList();

        IUserAccountList GetModifiedList(DateTime lastModified);

        IUserAccountList GetWebSyncList();

        IUserAccountList GetWebSyncModifiedList(DateTime lastModified);
    }
}
