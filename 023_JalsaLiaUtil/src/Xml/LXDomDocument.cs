/*
 * Wraps an XmlDocument together with the path it was loaded from, so Save writes back to the same
 * file. Load must be called before Save, since Document and FilePath stay null until then.
 */
using System.Xml;

namespace JalsaLia.Util.Xml
{
    /// <summary>
    /// ファイルと対になったXMLドキュメント。空白は署名の検証のためにそのまま保つ。
    /// </summary>
    public class LXDomDocument
    {
        public XmlDocument Document { get; private set; }

        /// <summary>
        /// 読み込んだファイル
        /// </summary>
        public string FilePath { get; private set; }

        public void Load(string filePath)
        {
            var doc = new XmlDocument();
            // Whitespace text nodes are kept, so indentation and line breaks survive a load and
            // save.
            doc.PreserveWhitespace = true;
            doc.Load(filePath);
            // Document and FilePath are set only after doc.Load succeeds, so a failed load keeps
            // the previous pair.
            Document = doc;
            FilePath = filePath;
        }

        /// <summary>
        /// 読み込んだファイルに書き戻す
        /// </summary>
        public void Save()
        {
            Document.Save(FilePath);
        }
    }
}
