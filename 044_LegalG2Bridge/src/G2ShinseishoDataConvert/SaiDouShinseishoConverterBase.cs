/*
 * Abstract base that adds nothing to G2ShinseishoDataConverterBase except a protected constructor
 * forwarding both arguments.
 */
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    /// <summary>
    /// 再度参照申請書情報作成クラスへの基底クラス
    /// </summary>
    abstract class SaiDouShinseishoConverterBase : G2ShinseishoDataConverterBase
    {
        protected SaiDouShinseishoConverterBase(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }
    }
}
