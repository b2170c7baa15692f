using JalsaLia.Util;

namespace JalsaLia
{
    /// <summary>
    /// An entity of type T that is written to and read from the database as a key-value record.
    /// </summary>
    public interface IModifiable<T> : IKVBagConvert
    {
    }
}
