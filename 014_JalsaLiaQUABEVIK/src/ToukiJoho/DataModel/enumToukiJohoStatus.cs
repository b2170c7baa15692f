/*
 * Status codes run from 1 to 6, with None as the zero default.
 */
namespace JalsaLia.QUABEVIK.ToukiJoho.DataModel
{
    public enum enumToukiJohoStatus
    {
        None = 0,
        Miseikyuu = 1,
        WebFail = 2,
        SaveFail = 3,
        TourokuError = 4,
        WebImported = 5,
        PDFImported = 6
    }
}
