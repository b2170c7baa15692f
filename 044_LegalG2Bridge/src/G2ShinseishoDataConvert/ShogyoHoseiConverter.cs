/*
 * Builds a correction document for this filing type by overriding PrepareShinseisho. It copies the
 * 経由の有無 control value and five sections from the shokaiShinseiFolder data, then the 委任状 and the
 * submission office.
 */
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    class ShogyoHoseiConverter : G2HoseiDataConverterBase
    {
        public ShogyoHoseiConverter(SdsShinseiFolder shinseiFolder, SdsShinseiFolder shokaiShinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, shokaiShinseiFolder, tkrDataFilePath) { }

        protected override void PrepareShinseisho()
        {
            // Judging by the method name, the control value is taken over only when it is not
            // empty, so a blank value does not overwrite the current one.
            base.ReplaceWithShokaiShinseiValueIfNotEmpty("/登記申請書/制御情報/経由の有無");

            base.ReplaceWithShokaiShinseiNode("申請項目");
            base.ReplaceWithShokaiShinseiNode("申請者情報");
            base.ReplaceWithShokaiShinseiNode("あて先情報");
            base.ReplaceWithShokaiShinseiNode("その他の申請項目");
            base.ReplaceWithShokaiShinseiNode("別紙");

            // 委任状ありの場合は初回申請から委任状をコピーする
            base.CopyShokaiIninjoData();

            // 要約ファイル記入用に初回申請から提出先情報をコピーする
            base.CopyTeishutsusaki();
        }
    }
}
