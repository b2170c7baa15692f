/*
 * Models a staff member and a list of staff, both convertible to XML, with the member also
 * convertible to a flat key/value bag. Staff adds a name, a display order, a hidden flag and an
 * entity id to EntityBase, and in Equals, CopyFrom and both XML methods it calls the base first
 * for the shared fields before handling its own. The key/value form stores times as digits through
 * CastUtility and flags as "1" or "0". StaffList reads and writes "staff" elements in files rooted
 * at "/sync/stafflist".
 */
using System;
using System.Xml;
using System.Collections.Generic;
using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.Model.Contact
{
    public class Staff : EntityBase, IStaff
    {
        public static IStaff LoadXmlFile(string fileName)
        {
            return (IStaff)XmlCvtUtility.EntityFromXmlFile<Staff>(fileName, "/staff");
        }
        public static bool SaveXmlFile(string fileName, IStaff staff)
        {
            return XmlCvtUtility.EntityToXmlFile<IStaff>(fileName, "/staff", staff);
        }

        public string Name { get; set; }

        public int XDisplayOrder { get; set; }

        public bool XHidden { get; set; }

        public string XEntityID { get; set; }

        /// <summary>
        /// Orders by the first key that differs: display order, then hidden, then name, creation
        /// time, entity id and finally last-modified time. For example, display orders 2 and 5 give
        /// a negative result whatever the names are; with equal orders, a visible staff (false)
        /// sorts before a hidden one (true).
        /// </summary>
        public int CompareTo(IStaff other)
        {
            // A null other returns -1, placing this staff ahead of it.
            if (other == null)
                return -1;

            if (this.XDisplayOrder != other.XDisplayOrder)
                return this.XDisplayOrder.CompareTo(other.XDisplayOrder);
            if (this.XHidden != other.XHidden)
                return this.XHidden.CompareTo(other.XHidden);
            // string.Compare is culture-sensitive and treats null as smaller than any string.
            if (this.Name != other.Name)
                return string.Compare(this.Name, other.Name);
            if (this.Created != other.Created)
                return this.Created.CompareTo(other.Created);
            if (this.XEntityID != other.XEntityID)
                return string.Compare(this.XEntityID, other.XEntityID);
            return this.LastModified.CompareTo(other.LastModified);
        }

        public bool Equals(IStaff other)
        {
            // Shared entity fields are checked by the base first; the two string fields are then
            // compared through StringUtility.IsEqual.
            if (!base.Equals(other))
                return false;

            if (!StringUtility.IsEqual(other.Name, this.Name))
                return false;

            if (other.XDisplayOrder != this.XDisplayOrder)
                return false;

            if (other.XHidden != this.XHidden)
                return false;

            if (!StringUtility.IsEqual(other.XEntityID, this.XEntityID))
                return false;

            return true;
        }

        public void CopyFrom(IStaff other)
        {
            // Base fields are copied first, then the four staff fields, which are plain
            // assignments.
            base.CopyFrom(other);

            this.Name = other.Name;
            this.XDisplayOrder = other.XDisplayOrder;
            this.XHidden = other.XHidden;
            this.XEntityID = other.XEntityID;
        }

        public override void ToXml(XmlNode nd)
        {
            base.ToXml(nd);

            XmlCvtUtility.AddElementValue(nd, "name", Name);
            // Both values are written with ToString, so a hidden staff gets the text "True" and a
            // visible one "False".
            XmlCvtUtility.AddElementValue(nd, "x-display-order", XDisplayOrder.ToString());
            XmlCvtUtility.AddElementValue(nd, "x-hidden", XHidden.ToString());
        }

        public override void FromXml(XmlNode nd)
        {
            base.FromXml(nd);

            Name = XmlCvtUtility.GetElementValue(nd, "name");
            // The element text is turned back into int and bool through CastUtility, mirroring the
            // ToString calls in ToXml.
            XDisplayOrder = CastUtility.ToInt(XmlCvtUtility.GetElementValue(nd, "x-display-order"));
            XHidden = CastUtility.ToBool(XmlCvtUtility.GetElementValue(nd, "x-hidden"));
        }

        public void FromKVBag(IKVBag kvb)
        {
            long lv = 0;
            if (kvb == null) throw new ArgumentNullException("IKVBag kvb");

            // Expects the 32-digit "N" text that ToKVBag writes; a null value or text that is not
            // a Guid makes the Guid constructor throw.
            Uid = new Guid(kvb["staff_id"]);

            Name = kvb["name"];
            XDisplayOrder = CastUtility.ToInt(kvb["display_order"]);

            // Dates travel as long digit values: the text is parsed to long and turned into a time
            // by TimeFromDigit, the reverse of the TimeToDigit used in ToKVBag.
            lv = CastUtility.ToLong(kvb["create_date"]);
            Created = CastUtility.TimeFromDigit(lv);
            lv = CastUtility.ToLong(kvb["update_date"]);
            LastModified = CastUtility.TimeFromDigit(lv);
            // Only the exact text "1" sets the flag; "0", "true" or any other value gives false,
            // which matches the "1"/"0" that ToKVBag writes.
            XDisposed = kvb["delete_flag"] == "1" ? true : false;

            XHidden = kvb["hidden"] == "1" ? true : false;

        }

        public IKVBag ToKVBag()
        {
            IKVBag kvb = new KVBag();

            kvb.SetValue("staff_id", Uid.ToString("N"));
            kvb.SetValue("name", Name);
            kvb.SetValue("display_order", XDisplayOrder.ToString());
            // Times are written as the decimal text of their TimeToDigit value, which FromKVBag
            // parses back with ToLong.
            kvb.SetValue("create_date", CastUtility.TimeToDigit(Created).ToString());
            kvb.SetValue("update_date", CastUtility.TimeToDigit(LastModified).ToString());
            kvb.SetValue("delete_flag", XDisposed ? "1" : "0");
            kvb.SetValue("hidden", XHidden ? "1" : "0");
            return kvb;
        }
    }

    public class StaffList : List<IStaff>, IStaffList
    {
        public static StaffList LoadXmlFile(string filename)
        {
            return (StaffList)XmlCvtUtility.EntityFromXmlFile<StaffList>(filename, "/sync/stafflist");
        }
        public static bool SaveXmlFile(string filename, IStaffList list)
        {
            return XmlCvtUtility.EntityToXmlFile<IStaffList>(filename, "/sync/stafflist", list);
        }

        public IStaff GetAt(Guid uid)
        {
            foreach (IStaff staff in this)
            {
                // Linear search in list order, returning the first staff with the given Uid or
                // null.
                if (uid == staff.Uid)
                    return staff;
            }
            return null;
        }

        public void ToXml(XmlNode nd)
        {
            if (nd == null) throw new ArgumentNullException("XmlNode nd");

            foreach (IStaff staff in this)
            {
                XmlNode child = XmlCvtUtility.AddElement(nd, "staff");
                staff.ToXml(child);
            }
        }

        public void FromXml(XmlNode nd)
        {
            if (nd == null) throw new ArgumentNullException("XmlNode nd");

            // Emptying the list first makes reading a full replacement; if a child's FromXml
            // throws, only the staff read so far remain.
            this.Clear();

            IStaff staff;
            // Only the staff elements under nd are read.
            foreach (XmlNode child in nd.SelectNodes(".//staff"))
            {
                // The ".//" path finds staff elements at any depth below nd, in document order,
                // with a case-sensitive name match.
                staff = new Staff();
                staff.FromXml(child);
                Add(staff);
            }
        }

        public bool Equals(IEntityList<IStaff> other)
        {
            if (other == null)
                return false;

            if (this.Count != other.Count)
                return false;

            for (int i = 0; i < this.Count; ++i)
            {
                // Staff are compared pairwise by index, so the same members in a different order
                // are unequal.
                if (!this[i].Equals(other[i]))
                    return false;
            }

            return true;
        }

        public void CopyFrom(IEntityList<IStaff> other)
        {
            if (other == null) throw new ArgumentNullException();

            this.Clear();

            IStaff staff;
            for (int i = 0; i < other.Count; ++i)
            {
                // Each source entry is copied into a new Staff, so this list holds its own objects
                // rather than the source's.
                staff = new Staff();
                staff.CopyFrom(other[i]);
                Add(staff);
            }
        }
    }
}
