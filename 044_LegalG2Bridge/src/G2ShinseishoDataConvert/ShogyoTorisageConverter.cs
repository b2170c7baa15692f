/*
 * Fills a withdrawal document from G2 data by replacing 取下項目 and あて先情報 and copying any 委任状. It
 * then sets the submission office from the replaced あて先情報 code and あて先 name.
 */
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    class ShogyoTorisageConverter : ShogyoConverterBase
    {
        public ShogyoTorisageConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }

        protected override void DoConvert()
        {
            this.ReplaceShinseishoJoho("取下項目");
            this.ReplaceShinseishoJoho("あて先情報");

            this.SetIninjoData();

            this.SetTeishutsusakiFromContents("/登記申請書/あて先情報/登記所コード", "/登記申請書/あて先情報/あて先");
        }
    }
}
