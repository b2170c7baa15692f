/*
 * Values for IRights.Type; SCHEDULE is 0, the default.
 */
namespace JalsaLia.Model.UserAccount
{
    public enum RightsMember
    {
        SCHEDULE,
        TOUKIJOUHOU
    }
}
