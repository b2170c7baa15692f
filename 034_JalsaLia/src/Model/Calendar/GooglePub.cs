/*
 * Calendar publication entity holding a name, a URI string and a list of staff links, on top of
 * EntityBase's identity and timestamps. It has two stored forms. XML carries the staff list as a
 * nested stafflist element, while the key-value bag for database columns holds only the scalar
 * fields. GooglePubList collects these entities, reads and writes them as icalexport elements in
 * XML files, looks them up by Uid, and compares or copies them item by item.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.Model.Calendar
{
    public class GooglePub : EntityBase, IGooglePub
    {
        #region PROPERTY KEYS
        /// <summary>
        /// XML element names, used only by FromXml and ToXml.
        /// </summary>
        private class PROPKEY
        {
            public const string NAME = "name";
            public const string URIPARTS = "uriparts";
            public const string STAFFLIST = "stafflist";
        }
        #endregion

        #region KEYNAMES
        /// <summary>
        /// Column names for the key-value bag; they are lowercase because FromKVBag lowercases
        /// incoming keys before matching.
        /// </summary>
        static class KVKEY
        {
            public const string UID = "publication_id";
            public const string CREATED = "create_date";
            public const string MODIFIED = "update_date";
            public const string X_DISPOSED = "delete_flag";
            public const string NAME = "publication_name";
            public const string URIPARTS = "publication_url";
        }
        #endregion

        #region Properties

        public string Name
        {
            get;
            set;
		}

        public string UriParts
        {
            get;
            set;
		}

        /// <summary>
        /// Read-only reference: the list object is created with the entity and never replaced, so
        /// FromXml and CopyFrom fill it in place.
        /// </summary>
        public IGooglePubStaffLinkList StaffList
        {
            get
            {
                return _stafflist;
            }
        }
        #endregion

        #region IXmlConvert

        public override void FromXml(XmlNode nd)
        {
            if (nd == null)
            {
                throw new ArgumentNullException("XmlNode nd");
            }

            base.FromXml(nd);
            Name = XmlCvtUtility.GetElementValue(nd, PROPKEY.NAME);
            UriParts = XmlCvtUtility.GetElementValue(nd, PROPKEY.URIPARTS);

            XmlNode slNode = XmlCvtUtility.GetElement(nd, PROPKEY.STAFFLIST);
            // A missing stafflist element empties the list rather than keeping the entries held
            // before the call.
            if (slNode == null)
            {
                StaffList.Clear();
            }
            else
            {
                StaffList.FromXml(slNode);
            }
        }

        public override void ToXml(XmlNode nd)
        {
            if (nd == null)
            {
                throw new ArgumentNullException("XmlNode nd");
            }

            base.ToXml(nd);
            XmlCvtUtility.AddElementValue(nd, PROPKEY.NAME, Name);
            XmlCvtUtility.AddElementValue(nd, PROPKEY.URIPARTS, UriParts);

            // The stafflist element is written even when the list is empty, so FromXml reads it
            // back as empty.
            XmlNode slNode = XmlCvtUtility.AddElement(nd, PROPKEY.STAFFLIST);
            StaffList.ToXml(slNode);
        }

        #endregion

        #region IComparable<IGooglePub> Members

        /// <summary>
        /// Orders by name, then created, then modified time; a null other sorts after this one, and
        /// a null Name sorts first.
        /// </summary>
        public int CompareTo(IGooglePub other)
        {
            if (other == null)
            {
                return -1;
            }

            // string.Compare is culture-sensitive. Two publications equal in name, Created and
            // LastModified compare as 0 even when their Uids differ.
            int ret = string.Compare(Name, other.Name);
            if (ret != 0)
            {
                return ret;
            }

            ret = this.Created.CompareTo(other.Created);
            if (ret != 0)
            {
                return ret;
            }

            ret = this.LastModified.CompareTo(other.LastModified);
            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }

        #endregion

        #region IEquatable<IGooglePub> Members

        public bool Equals(IGooglePub other)
        {
            if (other == null)
            {
                return false;
            }

            // EntityBase.Equals runs first, so Uid, both times and XDisposed must match before the
            // name, URI and staff list are checked.
            if (!base.Equals(other))
            {
                return false;
            }


            if (!StringUtility.IsEqual(this.Name, other.Name))
            {
                return false;
            }

            if (!StringUtility.IsEqual(this.UriParts, other.UriParts))
            {
                return false;
            }

            if (!this.StaffList.Equals(other.StaffList))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region ICloneable<IGooglePub> Members

        public void CopyFrom(IGooglePub other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("IiCalExport other");
            }

            base.CopyFrom(other);
            this.Name = other.Name;
            this.UriParts = other.UriParts;

            // Copies into the existing staff list rather than sharing other's list object.
            StaffList.CopyFrom(other.StaffList);
        }

        #endregion

        #region IKVBagConvert Members

        public void FromKVBag(IKVBag kvb)
        {
            if (kvb == null)
            {
                throw new ArgumentNullException("IKVBag kvb");
            }

            // Keys are matched case-insensitively by lowercasing them. Unrecognised keys are
            // skipped, and absent keys leave the current values as they were.
            foreach (KeyValuePair<string, string> pair in kvb)
            {
                string key = pair.Key.ToLower();
                switch (key)
                {
                    case KVKEY.UID: 
                        // Throws if the stored id is not valid Guid text.
                        Uid = new Guid(pair.Value);
                        break;
                    case KVKEY.MODIFIED:
                        LastModified = CastUtility.TimeFromDigit(CastUtility.ToLong(pair.Value));
                        break;
                    case KVKEY.CREATED:
                        Created = CastUtility.TimeFromDigit(CastUtility.ToLong(pair.Value));
                        break;
                    case KVKEY.X_DISPOSED:
                        // Only the exact text "1" means disposed; "0", an empty string or any
                        // other value gives false.
                        XDisposed = (pair.Value == "1") ? true : false;
                        break;
                    case KVKEY.NAME:
                        Name = pair.Value;
                        break;
                    case KVKEY.URIPARTS:
                        UriParts = pair.Value;
                        break;
                }
            }
        }

        public IKVBag ToKVBag()
        {
            // Mirrors FromKVBag: the uid in "N" form, the times as TimeToDigit numbers and the
            // disposed flag as "1" or "0". The staff list is not part of the bag.
            IKVBag kvb = new KVBag();

            kvb.SetValue(KVKEY.UID, Uid.ToString("N"));
            kvb.SetValue(KVKEY.MODIFIED, CastUtility.TimeToDigit(LastModified).ToString());
            kvb.SetValue(KVKEY.CREATED, CastUtility.TimeToDigit(Created).ToString());
            kvb.SetValue(KVKEY.X_DISPOSED, (XDisposed) ? "1" : "0");
            kvb.SetValue(KVKEY.NAME, this.Name);
            kvb.SetValue(KVKEY.URIPARTS, this.UriParts);

            return kvb;
        }

        #endregion

        #region PRIVATES

        /// <summary>
        /// Created with each instance; StaffList only exposes it.
        /// </summary>
        private IGooglePubStaffLinkList _stafflist = new GooglePubStaffLinkList();

		#endregion
    }

    public class GooglePubList : List<IGooglePub>, IGooglePubList
    {
        #region Constants
        /// <summary>
        /// Files use a sync/icalexportlist root holding icalexport elements, as the sync requests do.
        /// </summary>
        private const string XML_ROOT = "/sync/icalexportlist";
        #endregion

        #region Xml File

        public static GooglePubList LoadXmlFile(string fileName)
        {
            // Loading and saving go through XmlCvtUtility, with XML_ROOT as the path to the list
            // element.
            return (XmlCvtUtility.EntityFromXmlFile<GooglePubList>(fileName, XML_ROOT));
        }

        public static bool SaveXmlFile(string fileName, IGooglePubList list)
        {
            return (XmlCvtUtility.EntityToXmlFile<IGooglePubList>(fileName, XML_ROOT, list));
        }

        #endregion


        #region IGooglePubList Members

        /// <summary>
        /// A linear scan that returns the first item with this Uid, or null when none matches.
        /// </summary>
        public IGooglePub GetAt(Guid uid)
        {
            foreach (IGooglePub item in this)
            {
                if (item.Uid == uid)
                {
                    return item;
                }
            }

            return null;
        }

        #endregion

        #region IXmlConvert Members

        public void ToXml(XmlNode nd)
        {
            if (nd == null)
            {
                throw new ArgumentNullException("XmlNode nd");
            }

            foreach (IGooglePub obj in this)
            {
                // One icalexport element per item, in list order, each filled by that item's
                // ToXml.
                XmlNode newNode = XmlCvtUtility.AddElement(nd, "icalexport");

                ( (IXmlConvert)obj ).ToXml(newNode);
            }
        }

        public void FromXml(XmlNode nd)
        {
            if (nd == null)
            {
                throw new ArgumentNullException("XmlNode nd");
            }

            // Clearing first makes the list reflect only what this node contains.
            this.Clear();

            // Only the icalexport elements under nd are read.
            foreach (XmlNode node in nd.SelectNodes(".//icalexport"))
            {
                // The .// path in the loop matches icalexport descendants at any depth, in
                // document order.
                IGooglePub obj = new GooglePub();
                ( (IXmlConvert)obj ).FromXml(node);
                this.Add(obj);
            }
        }
        #endregion

        #region IEquatable<IGooglePubList> Members

        public bool Equals(IEntityList<IGooglePub> other)
        {
            if (other == null)
            {
                return false;
            }

            // Equal counts plus a Uid match for every item of this list make order irrelevant:
            // lists [A, B] and [B, A] with equal items compare as equal.
            if (this.Count != other.Count)
            {
                return false;
            }


            foreach (IGooglePub mine in this)
            {
                // GetAt returns the first match, so when other holds duplicate Uids only that
                // first item is compared.
                IGooglePub omine = other.GetAt(mine.Uid);
                if (omine == null)
                {
                    return false;
                }

                if (mine.Equals(omine) == false)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region ICloneable<IGooglePubList> Members

        public void CopyFrom(IEntityList<IGooglePub> other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("IGooglePubList other");
            }

            this.Clear();

            for (int i = 0; i < other.Count; i++)
            {
                // Each element is copied into a new GooglePub. The cast picks the IGooglePub
                // overload of CopyFrom, which copies Name, UriParts and the staff list as well as
                // the EntityBase fields.
                IGooglePub tmp = new GooglePub();
                ((ICloneable<IGooglePub>)tmp).CopyFrom(other[i]);
                this.Add(tmp);
            }
        }
        #endregion
    }
}
