/*
 * Extends the basic context with an OwnerName, adding copy and equality overloads typed to the
 * owner context.
 */
using System;

namespace JalsaLia.SecuredStorage.Auth
{
    public interface IStorageOwnerAuthCtx : IStorageBasicAuthCtx, ICloneable<IStorageBasicAuthCtx>, IEquatable<IStorageBasicAuthCtx>, ICloneable<IStorageOwnerAuthCtx>, IEquatable<IStorageOwnerAuthCtx>
    {
        string OwnerName
        {
            get;
        }
    }
}
