/*
 * Pairs a Guid Uid with three strings, ProductName, TableName and EntityID, and converts to XML.
 */
using JalsaLia.Util.Xml;
using System;

namespace JalsaLia.Sync.IDMap
{
    public interface IIDPair : IXmlConvert
    {
        Guid Uid
        {
            get;
            set;
        }

        string ProductName
        {
            get;
            set;
        }

        string TableName
        {
            get;
            set;
        }

        string EntityID
        {
            get;
            set;
        }
    }
}
