/*
 * Fills an inquiry document from G2 data by replacing its 問合書情報 section and copying any 委任状. It
 * then takes the submission office code and name from the replaced 問合手続き情報/宛先登記所 fields, so that
 * step must come after the replacement.
 */
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    class FudosanToiawaseshoConverter : FudosanShinseishoConverterBase
    {
        public FudosanToiawaseshoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }

        protected override void DoConvert()
        {
            // 問合書情報
            base.ReplaceShinseishoJoho("問合書情報");
            base.SetIninjoData();
            base.SetTeishutsusakiFromContents("/登記申請書/問合書情報/問合手続き情報/宛先登記所/登記所コード",
                "/登記申請書/問合書情報/問合手続き情報/宛先登記所/宛先登記所名");
        }
    }
}
