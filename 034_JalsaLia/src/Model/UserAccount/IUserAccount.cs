/*
 * User account entity with a Password, an Enabled flag and a settable IAccountExtension, while
 * Authority and the IRightsList Licensee are get-only, on top of the common entity, XML,
 * IKVBagConvert, comparison and copy contracts.
 */
using JalsaLia.Util;
using JalsaLia.Util.Xml;
using System;

namespace JalsaLia.Model.UserAccount
{
    public interface IUserAccount : IEntity<IUserAccount>, IEntity, IModifiable<IUserAccount>, IXmlConvert, IComparable<IUserAccount>, IEquatable<IUserAccount>, ICloneable<IUserAccount>, IKVBagConvert
    {
        string ID
        {
            get;
        }

        string Password
        {
            get;
            set;
        }

        bool Enabled
        {
            get;
            set;
        }

        IAccountExtension Extension
        {
            get;
            set;
        }

        IAuthority Authority
        {
            get;
        }

        IRightsList Licensee
        {
            get;
        }
    }
}
