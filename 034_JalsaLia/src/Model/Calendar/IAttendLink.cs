using JalsaLia.Util;
using JalsaLia.Util.Xml;
using System;

namespace JalsaLia.Model.Calendar
{
    /// <summary>
    /// A staff member attending a schedule; Uid is the staff id.
    /// </summary>
    public interface IAttendLink : IEntityLink, IXmlConvert, IComparable<IAttendLink>, IEquatable<IAttendLink>, ICloneable<IAttendLink>, IKVBagConvert
    {
    }
}
