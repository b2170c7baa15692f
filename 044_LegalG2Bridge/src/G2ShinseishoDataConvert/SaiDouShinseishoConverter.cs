/*
 * Converts court-fee application data by having the base class replace the /申請書 node with its G2
 * counterpart, and throws when that replacement reports failure.
 */
using System;

using System.Windows.Forms;

using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    /// <summary>
    /// 裁判所手数料申請書作成データのコンバータ
    /// </summary>
    class SaiDouShinseishoConverter : SaiDouShinseishoConverterBase
    {
        public SaiDouShinseishoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath)
        {
        }

        protected override void DoConvert()
        {
            if (!ReplaceWithG2Node("/申請書", "/申請書"))
            {
                throw new Exception("申請書情報の設定に失敗しました");
            }
        }
    }
}
