/*
 * Publication entity with a Name, a UriParts string and a StaffList that is get-only, so callers
 * cannot swap in another list object through this interface.
 */
using JalsaLia.Util;
using JalsaLia.Util.Xml;
using System;

namespace JalsaLia.Model.Calendar
{
    public interface IGooglePub : IEntity<IGooglePub>, IEntity, IModifiable<IGooglePub>, IXmlConvert, IComparable<IGooglePub>, IEquatable<IGooglePub>, ICloneable<IGooglePub>, IKVBagConvert
    {
        string Name
        {
            get;
            set;
        }

        string UriParts
        {
            get;
            set;
        }

        IGooglePubStaffLinkList StaffList
        {
            get;
        }
    }
}
