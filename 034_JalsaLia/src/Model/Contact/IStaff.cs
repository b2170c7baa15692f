/*
 * Staff entity adding a Name, an integer XDisplayOrder, an XHidden flag and a string XEntityID to
 * the common entity, XML, IKVBagConvert, comparison and copy contracts.
 */
using JalsaLia.Util;
using JalsaLia.Util.Xml;
using System;

namespace JalsaLia.Model.Contact
{
    public interface IStaff : IEntity<IStaff>, IEntity, IModifiable<IStaff>, IXmlConvert, IComparable<IStaff>, IEquatable<IStaff>, ICloneable<IStaff>, IKVBagConvert
    {
        string Name
        {
            get;
            set;
        }

        int XDisplayOrder
        {
            get;
            set;
        }

        bool XHidden
        {
            get;
            set;
        }

        string XEntityID
        {
            get;
            set;
        }
    }
}
