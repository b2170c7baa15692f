/*
 * Intermediate base for the Shogyo converters. It adds no behaviour and only forwards the folder
 * and the G2 file path.
 */
using Legal.G2Bridge.G2ShinseishoDataConvert;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    abstract class ShogyoConverterBase : G2ShinseishoDataConverterBase
    {
        protected ShogyoConverterBase(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }
    }
}
