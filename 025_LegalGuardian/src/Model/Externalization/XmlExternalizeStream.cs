/*
 * Writes XML through the base library stream and presents itself as this namespace's element
 * interface, so model values can write through it.
 */
using System.IO;

namespace Legal.Guardian.Model.Externalization {
    /// <summary>
    /// Xmlストリームへの書き出しストリーム。
    /// 書き出しは Legal.Util.Externalization のものを使い、要素をこの名前空間の要素として返します。
    /// </summary>
    public class XmlExternalizeStream : Legal.Util.Externalization.XmlExternalizeStream, IXExternalizeStreamElement {

        public XmlExternalizeStream(Stream outputStream)
            : base(outputStream) {
        }

        /// <summary>
        /// 要素を開始します。Disposeで要素を閉じます。
        /// </summary>
        public new IXExternalizeStreamElement CreateElement(string name) {
            // Returns the stream itself as the element, so the child's writes go to the same XML
            // writer. Because "new" hides the base member, a call through a base-typed reference
            // returns the base's result instead.
            base.CreateElement(name);
            return this;
        }
    }
}
