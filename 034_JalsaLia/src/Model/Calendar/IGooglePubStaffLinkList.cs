namespace JalsaLia.Model.Calendar
{
    /// <summary>
    /// The staff whose schedules one publication includes.
    /// </summary>
    public interface IGooglePubStaffLinkList : IEntityList<IGooglePubStaffLink>, System.Collections.Generic.IList<IGooglePubStaffLink>, System.Collections.Generic.ICollection<IGooglePubStaffLink>, System.Collections.Generic.IEnumerable<IGooglePubStaffLink>, System.Collections.IEnumerable, JalsaLia.Util.Xml.IXmlConvert, System.IEquatable<IEntityList<IGooglePubStaffLink>>, ICloneable<IEntityList<IGooglePubStaffLink>>
    {
    }
}
