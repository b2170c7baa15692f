/*
 * Turns a material's main attachment into a FlowDocument. GetLines parses the attachment and
 * splits its plain text on Environment.NewLine. Create then puts each line in its own zero-margin
 * paragraph, in a document with no page padding and the configured font.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Legal.ToukiJouhouBox;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.Toukibo
{
    /// <summary>
    /// 登記情報の資料から閲覧・印刷用のFlowDocumentを作る。登記情報の一行を一段落にし、等幅の明朝で組む。
    /// </summary>
    public class ToukiboFlowDocumentCreator
    {
        /// <summary>
        /// 文字の大きさ
        /// </summary>
        public double FontSize { get; set; }

        /// <summary>
        /// 書体
        /// </summary>
        public string FontFamilyName { get; set; }

        public ToukiboFlowDocumentCreator()
        {
            // These defaults apply to each new instance; callers may change either one before
            // calling Create, which reads both on every call.
            FontSize = 14.5;
            FontFamilyName = "ＭＳ 明朝";
        }

        /// <summary>
        /// 資料の主の添付ファイル（登記情報のHTML）の各行。添付ファイルがないときは空。
        /// </summary>
        public static string[] GetLines(ToukiJouhouMaterial material)
        {
            ToukiJouhouAttachment att = material.GetMainAttachment();
            // A material without a main attachment gives an empty array, so Create returns a
            // document with no blocks.
            if (att == null) return new string[0];
            ToukiJouhouData data = new ToukiJouhouData();
            data.ParseHtmlDocument(att.GetFullPath());
            // StringSplitOptions.None keeps empty entries, so blank lines become empty paragraphs;
            // for example "A\r\n\r\nB" gives three lines: A, an empty one, and B.
            return data.Text.GetMultiLinePlainString().Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        }

        /// <summary>
        /// 資料のFlowDocumentを作る
        /// </summary>
        public FlowDocument Create(ToukiJouhouMaterial material)
        {
            FlowDocument doc = new FlowDocument();
            doc.FontFamily = new FontFamily(FontFamilyName);
            doc.FontSize = FontSize;
            doc.PagePadding = new Thickness(0);
            foreach (string line in GetLines(material))
            {
                Paragraph p = new Paragraph(new Run(line));
                // Paragraph margins are cleared so that consecutive lines sit directly under each
                // other, as in the source text.
                p.Margin = new Thickness(0);
                doc.Blocks.Add(p);
            }
            return doc;
        }
    }
}
