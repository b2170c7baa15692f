/*
 * Declares a list of rights tied to one account ID, with add and remove operations and conversion
 * to and from key-value bag lists.
 */
using JalsaLia.Util;
using System.Collections.Generic;

namespace JalsaLia.Model.UserAccount
{
    public interface IRightsList : IList<IRights>, ICollection<IRights>, IEnumerable<IRights>, System.Collections.IEnumerable
    {
        string AccountID
        {
            get;
        }

        void AddRights(IRights rights);

        void RemoveRights(IRights rights);

        void FromKVBagList(IKVBagList kvbList);

        IKVBagList ToKVBagList();
    }
}
