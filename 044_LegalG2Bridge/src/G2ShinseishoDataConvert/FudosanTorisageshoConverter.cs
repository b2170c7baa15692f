/*
 * Fills a withdrawal document from G2 data by replacing two top-level sections, 取下項目 and 宛先登記所,
 * and copying any 委任状. Here the office fields sit directly under /登記申請書, so the submission office
 * is read from that replaced 宛先登記所 node.
 */
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    class FudosanTorisageshoConverter : FudosanShinseishoConverterBase
    {
        public FudosanTorisageshoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }

        protected override void DoConvert()
        {
            // 取下項目
            base.ReplaceShinseishoJoho("取下項目");
            base.ReplaceShinseishoJoho("宛先登記所");
            base.SetIninjoData();
            base.SetTeishutsusakiFromContents("/登記申請書/宛先登記所/登記所コード",
                "/登記申請書/宛先登記所/宛先登記所名");
        }
    }
}
