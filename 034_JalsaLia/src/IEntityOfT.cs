using JalsaLia.Util.Xml;
using System;

namespace JalsaLia
{
    /// <summary>
    /// An entity of type T: the stored identity of IEntity, compared, matched and copied as T.
    /// </summary>
    public interface IEntity<T> : IEntity, IXmlConvert, IComparable<T>, IEquatable<T>, ICloneable<T>
    {
    }
}
