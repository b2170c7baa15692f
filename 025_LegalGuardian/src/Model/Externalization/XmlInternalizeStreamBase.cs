/*
 * Reads XML through the base library reader and returns each child element wrapped in this
 * namespace's element interface for the model values.
 */
namespace Legal.Guardian.Model.Externalization {
    /// <summary>
    /// Xmlストリームからの読み取りの基底クラス。
    /// 読み取りは Legal.Util.Externalization のものを使い、子要素をこの名前空間の要素として返します。
    /// </summary>
    public class XmlInternalizeStreamBase : Legal.Util.Externalization.XmlInternalizeStreamBase, IXInternalizeStreamElement {

        /// <summary>
        /// 次の子要素を読み取ります。子要素が無ければnull。
        /// </summary>
        public new IXInternalizeStreamElement ReadElement() {
            if (this.MoveToNextElement()) {
                // ReadSubtree confines the child reader to that element, so reading a child cannot
                // run past its end tag.
                return new XmlInternalizeStreamElement(this.xReader.ReadSubtree());
            }
            return null;
        }
    }
}
