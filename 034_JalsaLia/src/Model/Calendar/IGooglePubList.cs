namespace JalsaLia.Model.Calendar
{
    /// <summary>
    /// Calendar publications, found by Uid and written as one XML snapshot.
    /// </summary>
    public interface IGooglePubList : IEntityList<IGooglePub>, System.Collections.Generic.IList<IGooglePub>, System.Collections.Generic.ICollection<IGooglePub>, System.Collections.Generic.IEnumerable<IGooglePub>, System.Collections.IEnumerable, JalsaLia.Util.Xml.IXmlConvert, System.IEquatable<IEntityList<IGooglePub>>, ICloneable<IEntityList<IGooglePub>>
    {
    }
}
