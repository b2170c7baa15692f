/*
 * Declares the six string properties of a registry-office record, which SiteDataRecord implements
 * and MakeClone copies.
 */
namespace Legal.FENROBEX.Site
{
    /// <summary>
    /// 登記所情報のレコードが実装するインタフェースを定義します。
    /// </summary>
    public interface ISiteDataRecord
    {
        string Tsuuban { get; set; }
        string ToukisyoCode { get; set; }
        string Prefecture { get; set; }
        string ToukisyoName { get; set; }
        string StartDate { get; set; }
        string EndDate { get; set; }
    }
}
