/*
 * Writes an HTML page in the applet-parameter form that ToukiJouhouHtmlDocument reads, built from
 * a PDF. PDFTextCreator extracts the text and gaiji lines, the embedded template is loaded as
 * EUC-JP, p_kubun, p_tibancd, p_data and p_udc are filled, and the page is saved to outPath.
 */
using System.IO;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using System.Reflection;

namespace Legal.Util.PDF
{
    public class PdfHtmlCreator
    {
        /// <summary>
        /// 登記情報取得済み状態作成
        /// </summary>
        /// <param name="pdfPath">登記情報PDF</param>
        /// <param name="outPath">PDFから作った登記情報取得済み状態HTMLファイルの保存先</param>
        public static void CreateToukiJohouHtml(int kubun, string tibancd, string pdfPath, string outPath)
        {
            Util.ToukiJouhouService.PDFTextCreator creator = new Util.ToukiJouhouService.PDFTextCreator(pdfPath);
            creator.Create();

            HtmlDocument hdoc = new HtmlDocument();
            Assembly asm = Assembly.GetAssembly(typeof(PdfHtmlCreator));
            using (Stream st = asm.GetManifestResourceStream("Legal.Util.PDF.ToukiJohou.html"))
            {
                hdoc.Load(st, Encoding.GetEncoding("euc-jp"));
                SetAppletAttributeValue(hdoc, "p_kubun", kubun.ToString());
                SetAppletAttributeValue(hdoc, "p_tibancd", tibancd);
                // The \\r\\n here is literal escape text that GetToukiboDataBody turns into CR LF,
                // and the entity brackets decode to the <DATA> markers that it searches for.
                SetAppletAttributeValue(hdoc, "p_data", "&lt;DATA&gt;\\r\\n" + creator.TextData + "&lt;/DATA&gt;");

                // Each gaiji line becomes one escape plus a bracketed entry, which GetUdcData
                // strips and ParseUdcData splits apart again.
                StringBuilder udcOut = new StringBuilder("&lt;UDC&gt;");
                foreach (string line in creator.GaijiDatas)
                {
                    udcOut.Append("\\r\\n&lt;");
                    udcOut.Append(line);
                    udcOut.Append("&gt;");
                }
                udcOut.Append("\\r\\n&lt;/UDC&gt;");
                SetAppletAttributeValue(hdoc, "p_udc", udcOut.ToString());
            }
            hdoc.Save(outPath);
        }

        private static void SetAppletAttributeValue(HtmlDocument hdoc, string attrName, string attrValue)
        {
            string selectPath = string.Format(
              "/html/body/applet[param[@name='p_data']]/param[@name='{0}']", attrName);
            HtmlNode appletNode = hdoc.DocumentNode.SelectSingleNode(selectPath);
            // A template without the named param is left unchanged, without an error.
            if (appletNode != null)
            {
                appletNode.SetAttributeValue("value", attrValue);
            }
        }
    }
}
