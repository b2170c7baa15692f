/*
 * Contact details for a user held as plain settable strings, with CopyFrom from ICloneable for
 * copying one IUserInfo into another.
 */
namespace JalsaLia.Model.UserAccount
{
    public interface IUserInfo: ICloneable<IUserInfo>
    {
        string Id
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }

        string Address
        {
            get;
            set;
        }

        /// <summary>
        /// ZipCode and Tel are strings, so leading zeros and separators are kept as entered.
        /// </summary>
        string ZipCode
        {
            get;
            set;
        }

        string Tel
        {
            get;
            set;
        }

        string DName
        {
            get;
            set;
        }

        string MName
        {
            get;
            set;
        }

        string Email
        {
            get;
            set;
        }

        string Memo
        {
            get;
            set;
        }
    }
}
