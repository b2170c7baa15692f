/*
 * Writes a scan outcome as XML to SessionFileName: a QRScanToolSession root with a ResultReport
 * holding the overall Status and a Collection of Result elements. Any exception while building or
 * saving is swallowed, so a caller gets no error.
 */
using System.IO;
using System.Xml.Linq;
using System.Xml.XPath;
using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho;

namespace Legal.Tokinet.ToukiOnline
{
    /// <summary>
    /// 悶恷
    /// </summary>
    public class TsjScanBarcodeSesstion
    {
        /// <summary>
        /// 悶恷
        /// </summary>
        public string SessionFileName { get; set; }

        /// <summary>
        /// 悶恷
        /// </summary>
        public void SaveSessionFile(int status, AnalyzedDiscriminfo[] infos)
        {
            try
            {
                Path.GetDirectoryName(this.SessionFileName);

                XElement rootNode = new XElement("QRScanToolSession");
                XElement reportNode = new XElement("ResultReport", new XElement("Status", status));
                rootNode.Add(reportNode);

                XElement resultsNode = new XElement("Collection");
                reportNode.Add(resultsNode);
                foreach (AnalyzedDiscriminfo info in infos)
                {
                    // Null entries are skipped, so the Collection can hold fewer Results than the
                    // array has items; each kept one gets Status 0 plus its own ToXElement output.
                    if (info != null)
                    {
                        XElement resultNode = new XElement("Result", new XElement("Status", "0"));
                        resultNode.Add(info.ToXElement());
                        resultsNode.Add(resultNode);
                    }
                }

                XDocument result = new XDocument();
                result.Add(rootNode);
                // XDocument.Save replaces any existing file at this path.
                result.Save(this.SessionFileName);
            }
            catch
            {

            }
        }
    }
}
