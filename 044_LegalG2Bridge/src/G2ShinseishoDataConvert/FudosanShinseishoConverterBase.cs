/*
 * Intermediate base shared by the Fudosan converters. It adds no behaviour and only forwards the
 * folder and the G2 file path to G2ShinseishoDataConverterBase.
 */
using Legal.G2Bridge.G2ShinseishoDataConvert;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    abstract class FudosanShinseishoConverterBase : G2ShinseishoDataConverterBase
    {
        protected FudosanShinseishoConverterBase(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }
    }
}
