/*
 * Gives the attendee link an XML form and a key/value form, and keeps attendee links in a list
 * that can be read from and written to XML files. AttendLink adds no data of its own. Its XML,
 * equality, copy and ordering members pass straight to EntityLinkBase, and only the key/value
 * conversion is written here, carrying just the Uid under "staff_id". AttendLinkList writes one
 * "attendant" element per link and rebuilds itself from those elements, creating a fresh
 * AttendLink for each.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.Model.Calendar
{
    public class AttendLink : EntityLinkBase, IAttendLink
    {
        public static IAttendLink LoadXmlFile(string fileName)
        {
            return XmlCvtUtility.EntityFromXmlFile<AttendLink>(fileName, "/attendlink");
        }
        public static bool SaveXmlFile(string fileName, IAttendLink link)
        {
            return XmlCvtUtility.EntityToXmlFile<IAttendLink>(fileName, "/attendlink", link);
        }

        public override void ToXml(XmlNode nd)
        {
            base.ToXml(nd);
        }

        public override void FromXml(XmlNode nd)
        {
            base.FromXml(nd);
        }

        public bool Equals(IAttendLink other)
        {
            return base.Equals(other);
        }

        public void CopyFrom(IAttendLink other)
        {
            base.CopyFrom(other);
        }

        public int CompareTo(IAttendLink other)
        {
            return base.CompareTo(other);
        }

        public void FromKVBag(IKVBag kvb)
        {
            if (kvb == null) throw new ArgumentNullException("IKVBag kvb");

            // new Guid accepts the 32-digit "N" text that ToKVBag writes, so a bag made by ToKVBag
            // reads back to the same Uid; a null value or text that is not a Guid makes the Guid
            // constructor throw.
            Uid = new Guid(kvb["staff_id"]);
        }
        public IKVBag ToKVBag()
        {
            IKVBag kvb = new KVBag();
            // The "N" format gives 32 hex digits with no hyphens or braces.
            kvb.SetValue("staff_id", Uid.ToString("N"));
            return kvb;
        }
    }
    //----------------------------------------------------------------------------------------------
    public class AttendLinkList : List<IAttendLink>, IAttendLinkList
    {
        public static AttendLinkList LoadXmlFile(string filename)
        {
            return XmlCvtUtility.EntityFromXmlFile<AttendLinkList>(filename, "/attendee");
        }
        public static bool SaveXmlFile(string filename, IAttendLinkList list)
        {
            return XmlCvtUtility.EntityToXmlFile<IAttendLinkList>(filename, "/attendee", list);
        }

        /// <summary>
        /// Linear search in list order that returns the first link whose Uid matches, or null when
        /// none does; with duplicate Uids only the earliest is reachable.
        /// </summary>
        public IAttendLink GetAt(Guid uid)
        {
            foreach (IAttendLink bo in this)
            {
                if (bo.Uid == uid)
                    return bo;
            }
            return null;
        }

        public void ToXml(XmlNode nd)
        {
            if (nd == null) throw new ArgumentNullException("XmlNode nd");

            foreach (IAttendLink i in this)
            {
                XmlNode ndtmp = XmlCvtUtility.AddElement(nd, "attendant"); 
                i.ToXml(ndtmp);
            }
        }

        public void FromXml(XmlNode nd)
        {
            if (nd == null) throw new ArgumentNullException("XmlNode nd");

            // The list is emptied first, so reading replaces its contents, and if a child's
            // FromXml throws, the list holds only the links read before it.
            this.Clear();

            AttendLink link;
            foreach (XmlNode _nd in nd.ChildNodes)
            {
                // Only direct children are visited, and their names are lowered before comparing,
                // so "Attendant" or "ATTENDANT" are read too while other elements are skipped.
                if (_nd.Name.ToLower() == "attendant")
                {
                    link = new AttendLink();
                    link.FromXml(_nd);
                    Add(link);
                }
            } //end for

        }

        /// <summary>
        /// Comparison is by position, so the same links in a different order are unequal.
        /// </summary>
        public bool Equals(IEntityList<IAttendLink> other)
        {
            if (other == null)
                return false;

            if (this.Count != other.Count)
                return false;

            for (int i = 0; i < this.Count; ++i)
            {
                if (!this[i].Equals(other[i]))
                    return false;
            }

            return true;
        }

        public void CopyFrom(IEntityList<IAttendLink> other)
        {
            if (other == null)
                throw new ArgumentNullException("IEntityList<IAttendLInk> other");

            this.Clear();

            AttendLink link;
            foreach(IAttendLink other_link in other)
            {
                // Each entry is a new AttendLink filled by CopyFrom, so this list does not hold
                // the other list's instances.
                link = new AttendLink();
                link.CopyFrom(other_link);
                Add(link);
            }
        }
    }
}
