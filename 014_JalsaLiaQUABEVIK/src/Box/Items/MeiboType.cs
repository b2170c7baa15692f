/*
 * Codes are explicit and non-contiguous, so integer casts must use these exact values, and zero is
 * MEIBO_ALL.
 */
namespace JalsaLia.QUABEVIK.Box.Items
{
    public enum MeiboType
    {
        MEIBO_ALL = 0,
        MEIBO_DAIRININ = 1, //代理人
        MEIBO_TYOUSASI = 2,//調査士
        MEIBO_HOUMU = 91,
        MEIBO_KABUSIKI = 21,
        MEIBO_YUUGEN = 31,
        MEIBO_GOUMEI = 41,
        MEIBO_GOUSI = 51,
        MEIBO_GOUDOU = 52,
        MEIBO_TANOHOUJIN = 61,
   }
}
