/*
 * Rebuilds an application document from G2 data. It fills 経由の有無 when the target has none, replaces
 * four sections, and merges 支店情報 entries into the existing 経由情報. It also replaces 登記すべき事項, copies
 * any 委任状, and finally sets the submission office from the replaced あて先情報.
 */
using System.Xml;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.Xml;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    class ShogyoShinseishoConverter : ShogyoConverterBase
    {
        public ShogyoShinseishoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }

        protected override void DoConvert()
        {
            // あたらしい申請書にG2あるデータで申請書を作り直す
            //申請データで申請書を作り直す
            if (string.IsNullOrEmpty(this.FenrobexDataDoc.GetXPathStringValue("/登記申請書/申請書区分/経由の有無")))
            {
                // Only the exact G2 value "経由" is written; any other G2 value leaves the target
                // blank.
                if (this.GetG2DataDocXPathValue("/申請データ/制御情報/経由の有無") == "経由")
                {
                    this.SetFenrobexDataDocXPathValue("/登記申請書/申請書区分/経由の有無", "経由");
                }
            }

            this.ReplaceShinseishoJoho("申請項目");

            this.ReplaceShinseishoJoho("申請者情報");

            this.ReplaceShinseishoJoho("あて先情報");
            this.ReplaceShinseishoJoho("その他の申請項目");

            //別紙は外すと経由情報がとれてしまうので経由情報を新申請書のまま経由情報を登録する
            var ndKeiyu = this.FenrobexDataDoc.SelectSingleNode("/登記申請書/別紙/経由情報");

            var g2Nd = this.G2DataDoc.SelectSingleNode("/申請データ/登記申請書/別紙/経由情報");

            //MojへG2データをデータをマージ
            if ((ndKeiyu != null) && (g2Nd != null))
            {
                XmlNodeList g2NdSbList = g2Nd.SelectNodes("支店情報");
                XmlNodeList ndKeiyuSbList = ndKeiyu.SelectNodes("支店情報");

                int g2NdSbCount = g2NdSbList.Count;
                int ndKeiyuSbCount = ndKeiyuSbList.Count;
                // Rounds the target's entry count up in steps of 50 until it covers the G2 count.
                // For example, 50 existing entries and 120 G2 entries become 150, so 100 blank
                // entries are appended. If G2 has no more entries than the target, nothing is
                // added.
                for (; g2NdSbCount > ndKeiyuSbCount; ndKeiyuSbCount += 50) { }
                int addNdCount = ndKeiyuSbCount - ndKeiyuSbList.Count;

                for (int nd = 0; nd < addNdCount; nd++)
                {
                    XmlElement ndSb = ndKeiyu.AppendNewChildElement("支店情報");
                    ndSb.AppendNewChildElement("管轄支店");
                    ndSb.AppendNewChildElement("支店所在地");
                }

                // The list is reselected because the earlier list was taken before the new entries
                // were appended.
                ndKeiyuSbList = ndKeiyu.SelectNodes("支店情報");

                for (int nd = 0; nd < g2NdSbCount; nd++)
                {
                    XmlNode g2SbNd = g2NdSbList[nd];
                    XmlNode ndKeiyuSbNd = ndKeiyuSbList[nd];

                    // Entries that already existed must contain both 管轄支店 and 支店所在地, or a
                    // NullReferenceException follows. Target entries beyond the G2 count keep
                    // their content.
                    ndKeiyuSbNd.SelectSingleNode("管轄支店").InnerXml = GetInnerXmlValue(g2SbNd, "管轄支店");
                    ndKeiyuSbNd.SelectSingleNode("支店所在地").InnerXml = GetInnerXmlValue(g2SbNd, "支店所在地");
                }
            }

            // The return value is ignored, so a missing 登記すべき事項 on either side is skipped without
            // error.
            this.ReplaceWithG2Node("/登記申請書/別紙/登記すべき事項", "/申請データ/登記申請書/別紙/登記すべき事項");
            this.SetIninjoData();

            this.SetTeishutsusakiFromContents("/登記申請書/あて先情報/登記所コード", "/登記申請書/あて先情報/あて先");
        }

        /// <summary>
        /// 指定ノードがなければ、nullを返す
        /// </summary>
        private static string GetInnerXmlValue(XmlNode nd, string xpathExpr)
        {
            if (nd == null) { return null; }

            var outer = nd.SelectSingleNode(xpathExpr);
            if (outer == null) { return null; }
            return outer.InnerXml;
        }
    }
}
