/*
 * Reads the main attachment of each imported material as an HTML registry document, analyzes it
 * into a toukibo, and stamps the material's Created with the document's own timestamp. If any
 * material in the box with content type "TJS/Zenbujikou" has a later creation date, comparing by
 * day only, the import stops before anything is written. Otherwise the toukibo must be a
 * TkbSyougyouToukibo, and TkrMeiboWriteInWriter turns it into MeiboWriteIn.xml in the box root.
 */
using System;
using System.IO;
using Legal.ToukiJouhouService.DataModel;
using Legal.ToukiJouhouService.DataModel.Toukibo;
using JalsaLia.Util;

namespace Legal.ToukiJouhouBox.Syougyou
{
    public class SyougyouBox : ToukiJouhouBox
    {
        public override ToukiJouhouBoxType BoxType
        {
            get { return ToukiJouhouBoxType.SyougyouBox; }
        }

        protected override void OnImportedTJSDataAction(ToukiJouhouMaterial tjsMaterial)
        {
            ToukiJouhouData data = new ToukiJouhouData();
            data.ParseHtmlDocument(tjsMaterial.GetMainAttachment().GetFullPath());

            TkbAnalyzer analyzer = new TkbAnalyzer();
            TkbToukibo toukibo = analyzer.Analyze(data);

            //対象データの日付＋時刻を、TJSの作成日時として設定する。
            if (!string.IsNullOrEmpty(data.CurrentYMDHMS)) {
                DateTime? dt = DateTimeUtility.GetDateTimeFromSimpleDateTimeString(data.CurrentYMDHMS);
                if (dt.HasValue) {
                    tjsMaterial.Created = dt.Value;
                    // Round-trips Created through its date string to drop the time part, so that
                    // only calendar days are compared below.
                    DateTime? dtPart = DateTimeUtility.GetDateTimeFromSimpleDateString(DateTimeUtility.GetSimpleDateString(tjsMaterial.Created));
                    if (dtPart.HasValue) {
                        //履歴事項を取り込む場合には誤作動を防止するために、
                        //それ以降に作成された全部事項が存在しているかチェックし、
                        //存在していれば、そのTJSは取り込まない。
                        //なお、全部事項の作成「日時」ではなく、作成「日付」のみで比較する。
                        foreach (ToukiJouhouMaterial mat in this.Materials) {
                            if (mat.ContentType == "TJS/Zenbujikou") {
                                DateTime? dt2 = DateTimeUtility.GetDateTimeFromSimpleDateString(DateTimeUtility.GetSimpleDateString(mat.Created));
                                if (dt2.HasValue) {
                                    //全部事項が後から作成されたものだった場合
                                    if (dt2.Value > dtPart.Value) {
                                        return; //取り込み処理中止
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // This type check runs only after Created has been overwritten and the date check
            // passed, so a non-TkbSyougyouToukibo result throws with the material's Created
            // already changed.
            TkbSyougyouToukibo syougyouToukibo = toukibo as TkbSyougyouToukibo;
            if (syougyouToukibo == null)
                throw new Exception("商業登記簿データではありません");

            TkrMeiboWriteInWriter tkrwWriter = new TkrMeiboWriteInWriter(syougyouToukibo);
            // The file name is fixed, and XElement.Save replaces any existing file, so each
            // successful import overwrites the output of the previous one.
            string fpath = Path.Combine(this.RootDirectry, "MeiboWriteIn.xml");
            tkrwWriter.WriteTo(fpath);
        }
    }
}
