/*
 * Rebuilds a document whose root is /申請書 rather than /登記申請書 from G2 data. The 申請内容 section is
 * mandatory and is replaced, or an exception is thrown. The 表示用項目 section is optional.
 */
using System;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    abstract class KoshoShinseishoConverterBase : G2ShinseishoDataConverterBase
    {
        protected KoshoShinseishoConverterBase(SdsShinseiFolder shinseiFolder, string tkrDataFilePath) :
            base(shinseiFolder, tkrDataFilePath) { }
    }

    class KoshoShinseishoConverter : KoshoShinseishoConverterBase
	{
        public KoshoShinseishoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }

		protected override void DoConvert()
		{
            // あたらしい申請書にG2あるデータで申請書を作り直す
            // 申請内容
            var docXpath = "/申請データ/登記申請書/申請内容";
            var fenrobexPath = "/申請書/申請内容";
            if (!this.ReplaceWithG2Node(fenrobexPath, docXpath))
            {
                throw new Exception("申請書情報の設定に失敗しました");
            }

            // 表示用項目はＧ２データに記入されているか
            var XPath_ArRow = "/申請データ/登記申請書/表示用項目";
            var fenrobexHyojiPath = "/申請書/表示用項目";
            // If this first replacement fails, the retry below repeats the same call. Therefore an
            // exception follows only when G2 has 表示用項目 and the target document has none, while a
            // G2 file without it is silently accepted.
            if (!this.ReplaceWithG2Node(fenrobexHyojiPath, XPath_ArRow))
            {
                // 表示用項目がG2データに記入されているときのみ実行する
                if (this.ImportSelectedG2Node(XPath_ArRow) != null)
                {
                    // 表示用項目をG2データから複製
                    if (!this.ReplaceWithG2Node(fenrobexHyojiPath, XPath_ArRow))
                    {
                        throw new Exception("申請書情報の設定に失敗しました");
                    }
                }
            }
		}
	}
}
