/*
 * Builds an info.xml document for one inventory folder from RenkeiInfoCtx. The document has an
 * "info" root with a single Mokuroku element, whose children come in a fixed order: kind,
 * processing status, subject, attachment flag, attachment list, signature flag, then creation and
 * last-update times.
 */
using System.Linq;

using System.Xml.Linq;

namespace Legal.Tokinet.Exchanger.Shintaku
{
    public class RenkeiInfo
    {

        RenkeiInfoCtx ctx;
        public RenkeiInfoCtx Ctx
        {
            get
            {
                if (ctx == null)
                {
                    ctx = new RenkeiInfoCtx();
                }
                return ctx;
            }
        }

        /// <summary>
        /// Like RenkeiExport, this reads the ctx field directly, so Ctx must have been read first.
        /// </summary>
        public XDocument CreateXml()
        {

            string dateformatter = "yyyy/MM/dd HH:mm:ss";


            XDocument doc = new XDocument();

            doc.Add(new XElement("info", new XElement("Mokuroku")));

            var mokuroku = from n in doc.Descendants("Mokuroku") select n;
            if (mokuroku.First() != null)
            {
                XElement tempuFileListElement = new XElement("TempuFileList");
                foreach (RenkeiInfoTempuFile tempuFile in ctx.TempuFiles)
                {
                    XElement tempuFileElement = new XElement("TempuFile");
                    // Enum fields are written as their integer values; the file name is written as
                    // text.
                    tempuFileElement.Add(new XElement("TempuKubun", (int)tempuFile.TempuKubun), new XElement("TokiShikibetsuJohoKankeiYoshikiKanriBango", (int)tempuFile.TokiShikibetsuJohoKankeiYoshikiKanriBango), new XElement("MokurokuKanriBango", (int)tempuFile.MokurokuKanriBango), new XElement("FileName", tempuFile.FileName));
                    tempuFileListElement.Add(tempuFileElement);

                }
                XElement mokurokuElement = (XElement)mokuroku.First();
                // TempuFileUmuFlag is "1" when at least one attachment exists, otherwise "0".
                mokurokuElement.Add(new XElement("MokurokuKubun", (int)ctx.MokurokuKubun), new XElement("ShoriJokyoKubun", (int)ctx.ShoriJokyoKubun), new XElement("Kemmei", ctx.Kemmei),new XElement("TempuFileUmuFlag", ctx.TempuFiles.Count > 0 ? "1":"0"));
                if (ctx.TempuFiles.Count > 0)
                {
                    // An empty TempuFileList element is still written when there are no
                    // attachments.
                    mokurokuElement.Add(tempuFileListElement);
                }
                else
                {
                    mokurokuElement.Add(new XElement("TempuFileList"));
                }
                
                XElement status = (XElement)mokuroku.First();
                // Both times use the pattern "yyyy/MM/dd HH:mm:ss".
                status.Add(new XElement("ShomeiUmuFlag", (int)ctx.ShomeiUmuFlag), new XElement("SakuseiNichiji", ctx.SakuseiNichiji.ToString(dateformatter)), new XElement("SaishuKoshinNichiji", ctx.SaishuKoshinNichiji.ToString(dateformatter)));
            }
            return doc;
        }
    }
}
