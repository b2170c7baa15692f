/*
 * License lifecycle values; None, value 0, is the default.
 */
namespace JalsaLia.Model.UserAccount
{
    public enum LicenseStatus
    {
        None,
        Active,
        Finished
    }
}
