/*
 * List of IIDPair entries with GetAt lookup by Guid and XML conversion.
 */
using JalsaLia.Util.Xml;
using System;
using System.Collections.Generic;

namespace JalsaLia.Sync.IDMap
{
    public interface IIDPairList : IList<IIDPair>, ICollection<IIDPair>, IEnumerable<IIDPair>, System.Collections.IEnumerable, IXmlConvert
    {
        IIDPair GetAt(Guid uid);
    }
}
