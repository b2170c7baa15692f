/*
 * Kinds are numbered 1 to 6, with None as the zero default.
 */
namespace JalsaLia.QUABEVIK.ToukiJoho.DataModel
{
    public enum enumToukiJohoSyurui
    {
        None = 0,
        ZenbuJikou = 1,
        SyoyuusyaJikou = 2,
        Chizu = 3,
        Syozaizu = 4,
        ChiekikenZumen = 5,
        TatemonoZumen = 6,
    }
}
