namespace JalsaLia.Model.Calendar
{
    /// <summary>
    /// Schedules, found by Uid and written as one XML snapshot.
    /// </summary>
    public interface IScheduleList : IEntityList<ISchedule>, System.Collections.Generic.IList<ISchedule>, System.Collections.Generic.ICollection<ISchedule>, System.Collections.Generic.IEnumerable<ISchedule>, System.Collections.IEnumerable, JalsaLia.Util.Xml.IXmlConvert, System.IEquatable<IEntityList<ISchedule>>, ICloneable<IEntityList<ISchedule>>
    {
    }
}
