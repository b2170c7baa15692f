/*
 * Builds deposit (供託) application data by copying the 申請内容 node from the G2 data to the same path
 * in the output, through an abstract base that only forwards the constructor arguments.
 */
using System;

using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    abstract class KyoutakuShinseishoConverterBase : G2ShinseishoDataConverterBase
    {
        protected KyoutakuShinseishoConverterBase(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }
    }

    /// <summary>
    /// 供託の申請書作成クラス
    /// </summary>
    class KyoutakuShinseishoConverter : KyoutakuShinseishoConverterBase
    {
        public KyoutakuShinseishoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }

        protected override void DoConvert()
        {
            // 申請書情報
            if (!ReplaceWithG2Node("/申請書/申請内容", "/申請書/申請内容"))
            {
                // When ReplaceWithG2Node returns false, conversion stops here with an exception
                // instead of producing an application without its content.
                throw new Exception("申請書情報の設定に失敗しました");
            }
        }
    }
}
