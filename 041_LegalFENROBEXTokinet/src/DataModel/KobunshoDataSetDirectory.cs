/*
 * Describes one data set folder by scanning it recursively. PDF paths are listed in ordinal order.
 * The XML files are read in the same order, and the first Name and first Type values are taken,
 * each from whichever file first contains it.
 */
using System;
using System.IO;
using System.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 公文書データセット1件のフォルダ(公文書展開フォルダ直下のフォルダ)。署名付きXMLと公文書PDFを持つ。
    /// 公文書の名前と種別は、データセットのXML(名前順)で最初の Name 要素・Type 要素の値。
    /// </summary>
    public class KobunshoDataSetDirectory
    {
        private KobunshoDataSetDirectory()
        {
        }

        /// <summary>
        /// データセットのフォルダのフルパス
        /// </summary>
        public string FullPath { get; private set; }

        /// <summary>
        /// データセットのフォルダ名
        /// </summary>
        public string DirectoryName { get; private set; }

        /// <summary>
        /// 公文書の名前(例: 閉鎖登記簿謄本)。Name 要素が無ければフォルダ名。
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// 公文書の種別(例: HeisaTorokubo)。Type 要素が無ければ空。
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// 公文書PDFのフルパス(名前順)
        /// </summary>
        public string[] PdfFiles { get; private set; }

        /// <summary>
        /// データセットのフォルダを開く。フォルダが無ければ DirectoryNotFoundException。
        /// </summary>
        public static KobunshoDataSetDirectory Open(string dataSetFolder)
        {
            // Called first so that a missing folder throws before anything else is read; the
            // folder name also comes from here.
            KobunshoDataSetInfo info = KobunshoDataSetInfo.CreateFromDirectory(dataSetFolder);
            KobunshoDataSetDirectory dir = new KobunshoDataSetDirectory();
            dir.FullPath = Path.GetFullPath(dataSetFolder);
            dir.DirectoryName = info.DirectoryName;
            dir.PdfFiles = GetFiles(dataSetFolder, "*.pdf");
            foreach (string file in GetFiles(dataSetFolder, "*.xml"))
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(file);
                }
                catch (XmlException)
                {
                    // Unreadable XML is skipped, but only XmlException is caught, so other
                    // failures while loading propagate.
                    continue;
                }
                // Once a value is found it is kept even if empty, so an empty Name element
                // prevents the folder-name fallback below.
                if (dir.Name == null)
                {
                    dir.Name = GetFirstValue(doc, "Name");
                }
                if (dir.Type == null)
                {
                    dir.Type = GetFirstValue(doc, "Type");
                }
            }
            dir.Name = dir.Name ?? dir.DirectoryName;
            dir.Type = dir.Type ?? string.Empty;
            return dir;
        }

        private static string[] GetFiles(string dir, string pattern)
        {
            string[] files = Directory.GetFiles(dir, pattern, SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        private static string GetFirstValue(XmlDocument doc, string localName)
        {
            // local-name() matches the element whatever its namespace, and SelectSingleNode
            // returns the first match in document order, so an earlier Name wins over one nested
            // deeper in the file.
            XmlNode node = doc.SelectSingleNode("//*[local-name()='" + localName + "']");
            return node == null ? null : node.InnerText.Trim();
        }
    }
}
