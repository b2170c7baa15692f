/*
 * Kinds are numbered 1 to 3, with None as the zero default.
 */
namespace JalsaLia.QUABEVIK.ToukiJoho.DataModel
{
    public enum enumFudousanKind
    {
        None = 0,
        Tochi = 1,
        Tatemono = 2,
        Kubun = 3,
    }
}
