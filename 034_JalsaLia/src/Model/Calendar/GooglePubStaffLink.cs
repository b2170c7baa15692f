/*
 * Defines the staff link used for Google publishing and a list of such links, both saved to and
 * loaded from XML files rooted at "/staff" and "/stafflist". The single link hands XML, equality,
 * copy and ordering to EntityLinkBase and turns itself into a key/value bag that holds only its
 * Uid as "staff_id". The list writes one "staff" child per link and rebuilds itself from those
 * children with fresh link objects. Its Equals pairs links by Uid instead of by position, so two
 * lists holding the same links in a different order compare equal.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.Model.Calendar
{
    public class GooglePubStaffLink : EntityLinkBase, IGooglePubStaffLink
    {
        /// <summary>
        /// One root path serves both loading and saving, so a file written by SaveXmlFile is found
        /// again by LoadXmlFile.
        /// </summary>
        private const string XML_ROOT = "/staff";

        public static IGooglePubStaffLink LoadXmlFile(string fileName)
        {
            return XmlCvtUtility.EntityFromXmlFile<GooglePubStaffLink>(fileName, XML_ROOT);
        }
        public static bool SaveXmlFile(string fileName, IGooglePubStaffLink link)
        {
            return XmlCvtUtility.EntityToXmlFile(fileName, XML_ROOT, link);
        }

        public override void ToXml(XmlNode nd)
        {
            base.ToXml(nd);
        }

        public override void FromXml(XmlNode nd)
        {
            base.FromXml(nd);
        }

        public bool Equals(IGooglePubStaffLink other)
        {
            return base.Equals(other);
        }
        
        public void CopyFrom(IGooglePubStaffLink other)
        {
            base.CopyFrom(other);
        }

        public int CompareTo(IGooglePubStaffLink other)
        {
            return base.CompareTo(other);
        }

        public void FromKVBag(IKVBag kvb)
        {
            if (kvb == null) throw new ArgumentNullException("IKVBag kvb");

            // Parses the text written by ToKVBag with the "N" format; a null value or text that is
            // not a Guid makes the Guid constructor throw.
            Uid = new Guid(kvb["staff_id"]);
        }
        public IKVBag ToKVBag()
        {
            IKVBag kvb = new KVBag();
            kvb.SetValue("staff_id", Uid.ToString("N"));
            return kvb;
        }
    }
    //----------------------------------------------------------------------------------------------
    public class GooglePubStaffLinkList : List<IGooglePubStaffLink>, IGooglePubStaffLinkList
    {
        private const string XML_ROOT = "/stafflist";

        public static GooglePubStaffLinkList LoadXmlFile(string fileName)
        {
            return XmlCvtUtility.EntityFromXmlFile<GooglePubStaffLinkList>(fileName, XML_ROOT);
        }
        public static bool SaveXmlFile(string fileName, IGooglePubStaffLinkList list)
        {
            return XmlCvtUtility.EntityToXmlFile<IGooglePubStaffLinkList>(fileName, XML_ROOT, list);
        }

        /// <summary>
        /// Linear search in list order, returning the first link with the given Uid or null when
        /// none matches.
        /// </summary>
        public IGooglePubStaffLink GetAt(Guid uid)
        {
            foreach (IGooglePubStaffLink bo in this)
            {
                if (bo.Uid == uid)
                    return bo;
            }
            return null;
        }

        public void ToXml(XmlNode nd)
        {
            if (nd == null) throw new ArgumentNullException("XmlNode nd");

            foreach (IGooglePubStaffLink i in this)
            {
                XmlNode ndtmp = XmlCvtUtility.AddElement(nd, "staff"); 
                i.ToXml(ndtmp);
            }
        }

        public void FromXml(XmlNode nd)
        {
            if (nd == null) throw new ArgumentException("XmlNode nd");

            // Clearing first means reading replaces the list's contents rather than appending to
            // them; a failure in a child's FromXml leaves only the links read so far.
            this.Clear();

            GooglePubStaffLink link;
            foreach (XmlNode _nd in nd.ChildNodes)
            {
                // Only direct children are checked, and names are lowered before comparing, so
                // "Staff" and "STAFF" elements are read as well.
                if (_nd.Name.ToLower() == "staff")
                {
                    link = new GooglePubStaffLink();
                    link.FromXml(_nd);
                    Add(link);
                }
            } //end for

        }

        public bool Equals(IEntityList<IGooglePubStaffLink> other)
        {
            if (other == null)
                return false;

            if (this.Count != other.Count)
                return false;

            // Each link here is looked up in other by Uid and then compared, so [A, B] equals [B,
            // A] as long as the counts match and every Uid is found.
            IGooglePubStaffLink googlePubStaffLink;
            foreach (IGooglePubStaffLink thisGooglePubStaffLink in this)
            {
                // GetAt returns null when other has no link with this Uid, which ends the
                // comparison as unequal.
                googlePubStaffLink = other.GetAt(thisGooglePubStaffLink.Uid);
                if (googlePubStaffLink == null)
                    return false;

                if (!thisGooglePubStaffLink.Equals(googlePubStaffLink))
                    return false;
            }

            return true;
        }

        public void CopyFrom(IEntityList<IGooglePubStaffLink> other)
        {
            if (other == null)
                throw new ArgumentNullException("IEntityList<IiCalStaffLink> other");

            this.Clear();

            GooglePubStaffLink googlePubStaffLink;
            foreach(IGooglePubStaffLink thisGooglePubStaffLink in other)
            {
                // A new link is built for each source entry and filled by CopyFrom, so this list
                // does not hold the source's objects.
                googlePubStaffLink = new GooglePubStaffLink();
                googlePubStaffLink.CopyFrom(thisGooglePubStaffLink);
                Add(googlePubStaffLink);
            }
        }
    }
}
