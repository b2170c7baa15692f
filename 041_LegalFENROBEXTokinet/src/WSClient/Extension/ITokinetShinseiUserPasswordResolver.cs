/*
 * Maps a user name to its password string through one method.
 */
namespace Legal.FENROBEX.Tokinet.WSClient.Extension {
    public interface ITokinetShinseiUserPasswordResolver {
        string GetShinseiUserPassword(string userName);
    }
}
