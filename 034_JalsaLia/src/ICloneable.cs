/*
 * Generic contract for filling an existing object from another through CopyFrom.
 */
namespace JalsaLia
{
    public interface ICloneable<T>
    {
        void CopyFrom(T other);
    }
}
