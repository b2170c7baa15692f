/*
 * Read-only credential context of user name, password and description that can be copied into and
 * compared with another.
 */
using System;

namespace JalsaLia.SecuredStorage.Auth
{
    public interface IStorageBasicAuthCtx : ICloneable<IStorageBasicAuthCtx>, IEquatable<IStorageBasicAuthCtx>
    {
        string UserName
        {
            get;
        }

        string Password
        {
            get;
        }

        string Description
        {
            get;
        }
    }
}
