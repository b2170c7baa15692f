/*
 * Kinds of license; None is 0, so an unset LicenseType reads as None.
 */
namespace JalsaLia.Model.UserAccount
{
    public enum LicenseType
    {
        None,
        Trial,
        Product
    }
}
