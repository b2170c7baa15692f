/*
 * Replaces 申請書情報 from G2 data and sets the submission office from the replaced 宛先登記所. It then
 * recomputes the control value 提出先情報識別 from the document's 申請物件 entries. Each entry's 請求種類 and
 * 管轄登記所コード are compared against the addressed office code, and the highest resulting level among
 * "01", "02" and "03" is kept.
 */
using System;
using System.Xml;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.Xml;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    class FudosanZenbuJikoConverter : FudosanShinseishoConverterBase
    {
        public FudosanZenbuJikoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath) { }

        protected override void DoConvert()
        {
            // 申請書情報
            base.ReplaceShinseishoJoho("申請書情報");
            base.SetTeishutsusakiFromContents("/登記申請書/申請書情報/宛先登記所/登記所コード", "/登記申請書/申請書情報/宛先登記所/宛先登記所名");

            // 提出先情報識別を再設定する。
            string toitosaki = this.FenrobexDataDoc.GetXPathStringValue("/登記申請書/申請書情報/宛先登記所/登記所コード");
            string keyword = "01";
            // "03" wins over "02", which wins over "01". For example, a same-office 地図 entry
            // followed by a 図面 entry gives "02" then "03". With no 申請物件 entries the value stays
            // "01".
            foreach (XmlNode shinseiBukkenNd in this.FenrobexDataDoc.SelectNodes("/登記申請書/申請書情報/申請物件"))
            {
                var kanatoitosaki = shinseiBukkenNd.GetXPathStringValue("管轄登記所/管轄登記所コード");
                var kyushukoteiShurui = shinseiBukkenNd.GetXPathStringValue("請求種類");

                if ("図面".Equals(kyushukoteiShurui))
                {
                    keyword = "03";
                }
                else if ("地図".Equals(kyushukoteiShurui))
                {
                    // A 地図 entry whose jurisdiction office differs from the addressed office
                    // raises the level to "03". A matching one raises "01" to "02" but never
                    // lowers an earlier "03".
                    if (!toitosaki.Equals(kanatoitosaki))
                    {
                        keyword = "03";
                    }
                    else if (!keyword.Equals("03"))
                    {
                        keyword = "02";
                    }
                }
                else
                {
                    // Other request types never lower an earlier "02" or "03".
                    if (keyword != "02" && keyword != "03")
                    {
                        keyword = "01";
                    }
                }
            }
            base.SetFenrobexDataDocXPathValue("/登記申請書/制御情報/提出先情報識別", keyword);
        }
    }
}
