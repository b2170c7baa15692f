/*
 * Reads a child element from a reader it shares with its parent, moving to the next element and
 * recording that element's local name if one is found.
 */
using System.Xml;

namespace Legal.Guardian.Model.Externalization {
    /// <summary>
    /// Xmlストリームからの読み取りストリームです
    /// </summary>
    class XmlInternalizeStreamElement : XmlInternalizeStreamBase {

        public XmlInternalizeStreamElement(XmlReader reader) {
            this.xReader = reader;
            if(this.MoveToNextElement()) {
                this.elementName = this.xReader.LocalName;
            }
        }
    }
}
