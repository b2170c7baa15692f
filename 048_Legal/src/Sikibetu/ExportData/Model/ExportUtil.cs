/*
 * Shared helpers for export packages: zip and unzip wrappers over JalsaLia.Util.Zip.ZipUtil, plus
 * the writer and reader for an item's info.xml. CreateInfoXML and ImportInfoXML take any
 * IExportInfo, so the offer, claim and right-specific info classes all use one element layout. The
 * reader looks up the same element names the writer produces.
 */
using System;
using System.Linq;
using System.Xml;
using JalsaLia.Util.Zip;
using Legal.Sikibetu.Util.Private;

namespace Legal.Sikibetu.ExportData.Model
{
    public static class ExportUtil
    {
        /// <summary>ZIP化する</summary>
        public static void ZipPress(string srcDir, string dstfile)
        {
            JalsaLia.Util.Zip.ZipUtil.CreateZipFile932(dstfile, srcDir, string.Empty);
        }

        /// <summary>ZIP展開する</summary>
        public static void UnZip(string zipPath, string outputDir)
        {
            JalsaLia.Util.Zip.ZipUtil.ExtractZipAll(zipPath, outputDir);
        }

        public static void CreateInfoXML(IExportInfo info, string filepath)
        {
            XmlDocument doc = new XmlDocument();
            // Layout written: an info root holding one TokiShikibetsuJohoKankeiYoshiki element.
            // Its children are KeyPair followed by nine text fields in fixed order.
            XmlNode node = doc.AppendChild(doc.CreateElement("info"));
            XmlNode wknode = null;

            // node moves down to the new child, so every later element is appended under
            // TokiShikibetsuJohoKankeiYoshiki rather than directly under info.
            node = node.AppendChild(doc.CreateElement("TokiShikibetsuJohoKankeiYoshiki"));
            // KeyPair is written empty. The key properties are not written anywhere in this
            // method.
            wknode = node.AppendChild(doc.CreateElement("KeyPair"));
            wknode = node.AppendChild(doc.CreateElement("KankeiYoshikiKubun"));
            wknode.InnerText = info.KankeiYoshikiKubun;
            wknode = node.AppendChild(doc.CreateElement("ShoriJokyoKubun"));
            wknode.InnerText = info.ShoriJokyoKubun;
            wknode = node.AppendChild(doc.CreateElement("Kemmei"));
            wknode.InnerText = info.Kemmei;
            wknode = node.AppendChild(doc.CreateElement("ShomeiUmuFlag"));
            wknode.InnerText = info.ShomeiUmuFlag;
            wknode = node.AppendChild(doc.CreateElement("SakuseiNichiji"));
            wknode.InnerText = info.SakuseiNichiji;
            wknode = node.AppendChild(doc.CreateElement("SaishuKoshinNichiji"));
            wknode.InnerText = info.SaishuKoshinNichiji;
            wknode = node.AppendChild(doc.CreateElement("ShinseishaShimei"));
            wknode.InnerText = info.ShinseishaShimei;
            wknode = node.AppendChild(doc.CreateElement("ShinseishaJusho"));
            wknode.InnerText = info.ShinseishaJusho;
            wknode = node.AppendChild(doc.CreateElement("BukkenKensu"));
            wknode.InnerText = info.BukkenKensu;

            doc.CreateXmlDeclaration("1.0", "utf-8", null);
            // Save replaces any existing file at filepath.
            doc.Save(filepath);
        }

        public static void ImportInfoXML(IExportInfo info, string filepath)
        {
            XmlDocument doc = new XmlDocument();
            // A missing or malformed file throws from Load; nothing here catches it.
            doc.Load(filepath);

            if (null == doc)
                return;

            // The break means only the first KeyPair element is read. Its PrivateKey and PublicKey
            // children are optional, and a missing one leaves its property unchanged. A file
            // written by CreateInfoXML has an empty KeyPair, so the keys keep their previous
            // values.
            foreach (XmlElement wknode in doc.GetElementsByTagName("KeyPair"))
            {
                if (0 < wknode.GetElementsByTagName("PrivateKey").Count)
                {
                    info.KeyPairPrivateKey = wknode.GetElementsByTagName("PrivateKey")[0].InnerText;
                }

                if (0 < wknode.GetElementsByTagName("PublicKey").Count)
                {
                    info.KeyPairPublicKey = wknode.GetElementsByTagName("PublicKey")[0].InnerText;
                }

                break;
            }

            // Each remaining field comes from the first element of that name anywhere in the
            // document, and is left unchanged when none exists. Importing a partial file therefore
            // overlays only the fields it contains.
            if(0 < doc.GetElementsByTagName("KankeiYoshikiKubun").Count)
                info.KankeiYoshikiKubun = doc.GetElementsByTagName("KankeiYoshikiKubun")[0].InnerText;
            
            if(0 < doc.GetElementsByTagName("ShoriJokyoKubun").Count)
                info.ShoriJokyoKubun = doc.GetElementsByTagName("ShoriJokyoKubun")[0].InnerText;
            
            if(0 < doc.GetElementsByTagName("Kemmei").Count)
                info.Kemmei = doc.GetElementsByTagName("Kemmei")[0].InnerText;
            
            if(0 < doc.GetElementsByTagName("ShomeiUmuFlag").Count)
                info.ShomeiUmuFlag = doc.GetElementsByTagName("ShomeiUmuFlag")[0].InnerText;
            
            if(0 < doc.GetElementsByTagName("SakuseiNichiji").Count)
                info.SakuseiNichiji = doc.GetElementsByTagName("SakuseiNichiji")[0].InnerText;
            
            if(0 < doc.GetElementsByTagName("SaishuKoshinNichiji").Count)
                info.SaishuKoshinNichiji = doc.GetElementsByTagName("SaishuKoshinNichiji")[0].InnerText;
            
            if(0 < doc.GetElementsByTagName("ShinseishaShimei").Count)
                info.ShinseishaShimei = doc.GetElementsByTagName("ShinseishaShimei")[0].InnerText;
            
            if(0 < doc.GetElementsByTagName("ShinseishaJusho").Count)
                info.ShinseishaJusho = doc.GetElementsByTagName("ShinseishaJusho")[0].InnerText;
            
            if(0 < doc.GetElementsByTagName("BukkenKensu").Count)
                info.BukkenKensu = doc.GetElementsByTagName("BukkenKensu")[0].InnerText;
        }
    }
}
