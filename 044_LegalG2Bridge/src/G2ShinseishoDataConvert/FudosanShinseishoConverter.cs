/*
 * Fills an application document from G2 data by replacing its 申請書情報 section and copying any 委任状.
 * It then sets the control block's submission office from the replaced section's 申請手続き情報/宛先登記所
 * code and name, which is why that step runs last.
 */
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    class FudosanShinseishoConverter : FudosanShinseishoConverterBase
    {
        public FudosanShinseishoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }

        protected override void DoConvert()
        {
            // 申請書情報
            base.ReplaceShinseishoJoho("申請書情報");
            base.SetIninjoData();
            base.SetTeishutsusakiFromContents("/登記申請書/申請書情報/申請手続き情報/宛先登記所/登記所コード",
                "/登記申請書/申請書情報/申請手続き情報/宛先登記所/宛先登記所名");
        }
    }
}
