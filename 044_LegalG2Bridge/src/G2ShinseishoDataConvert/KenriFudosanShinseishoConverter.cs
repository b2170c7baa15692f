/*
 * Builds rights-related real estate registration data by running the base real estate conversion
 * and then appending a square-meter unit to each area value it wrote. DoConvert finds the area
 * nodes of the land, building, site right and other-jurisdiction sections with one XPath union,
 * and AddMensekiUnit rewrites each node's text line by line.
 */
using Legal.FENROBEX.Tokinet.DataModel;
using System;
using System.Linq;
using System.Text;
using System.Xml;

namespace Legal.G2Bridge.G2ShinseishoDataConvert
{
    /// <summary>
    /// 権利関係不動産登記の申請書作成クラス
    /// </summary>
    class KenriFudosanShinseishoConverter : FudosanShinseishoConverter
    {
        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="shinseiFolder"></param>
        /// <param name="tkrDataFilePath"></param>
        public KenriFudosanShinseishoConverter(SdsShinseiFolder shinseiFolder, string tkrDataFilePath)
            : base(shinseiFolder, tkrDataFilePath)
        {
        }

        /// <summary>
        /// The base property conversion must run first; the unit pass rewrites the area nodes it
        /// has already written into FenrobexDataDoc.
        /// </summary>
        protected override void DoConvert()
        {
            // 不動産の申請書作成処理
            base.DoConvert();

            // 各数量の末尾に「平方メートル」を付加する
            try
            {
                // One union query collects every area node in the document; if selecting or
                // rewriting throws, the exception is caught and DoConvert returns normally,
                // keeping the nodes rewritten so far.
                XmlNodeList mensekiNodes = FenrobexDataDoc.SelectNodes("//土地の表示履歴欄/地積|//敷地権の表示欄/地積|//他管轄土地の表示履歴欄/他管轄地積|//建物の表示履歴欄/床面積|//附属建物の表示欄/床面積|//一棟の表示履歴欄/床面積|//専有部分の表示履歴欄/床面積|//他管轄建物の表示履歴欄/他管轄床面積|//他管轄附属建物の表示欄/他管轄床面積|//他管轄一棟の表示履歴欄/他管轄床面積|//他管轄専有部分の表示履歴欄//他管轄床面積");
                if (mensekiNodes != null)
                {
                    foreach (XmlNode n in mensekiNodes)
                    {
                        string val = AddMensekiUnit(n.InnerText);
                        n.InnerText = val;
                    }
                }
            }
            catch
            {
            }
        }
        
        /// <summary>
        /// 数量オブジェクトに平方メートルを付加した値を返す
        /// </summary>
        /// <param name="menseki"></param>
        /// <returns></returns>
        private static string AddMensekiUnit(string menseki)
        {
            if (string.IsNullOrEmpty(menseki))
            {
                return string.Empty;
            }

            // "\r\n" is folded to "\n" before splitting so each line is handled on its own; the
            // lines are rejoined with AppendLine, which puts Environment.NewLine between them.
            string val = menseki.Replace("\r\n", "\n");
            string[] vals = val.Split('\n');
            StringBuilder buf = new StringBuilder();
            for (int i = 0; i < vals.Length; i++)
            {
                string v = vals[i];
                if (v.IndexOf("\u33a1") < 0 && v.IndexOf("平方メートル") < 0)
                {
                    v += "平方メートル";
                }

                if (i == 0)
                {
                    buf.Append(v);
                }
                else
                {
                    buf.AppendLine().Append(v);
                }
            }

            return buf.ToString();
        }
    }
}
