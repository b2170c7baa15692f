/*
 * Holds schedules and moves them to and from XML, with files rooted at "/sync/schedulelist".
 * Writing adds one "schedule" child per item and lets each Schedule fill it; reading clears the
 * list and builds a new Schedule for every matching element. Equality is positional, and copying
 * fills the list with new Schedule objects rather than the source's ones.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using JalsaLia.Util.Xml;

namespace JalsaLia.Model.Calendar
{
    public class ScheduleList : List<ISchedule>, IScheduleList
    {
        public static ScheduleList LoadXmlFile(string filename)
        {
            return XmlCvtUtility.EntityFromXmlFile<ScheduleList>(filename, "/sync/schedulelist");
        }
        public static bool SaveXmlFile(string filename, IScheduleList list)
        {
            return XmlCvtUtility.EntityToXmlFile<IScheduleList>(filename, "/sync/schedulelist", list);
        }

        /// <summary>
        /// Get bo internal locator point by unique identifier.
        /// </summary>
        /// <param name="uid">uid unique identifier</param>
        /// <returns>return null if not found or the bo internal locator point</returns>
        public ISchedule GetAt(Guid uid)
        {
            // Linear search in list order that returns the first schedule with the given Uid.
            foreach (ISchedule schedule in this)
            {
                if (schedule.Uid == uid)
                    return schedule;
            }
            return null;
        }

        public void ToXml(XmlNode nd)
        {
            if (nd == null) throw new ArgumentNullException("XmlNode nd");

            // The loop variable is the concrete Schedule type, so every item must be a Schedule;
            // any other ISchedule makes the foreach throw InvalidCastException.
            foreach (Schedule schedule in this)
            {
               XmlNode child = XmlCvtUtility.AddElement(nd, "schedule");
               schedule.ToXml(child);
            }
        }

        public void FromXml(XmlNode nd)
        {
            if (nd == null) throw new ArgumentNullException("XmlNode nd");

            this.Clear();

            Schedule schedule;
            // Only the schedule elements under nd are read.
            foreach (XmlNode child in nd.SelectNodes(".//schedule"))
            {
                // The ".//" path reaches schedule elements at any depth below nd, in document
                // order, with a case-sensitive name match.
                schedule = new Schedule();
                schedule.FromXml(child);
                Add(schedule);
            }
        }

        public bool Equals(IEntityList<ISchedule> other)
        {
            if (other == null)
                return false;

            if (this.Count != other.Count)
                return false;

            // Items are compared pairwise by index, so the same schedules in another order are
            // unequal.
            for (int i = 0; i < this.Count; ++i)
            {
                if (!this[i].Equals(other[i]))
                    return false;
            }

            return true;
        }

        public void CopyFrom(IEntityList<ISchedule> other)
        {
            if (other == null)
                throw new ArgumentNullException("IEntityList<IEvent> other");

            this.Clear();

            Schedule schedule;
            for (int i = 0; i < other.Count; ++i)
            {
                // A new Schedule per source item keeps this list independent of the objects in
                // other.
                schedule = new Schedule();
                schedule.CopyFrom(other[i]);
                Add(schedule);
            }
        }
    }
}
