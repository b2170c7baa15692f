/*
 * Builds the export.xml document from RenkeiExportCtx: a root "export" element holding the
 * version, the data type and one 目録 element per zipped inventory.
 */
using System;
using System.Linq;

using System.Xml.Linq;

namespace Legal.Tokinet.Exchanger.Shintaku
{
    public class RenkeiExport
    {
        RenkeiExportCtx ctx;
        public RenkeiExportCtx Ctx
        {
            get
            {
                if (ctx == null)
                {
                    ctx = new RenkeiExportCtx();                    
                }
                return ctx;
            }
        }
        /// <summary>
        /// CreateXml reads the ctx field directly, so Ctx must be read at least once beforehand;
        /// otherwise the field is still null.
        /// </summary>
        public XDocument CreateXml()
        {
            XDocument doc = new XDocument();

            doc.Add(new XElement("export"));

            var exportNode = from n in doc.Descendants("export") select n;

            if (exportNode.First() != null)
            {
                // The element was just added, so First always finds it.
                XElement exportElement = (XElement)exportNode.First();
                exportElement.Add(new XElement("バージョン", ctx.Version),new XElement("データ種類",ctx.DataType));

                foreach (RenkeiExportItemCtx renkeiExport in ctx.MokurokuCtxs)
                {
                    XElement fileElement = new XElement("目録");
                    // Each entry gives its zip file name and the numeric value of its inventory
                    // kind.
                    fileElement.Add(new XElement("ファイル名", renkeiExport.FileName),new XElement("目録区分",(int)renkeiExport.MokurokuKubun));
                    exportElement.Add(fileElement);
                }


            }
            return doc;
        }
 
    }
}
