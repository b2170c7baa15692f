/*
 * Owner variant that layers OwnerName on top of the basic context's copy and equality.
 */
namespace JalsaLia.SecuredStorage.Auth
{
    public class StorageOwnerAuthCtx : StorageBasicAuthCtx, IStorageOwnerAuthCtx
    {
        public string OwnerName
        {
            get;
            set;
        }

        /// <summary>
        /// base.CopyFrom accepts other because IStorageOwnerAuthCtx extends IStorageBasicAuthCtx.
        /// </summary>
        public void CopyFrom(IStorageOwnerAuthCtx other)
        {
            base.CopyFrom(other);
            OwnerName = other.OwnerName;
        }

        public bool Equals(IStorageOwnerAuthCtx other)
        {
            // base.Equals already returns false for a null other, so the OwnerName read below
            // never dereferences null.
            if (!base.Equals(other))
            {
                return false;
            }
            if (OwnerName != other.OwnerName)
            {
                return false;
            }
            return true;
        }
    }
}
