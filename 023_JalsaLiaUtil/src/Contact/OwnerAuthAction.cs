/*
 * Defines two owner auth action values: Save as 0, Login as 1.
 */
namespace JalsaLia.Util.Contact
{
    public enum OwnerAuthAction
    {
        Save = 0,
        Login = 1
    }
}
