/*
 * None is 0 and Schedule is explicitly 1, the same value implicit numbering would give.
 */
namespace JalsaLia.Model.UserAccount
{
    public enum LicenseCategory
    {
        None,
        Schedule = 1
    }
}
