using JalsaLia.Util;
using JalsaLia.Util.Xml;
using System;

namespace JalsaLia.Model.Calendar
{
    /// <summary>
    /// A staff member included in a publication; Uid is the staff id.
    /// </summary>
    public interface IGooglePubStaffLink : IEntityLink, IXmlConvert, IComparable<IGooglePubStaffLink>, IEquatable<IGooglePubStaffLink>, ICloneable<IGooglePubStaffLink>, IKVBagConvert
    {
    }
}
