namespace JalsaLia.Model.Calendar
{
    /// <summary>
    /// The attendees of one schedule.
    /// </summary>
    public interface IAttendLinkList : IEntityList<IAttendLink>, System.Collections.Generic.IList<IAttendLink>, System.Collections.Generic.ICollection<IAttendLink>, System.Collections.Generic.IEnumerable<IAttendLink>, System.Collections.IEnumerable, JalsaLia.Util.Xml.IXmlConvert, System.IEquatable<IEntityList<IAttendLink>>, ICloneable<IEntityList<IAttendLink>>
    {
    }
}
