/*
 * License record with status, category and type enums, a Count, five DateTime fields, two integer
 * day counts, a decimal Price, XML conversion and a GetRemain method that returns a TimeSpan.
 */
using JalsaLia.Util.Xml;
using System;

namespace JalsaLia.Model.UserAccount
{
    public interface ILicense : IXmlConvert
    {
        LicenseStatus Status
        {
            get;
            set;
        }

        LicenseCategory Category
        {
            get;
            set;
        }

        /// <summary>
        /// The property shares its name with the LicenseType enum; C# allows this and resolves the
        /// name from context.
        /// </summary>
        LicenseType LicenseType
        {
            get;
            set;
        }

        int Count
        {
            get;
            set;
        }

        DateTime RegistDate
        {
            get;
            set;
        }

        DateTime ActivateDate
        {
            get;
            set;
        }

        DateTime StartDate
        {
            get;
            set;
        }

        DateTime EndDate
        {
            get;
            set;
        }

        DateTime CancelDate
        {
            get;
            set;
        }

        int LicensedDay
        {
            get;
            set;
        }

        int UsedDay
        {
            get;
            set;
        }

        /// <summary>
        /// Stored as decimal, which keeps base-ten amounts exact without binary rounding.
        /// </summary>
        decimal Price
        {
            get;
            set;
        }

        TimeSpan GetRemain();
    }
}
