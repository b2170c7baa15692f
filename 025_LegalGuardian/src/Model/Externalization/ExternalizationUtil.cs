/*
 * Converts objects to and from XML streams by giving the object a root element to write into, or
 * the first element read, to fill itself from.
 */
using System;
using System.IO;

namespace Legal.Guardian.Model.Externalization {
    public static class ExternalizationUtil {
        public static void ExternalizeXmlTo(IXStreamable targetObject, Stream outputStream, String rootElementName) {
            using (XmlExternalizeStream xStream = new XmlExternalizeStream(outputStream)) {

                // 作成されたルート要素を指定ストリームに出力する
                using (IXExternalizeStreamElement rootEle = xStream.CreateElement(rootElementName)) {
                    // The nested using disposes the root element before the XML stream, so the
                    // root is closed inside the document before the writer finishes.
                    targetObject.ExternalizeTo(rootEle);
                }
            }
        }

        public static void InternalizeXmlFrom(Stream inputStream, IXStreamable targetObject) {
            using (XmlInternalizeStream xStream = new XmlInternalizeStream(inputStream)) {
                using (IXInternalizeStreamElement xEle = xStream.ReadElement()) {
                    // Input with no element at all fails here instead of passing null on to the
                    // target.
                    if (xEle == null) {
                        throw new Exception("ルート要素がありません");
                    }
                    targetObject.InternalizeFrom(xEle);
                }
            }
        }
    }
}
