/*
 * Common shape for stored entities: a Guid Uid, Created and LastModified timestamps, an XDisposed
 * flag, and XML conversion through IXmlConvert.
 */
using JalsaLia.Util.Xml;
using System;

namespace JalsaLia
{
    public interface IEntity : IXmlConvert
    {
        Guid Uid
        {
            get;
            set;
        }

        DateTime Created
        {
            get;
            set;
        }

        DateTime LastModified
        {
            get;
            set;
        }

        bool XDisposed
        {
            get;
            set;
        }
    }
}
