/*
 * A link to another entity that holds only its Uid; XML conversion, copying, equality and ordering
 * all rest on that one value.
 */
using System;
using JalsaLia.Model;
using System.Xml;
using JalsaLia.Util.Xml;
using JalsaLia.Util;

namespace JalsaLia
{
    public class EntityLinkBase : IEntityLink
    {
        #region IXmlConvert Members

        public Guid Uid
        {
            get;
            set;
        }

        public virtual void ToXml(XmlNode nd)
        {
            if (nd == null)
            {
                throw new ArgumentNullException("XmlNode nd");
            }

            // Uses the same "N" format and element name as EntityBase, so a link's uid element
            // matches the entity's own.
            XmlCvtUtility.AddElementValue( nd, "uid", Uid.ToString("N") );
        }

        public virtual void FromXml(XmlNode nd)
        {
            if (nd == null)
            {
                throw new ArgumentNullException("XmlNode nd");
            }

            string val = string.Empty;

            val = XmlCvtUtility.GetElementValue(nd, "uid");
            // Blank text gives the empty Guid; malformed text makes the Guid constructor throw.
            Uid = (StringUtility.IsBlank(val)) ? default(Guid) : new Guid(val);
        }

        #endregion

        #region IEquatable<IEntity> Members

        public virtual bool Equals(IEntityLink other)
        {
            if (other == null)
                return false;

            if (this.Uid != other.Uid)
                return false;

            return true;
        }
        #endregion

        #region ICloneable<IEntity> Members

        public void CopyFrom(IEntityLink other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("IEntity other");
            }

            this.Uid = other.Uid;

        }

        #endregion

        #region IComparable<IEntityLink> Members

        public int CompareTo(IEntityLink other)
        {
            if (other == null)
                return -1;

            // A null other gives -1. Otherwise the order follows Guid.CompareTo, not any time
            // field, so it bears no relation to creation order.
            return this.Uid.CompareTo(other.Uid);
        }

        #endregion
    }
}
