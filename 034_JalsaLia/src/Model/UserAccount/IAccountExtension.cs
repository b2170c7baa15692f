/*
 * Extra account details convertible through IKVBagConvert: a read-only AccountID plus settable
 * Name, Description and a string StaffID.
 */
using JalsaLia.Util;

namespace JalsaLia.Model.UserAccount
{
    public interface IAccountExtension : IKVBagConvert
    {
        string AccountID
        {
            get;
        }

        string Name
        {
            get;
            set;
        }

        string Description
        {
            get;
            set;
        }

        string StaffID
        {
            get;
            set;
        }
    }
}
