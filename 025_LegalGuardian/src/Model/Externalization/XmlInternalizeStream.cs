/*
 * Opens an XmlReader over the given stream for the base class to read from, with either default
 * reader settings or settings the caller supplies.
 */
namespace Legal.Guardian.Model.Externalization {
    /// <summary>
    /// Xmlストリームからの読み取りストリームです
    /// </summary>
    public class XmlInternalizeStream : XmlInternalizeStreamBase {

        public XmlInternalizeStream(System.IO.Stream inputStream) {
            // A fresh XmlReaderSettings object means the framework's default reader settings
            // apply.
            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            this.Open(inputStream, settings);
        }

        public XmlInternalizeStream(System.IO.Stream inputStream, System.Xml.XmlReaderSettings xSettings) {
            this.Open(inputStream, xSettings);
        }

        private void Open(System.IO.Stream inputStream, System.Xml.XmlReaderSettings xSettings) {
            this.xReader = System.Xml.XmlReader.Create(inputStream, xSettings);
        }
    }
}
