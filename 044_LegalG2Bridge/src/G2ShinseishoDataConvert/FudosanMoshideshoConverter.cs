/*
 * Fills a request document from G2 data by replacing its 申出書情報 section with the G2 copy and
 * copying any 委任状. It then sets the control block's submission office from that section's 宛先登記所
 * fields. The office step must come last because it reads the freshly replaced section.
 */
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    class FudosanMoshideshoConverter : FudosanShinseishoConverterBase
    {
        public FudosanMoshideshoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }

        protected override void DoConvert()
        {
            // 申出書情報
            base.ReplaceShinseishoJoho("申出書情報");
            base.SetIninjoData();
            base.SetTeishutsusakiFromContents("/登記申請書/申出書情報/申出手続き情報/宛先登記所/登記所コード",
                "/登記申請書/申出書情報/申出手続き情報/宛先登記所/宛先登記所名");
        }
    }
}
