/*
 * Box categories start at 1, so the default zero matches no member.
 */
namespace JalsaLia.QUABEVIK.Box
{
    public enum BoxCategory
    {
        JIKEN   = 1,
        USERSYOSIKI = 2,
        WProc = 3,
    }
}
