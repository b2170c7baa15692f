/*
 * Role set for one account: Role exposes an AuthorityMember array, AddRole and RemoveRole each
 * return a bool, and the whole converts to and from an IKVBagList.
 */
using JalsaLia.Util;

namespace JalsaLia.Model.UserAccount
{
    public interface IAuthority
    {
        string AccountID
        {
            get;
        }

        AuthorityMember[] Role
        {
            get;
            set;
        }

        bool AddRole(AuthorityMember member);

        bool RemoveRole(AuthorityMember member);

        void FromKVBagList(IKVBagList kvbList);

        IKVBagList ToKVBagList();
    }
}
