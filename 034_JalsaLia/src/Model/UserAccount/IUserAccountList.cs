/*
 * Account list with an OwnerID; its GetAt(string) overload sits beside the inherited GetAt(Guid),
 * so a string key and a Guid key each select their own lookup.
 */
namespace JalsaLia.Model.UserAccount
{
    public interface IUserAccountList : IEntityList<IUserAccount>, System.Collections.Generic.IList<IUserAccount>, System.Collections.Generic.ICollection<IUserAccount>, System.Collections.Generic.IEnumerable<IUserAccount>, System.Collections.IEnumerable, JalsaLia.Util.Xml.IXmlConvert, System.IEquatable<IEntityList<IUserAccount>>, ICloneable<IEntityList<IUserAccount>>
    {
        string OwnerID
        {
            get;
            set;
        }

        IUserAccount GetAt(string account_id);
    }
}
