namespace JalsaLia.Model.Contact
{
    /// <summary>
    /// Staff members, found by Uid and written as one XML snapshot.
    /// </summary>
    public interface IStaffList : IEntityList<IStaff>, System.Collections.Generic.IList<IStaff>, System.Collections.Generic.ICollection<IStaff>, System.Collections.Generic.IEnumerable<IStaff>, System.Collections.IEnumerable, JalsaLia.Util.Xml.IXmlConvert, System.IEquatable<IEntityList<IStaff>>, ICloneable<IEntityList<IStaff>>
    {
    }
}
