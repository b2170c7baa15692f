/*
 * Base entity with a Guid identity, creation and modification times and an XDisposed flag. It
 * converts these four fields to and from XML child elements, copies them from another entity,
 * orders entities by creation time, and treats two as equal only when all four match. Subclasses
 * such as GooglePub call these members first and then handle their own fields.
 */
using System;
using System.Xml;
using JalsaLia.Model;
using JalsaLia.Util.Xml;
using JalsaLia.Util;

namespace JalsaLia
{
    /// <summary>
    /// Date : 5/12/2011 4:32:19 PM
    /// Description : Entity no sql 데이터베이스에 저장될 entity의 데이터 모델을 위한 인터페이스
    /// </summary>
    public class EntityBase : IEntity
    {
        #region Constants
        /// <summary>
        /// Overridable tag for the kind of entity; the base returns "_default".
        /// </summary>
        public virtual string EntityType
        {
            get { return "_default"; }
        }
        #endregion Constants

        public EntityBase()
        {
            // New instances start with the empty Guid, and Created and LastModified share one
            // instant; the data access Create methods assign a real Uid.
            this.Uid = default(Guid);
            this.Created = DateTime.Now;
            this.LastModified = this.Created;
            this.XDisposed = false;
        }

        #region IEntity Members

        public Guid Uid
        {
            get;
            set;
        }

        public DateTime Created
        {
            get;
            set;
        }

        public DateTime LastModified
        {
            get;
            set;
        }

        public bool XDisposed
        {
            get;
            set;
        }


        #endregion

        #region ICloneable<IEntity> Members

        public virtual void CopyFrom(IEntity other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("IEntity other");
            }

            this.Uid = other.Uid;
            this.Created = other.Created;
            this.LastModified = other.LastModified;
            this.XDisposed = other.XDisposed;

        }

        #endregion

        #region IComparable<Model.IEntity> Members

        /// <summary>
        /// A null other returns -1, so this entity sorts before it. Otherwise only Created decides,
        /// so entities made at the same moment compare as 0 whatever their Uid.
        /// </summary>
        public virtual int CompareTo(IEntity other)
        {
            if (other == null)
                return -1;

            return this.Created.CompareTo(other.Created);
        }

        #endregion

        #region IEquatable<IEntity> Members

        public bool Equals(IEntity other)
        {
            if (other == null)
                return false;

            if (this.Uid != other.Uid)
                return false;

            // Times are compared through DateTimeUtility.IsEqual rather than with ==.
            if (DateTimeUtility.IsEqual(this.Created, other.Created) == false)
                return false;

            if (DateTimeUtility.IsEqual(this.LastModified, other.LastModified) == false)
                return false;

            if (this.XDisposed != other.XDisposed)
                return false;

            return true;
        }

        #endregion

        #region IXmlConvert Members

        public virtual void ToXml(XmlNode nd)
        {
            if (nd == null)
            {
                throw new ArgumentNullException("XmlNode nd");
            }

            // Uid is written as 32 hex digits without hyphens, the times in ISO 8601, and
            // XDisposed as bool.ToString text, True or False.
            XmlCvtUtility.AddElementValue( nd, "uid", Uid.ToString("N") );
            XmlCvtUtility.AddElementValue( nd, "created", DateTimeUtility.ToIso8601(Created) );
            XmlCvtUtility.AddElementValue( nd, "last-modified", DateTimeUtility.ToIso8601(LastModified) );
            XmlCvtUtility.AddElementValue( nd, "x-disposed", XDisposed.ToString() );
        }

        public virtual void FromXml(XmlNode nd)
        {
            if (nd == null)
            {
                throw new ArgumentNullException("XmlNode nd");
            }

            string val = string.Empty;

            val = XmlCvtUtility.GetElementValue( nd, "uid" );
            // A blank uid element becomes the empty Guid; any other text must parse as a Guid or
            // the constructor throws.
            Uid = ( StringUtility.IsBlank(val) ) ? default(Guid) : new Guid( val );

            val = XmlCvtUtility.GetElementValue(nd, "created");
            Created = DateTimeUtility.FromIso8601(val);

            val = XmlCvtUtility.GetElementValue(nd, "last-modified");
            LastModified = DateTimeUtility.FromIso8601(val);

            val = XmlCvtUtility.GetElementValue(nd, "x-disposed");
            XDisposed = CastUtility.ToBool(val);
        
        }

        #endregion
    }
}
