/*
 * Roles an IAuthority holds in its Role array; ROLE_ADMIN is 0, the default.
 */
namespace JalsaLia.Model.UserAccount
{
    public enum AuthorityMember
    {
        ROLE_ADMIN,
        ROLE_USER,
        ROLE_GUEST
    }
}
