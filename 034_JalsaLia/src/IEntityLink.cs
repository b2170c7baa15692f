/*
 * Minimal link shape that is XML-convertible and identified only by a Guid Uid.
 */
using JalsaLia.Util.Xml;
using System;

namespace JalsaLia
{
    public interface IEntityLink : IXmlConvert
    {
        Guid Uid
        {
            get;
            set;
        }
    }
}
