/*
 * Entity list contract: a full IList plus GetAt lookup by Guid, XML conversion, whole-list
 * equality and CopyFrom.
 */
using JalsaLia.Util.Xml;
using System;
using System.Collections.Generic;

namespace JalsaLia
{
    public interface IEntityList<T> : IList<T>, ICollection<T>, IEnumerable<T>, System.Collections.IEnumerable, IXmlConvert, IEquatable<IEntityList<T>>, ICloneable<IEntityList<T>>
    {
        T GetAt(Guid uid);
    }
}
