/*
 * Writes an XmlDocument to a file path as UTF-8, through a single shared instance created on first
 * use.
 */
namespace Legal.Sikibetu.Util.Private
{
    using System.Xml;
    using System.Windows;
    using System.Text;
    using System.Windows.Forms;
    using Legal.LibComWrapper.PKI;
    using Legal.Sikibetu.KeyPair;

    /// <summary>
    /// 
    /// </summary>
    internal class ShikibetsuXMLFormatter
    {
        /// <summary>
        /// 
        /// </summary>
        private static ShikibetsuXMLFormatter _Instance = null;

        /// <summary>
        /// 
        /// </summary>
        public static ShikibetsuXMLFormatter Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ShikibetsuXMLFormatter();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// 整形したXMLを出力する
        /// </summary>
        /// <param name="doc">XMLドキュメント</param>
        /// <param name="saveFilePath">保存ファイルフルパス</param>
        public void CreateToFile(System.Xml.XmlDocument doc, string saveFilePath)
        {
            // UTF8Encoding(false) leaves out the byte order mark. The writer creates or overwrites
            // the file and is disposed on exit, which closes the file even when Save throws.
            using (System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(saveFilePath, new UTF8Encoding(false)))
            {
                doc.Save(writer);
            }
        }
    }
}
