/*
 * Owner result holding a Result flag, an IUserInfo, a get-only ILicense list, and lookups for
 * active licenses overall or by LicenseCategory.
 */
using JalsaLia.Util.Xml;
using System.Collections.Generic;

namespace JalsaLia.Model.UserAccount
{
    public interface IOwner : IXmlConvert
    {
        bool Result
        {
            get;
            set;
        }

        IUserInfo UserInfo
        {
            get;
            set;
        }

        IList<ILicense> LicenseList
        {
            get;
        }

        IList<ILicense> GetActiveLicenseList();

        ILicense GetActiveLicense(LicenseCategory category);
    }
}
