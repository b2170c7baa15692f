/*
 * Builds a correction document for this filing type by overriding the PrepareShinseisho hook.
 * Through the base's ReplaceWithShokaiShinseiNode, CopyShokaiIninjoData and CopyTeishutsusaki, it
 * fills 申請書情報, the 委任状 and the submission office from the shokaiShinseiFolder data instead of G2
 * data.
 */
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    class FudousanHoseiConverter : G2HoseiDataConverterBase
    {
        public FudousanHoseiConverter(SdsShinseiFolder shinseiFolder, SdsShinseiFolder shokaiShinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, shokaiShinseiFolder, tkrDataFilePath) { }

        protected override void PrepareShinseisho()
        {
            base.ReplaceWithShokaiShinseiNode("申請書情報");

            // 委任状ありの場合は初回申請から委任状をコピーする
            base.CopyShokaiIninjoData();

            // 要約ファイル記入用に初回申請から提出先情報をコピーする
            base.CopyTeishutsusaki();
        }
    }
}
