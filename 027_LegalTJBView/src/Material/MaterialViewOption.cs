/*
 * Holds one persisted display setting, ViewPDF, in an XML file at
 * G2ConnectionPath.TKJLocalSetttingFilePath. The constructor starts from false and then loads the
 * file. Changing ViewPDF through its property rewrites the whole file at once. Loading assigns the
 * field directly, so reading never triggers a save.
 */
using System.IO;
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;
using System.Xml.Linq;
using Legal.G2Bridge.G2ENV;

namespace Legal.TJBView.Material
{
    /// <summary>
    /// 資料表示設定
    /// </summary>
    public class MaterialViewOption
    {
        private bool _viewPDF;

        public MaterialViewOption()
        {
            // This does not save, because the field already defaults to false and the setter only
            // saves on a change.
            ViewPDF = false;
            // Any error while opening or reading is swallowed, so a missing or unreadable file
            // leaves ViewPDF false.
            try
            {
                Load(GetLocalOptionFile());
            }
            catch
            {
            }
        }

        /// <summary>
        /// PDFビュー
        /// </summary>
        public bool ViewPDF
        {
            get { return _viewPDF; }
            set
            {
                // The field is updated before Save runs. An exception from Save is not caught here
                // and reaches whoever set the property.
                if (this._viewPDF != value)
                {
                    this._viewPDF = value;
                    Save(GetLocalOptionFile());
                }
            }
        }

        /// <summary>
        /// ローカルの設定XMLファイルへのパスを取得します。
        /// </summary>
        /// <returns></returns>
        private static string GetLocalOptionFile()
        {
            return G2ConnectionPath.TKJLocalSetttingFilePath;
        }

        /// <summary>
        /// 設定ファイルから読み込みます。
        /// </summary>
        /// <param name="file"></param>
        public void Load(string file)
        {
            // A missing file is not an error; the current values stay as they are.
            if (File.Exists(file))
            {
                using (StreamReader reader = new StreamReader(IOUtils.GetInputStream(file)))
                {
                    this.LoadFromTextReader(reader);
                }
            }
        }

        /// <summary>
        /// 指定したファイルに保存します。
        /// </summary>
        /// <param name="file"></param>
        public void Save(string file)
        {
            // Overwrites the file with the full Config document. Disposing the writer flushes it
            // and closes the stream.
            using (TextWriter writer = new StreamWriter(IOUtils.GetOutputStream(file)))
            {
                this.SaveToTextWriter(writer);
            }
        }

        /// <summary>
        /// ローカルの設定XMLから設定を読み込みます。
        /// </summary>
        /// <param name="textreader"></param>
        private void LoadFromTextReader(TextReader textreader)
        {
            try
            {
                XDocument doc = XDocument.Load(textreader);
                if (doc.Root == null)
                    return;
                XElement configElem = doc.Root;
                if (configElem != null)
                {
                    // Writes the field rather than the property, so loading never saves the file
                    // back.
                    this._viewPDF = configElem.GetBoolValue("ViewPDF", false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// ローカルの設定XMLに出力します。
        /// </summary>
        /// <param name="outputWriter"></param>
        private void SaveToTextWriter(TextWriter outputWriter)
        {
            // Produces a Config root with one ViewPDF child holding true or false. Anything else
            // in the file is replaced.
            XElement configElem = new XElement("Config",
                new XElement("ViewPDF", this.ViewPDF));

            configElem.Save(outputWriter);
        }
    }
}
