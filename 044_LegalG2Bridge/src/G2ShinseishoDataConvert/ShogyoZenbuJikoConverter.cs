/*
 * Builds commercial registration full-record certificate request data. 申請書情報 is always replaced,
 * while 特定情報 is replaced only when the G2 data holds a non-empty value at its path. After that the
 * 委任状 data is set, and the destination office code and name are used to fill in the 提出先
 * candidates.
 */
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    /// <summary>
    /// 商業登記全部事項証明書の申請書作成クラス
    /// </summary>
    class ShogyoZenbuJikoConverter : ShogyoConverterBase
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="shinseiFolder"></param>
        /// <param name="tkrDataFilePath"></param>
        public ShogyoZenbuJikoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath)
        {
        }
        /// <summary>
        /// The 提出先 step runs last, after 申請書情報 has been replaced, because both of its XPaths point
        /// into the 宛先登記所 fields of that section.
        /// </summary>
        protected override void DoConvert()
        {
            // 申請書情報を設置する
            ReplaceShinseishoJoho("申請書情報");
            // 特定情報
            if (!string.IsNullOrEmpty(GetG2DataDocXPathValue("/申請データ/登記申請書/特定情報")))
            {
                ReplaceShinseishoJoho("特定情報");
            }

            // 委任状情報作成処理
            SetIninjoData();

            // 提出先候補（入出力情報）に提出先を設定する
            SetTeishutsusakiFromContents(
                "/登記申請書/申請書情報/宛先登記所/登記所コード", "/登記申請書/申請書情報/宛先登記所/宛先登記所名");
        }
    }
}
