/*
 * No values are given, so BukkenBox is 0 and SyougyouBox is 1.
 */
namespace JalsaLia.QUABEVIK.ToukiJoho.Util.LTjsG2Link
{
    public enum CategoryType
    {
        BukkenBox,
        SyougyouBox,
    }
}
