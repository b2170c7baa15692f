/*
 * Mutable credential context whose public setters go beyond the interface's getters; CopyFrom and
 * Equals both work over the same three string properties.
 */
namespace JalsaLia.SecuredStorage.Auth
{
    public class StorageBasicAuthCtx : IStorageBasicAuthCtx
    {
        public string UserName
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Overwrites all three properties from other, which must not be null, or the first read
        /// throws NullReferenceException.
        /// </summary>
        public void CopyFrom(IStorageBasicAuthCtx other)
        {
            UserName = other.UserName;
            Password = other.Password;
            Description = other.Description;
        }

        /// <summary>
        /// Compares field by field with ordinal string equality; two null values count as equal,
        /// and a null other gives false.
        /// </summary>
        public bool Equals(IStorageBasicAuthCtx other)
        {
            if (other == null)
            {
                return false;
            }
            if (UserName != other.UserName)
            {
                return false;
            }
            if (Password != other.Password)
            {
                return false;
            }
            if (Description != other.Description)
            {
                return false;
            }
            return true;
        }
    }
}
