/*
 * Handles the form-download variant. It only replaces the 申請書情報 section from G2 data, and unlike
 * its siblings it neither copies a 委任状 nor updates the control block's submission office.
 */
using Legal.G2Bridge.G2ShinseishoDataConvert;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    /// <summary>
    /// 不動産　登記申請書(書式ダウンロード)データコンバータ
    /// </summary>
    class FudosanToshikiDLConverter : FudosanShinseishoConverterBase
    {
        public FudosanToshikiDLConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }

        protected override void DoConvert()
        {
            base.ReplaceShinseishoJoho("申請書情報");
        }
    }
}
