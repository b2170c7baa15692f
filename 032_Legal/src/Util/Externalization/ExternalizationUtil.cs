/*
 * Connects IXStreamable objects to XML files and streams. Writing opens an XmlExternalizeStream,
 * creates one root element named by the caller, and lets the object add its children through the
 * ExternalizeElement extension overloads, one child element per value. Reading opens an
 * XmlInternalizeStream, takes the first element as the root whatever its name, and lets the object
 * call ParseFrom, which hands each child element to a callback until none remain. The using blocks
 * dispose each element before the stream that encloses it, and element names must match between
 * the writing side and the reading side.
 */
using System;
using System.Xml;
using JalsaLia.Util.IO;
using System.IO;

namespace Legal.Util.Externalization
{
    /// <summary>
    /// 要素を外部化するための統一的操作クラス
    /// </summary>
    public static class ExternalizationUtil
    {

        #region ファイル入出力

        /// <summary>
        /// 指定の externalize 可能なオブジェクトの内容を外部ＸＭＬファイルに保存する。
        /// </summary>
        /// <param name="targetObject">外部化するオブジェクト</param>
        /// <param name="fileName">保存先のXMLファイル名</param>
        /// <param name="rootElementName">Xmlのルート名</param>
        /// <param name="indent">インデントを含むならばtrue, インデントなしならfalse</param>
        public static void ExternalizeXmlTo(this IXStreamable targetObject, string fileName, string rootElementName, bool indent)
        {
            // The output stream is disposed only after the nested writer has finished. The indent
            // flag just chooses between tab indentation and the writer's default settings.
            using (Stream sout = IOUtils.GetOutputStream(fileName))
            {
                if (indent)
                {
                    ExternalizeXmlToWithIndent(targetObject, sout, rootElementName);
                }
                else
                {
                    ExternalizeXmlTo(targetObject, sout, rootElementName);
                }
            }
        }

        public static void ExternalizeXmlToWithIndent(IXStreamable targetObject, Stream outputStream, string rootElementName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Each nesting level is indented with one tab character.
            settings.Indent = true;
            settings.IndentChars = "\t";
            using (XmlExternalizeStream es = new XmlExternalizeStream(outputStream, settings))
            {
                using (IXExternalizeStreamElement rele = es.CreateElement(rootElementName))
                {
                    targetObject.ExternalizeTo(rele);
                }
            }
        }

        public static void ExternalizeXmlTo(IXStreamable targetObject, Stream outputStream, string rootElementName)
        {
            using (XmlExternalizeStream es = new XmlExternalizeStream(outputStream))
            {
                using (IXExternalizeStreamElement rele = es.CreateElement(rootElementName))
                {
                    targetObject.ExternalizeTo(rele);
                }
            }
        }

        public static void InternalizeXmlFrom(string fileName, IXStreamable targetObject)
        {
            // Opens the file through IOUtils and reads it with the stream overload; the using
            // block closes the stream even if parsing throws.
            using (Stream stream = IOUtils.GetInputStream(fileName))
            {
                InternalizeXmlFrom(stream, targetObject);
            }
        }

        /// <summary>
        /// データを復元するため XMLファイルから .NET オブジェクトを読みだす。ルート要素名はIgnore.
        /// </summary>
        /// <param name="targetObject">復元するターゲットオブジェクト</param>
        public static void InternalizeXmlFrom(Stream inputStream, IXStreamable targetObject)
        {
            using (XmlInternalizeStream xis = new XmlInternalizeStream(inputStream))
            {
                using (IXInternalizeStreamElement rele = xis.ReadElement())
                {
                    // Input with no element at all throws here; the root's name is never compared
                    // with anything.
                    if (rele == null)
                    {
                        throw new Exception("ルート要素がありません");
                    }
                    targetObject.InternalizeFrom(rele);
                }
            }
        }
        #endregion

        #region 外部化ユーティリティ
        /// <summary>
        /// 文字列を外部化する
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="elementName">ターゲット名</param>
        /// <param name="value">ターゲット値</param>
        public static void ExternalizeElement(this IXExternalizeStreamElement target, string elementName, string value)
        {
            using (IXExternalizeStreamElement es = target.CreateElement(elementName))
            {
                es.WriteString(value);
            }
        }

        /// <summary>
        /// bool値を外部化する
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="elementName">ターゲット名</param>
        /// <param name="value">ターゲット値</param>
        public static void ExternalizeElement(this IXExternalizeStreamElement target, string elementName, bool value)
        {
            using (IXExternalizeStreamElement es = target.CreateElement(elementName))
            {
                es.WriteBool(value);
            }
        }

        /// <summary>
        /// IXStreamableインターフェイスを持つオブジェクトを外部化する。
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="elementName">ターゲット名</param>
        /// <param name="value">値</param>
        public static void ExternalizeElement(this IXExternalizeStreamElement target, string elementName, IXStreamable value)
        {
            // A null object writes no element at all, so when reading, the callback never sees
            // that name and the property keeps whatever value it had before parsing.
            if (value == null)
                return;

            using (IXExternalizeStreamElement es = target.CreateElement(elementName))
            {
                value.ExternalizeTo(es);
            }
        }

        /// <summary>
        /// 列挙値を外部化する
        /// </summary>
        /// <param name="target">対象</param>
        /// <param name="elementName">名前</param>
        /// <param name="value">値</param>
        public static void ExternalizeElement(this IXExternalizeStreamElement target, string elementName, Enum value)
        {
            using (IXExternalizeStreamElement es = target.CreateElement(elementName))
            {
                // An enum is stored by the name from ToString; for example, Miseikyuu becomes the
                // text "Miseikyuu", and ReadFromEnumString turns it back into the value.
                es.WriteString(value.ToString());
            }
        }
        #endregion

        #region 列挙値のパースのためのユーティリティ
        /// <summary>
        /// 内部化中の要素から、列挙値としてパースを試みて、できないならdefaultValueを戻す
        /// </summary>
        /// <typeparam name="EnumT">列挙型</typeparam>
        /// <param name="es">パース元</param>
        /// <param name="defaultValue">失敗の時戻す値</param>
        /// <returns>パース結果</returns>
        public static EnumT ReadFromEnumString<EnumT>(this IXInternalizeStreamElement es, EnumT defaultValue)
        {
            try
            {
                string val = es.ReadString();
                // Parsing ignores case and also accepts numeric text, which Enum.Parse converts
                // even when no member has that value. Any failure, including one thrown by
                // ReadString, returns defaultValue.
                return (EnumT)Enum.Parse(typeof(EnumT), val, true);
            }
            catch
            {
                return defaultValue;
            }
        }

        #endregion

        #region 外部化状態のparse
        /// <summary>
        /// デリゲートでのパース用call backのfunction type
        /// </summary>
        /// <param name="es"></param>
        public delegate void ParseFromCallback(IXInternalizeStreamElement es);

        /// <summary>
        /// 指定の内部化要素ストリームの子要素を順に読み、要素ごとにcallbackを呼ぶ
        /// </summary>
        /// <param name="source"></param>
        /// <param name="cb"></param>
        public static void ParseFrom(this IXInternalizeStreamElement source, ExternalizationUtil.ParseFromCallback cb)
        {
            // Loops until ReadElement returns null, meaning there are no more child elements. Each
            // child is disposed after its callback returns and before the next child is read, so
            // the callback must finish with sub before returning and must not keep it.
            for ( ;;)
            {
                using (IXInternalizeStreamElement sub = source.ReadElement())
                {
                    if (sub == null)
                        break;

                    cb(sub);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// XML入力ストリーム。
    /// </summary>
    public class XmlInternalizeStream : XmlInternalizeStreamBase
    {
        /// <summary>
        /// 入力ストリーム
        /// </summary>
        /// <param name="inputStream">入力ストリーム</param>
        public XmlInternalizeStream(Stream inputStream)
        {
            XmlReaderSettings xSettings = new XmlReaderSettings();
            // Uses default XmlReaderSettings; the second constructor lets a caller pass its own
            // settings.
            Open(inputStream, xSettings);
        }

        public XmlInternalizeStream(Stream inputStream, XmlReaderSettings xSettings)
        {
            Open(inputStream, xSettings);
        }

        private void Open(Stream inputStream, XmlReaderSettings xSettings)
        {
            // Stores the reader in the base class's xReader; every element read from this stream
            // works on this same reader.
            this.xReader = XmlReader.Create(inputStream, xSettings);
        }
    }

    /// <summary>
    /// XML入力ストリーム要素
    /// </summary>
    class XmlInternalizeStreamElement : XmlInternalizeStreamBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="reader">XMLReader</param>
        public XmlInternalizeStreamElement(XmlReader reader)
        {
            // An element shares its parent's reader rather than opening a new one, so reading
            // through one element moves the position for all of them.
            this.xReader = reader;

            // When MoveToNextElement finds an element, its local name, without any namespace
            // prefix, becomes elementName; otherwise elementName is not assigned here.
            if (MoveToNextElement())
            {
                elementName = xReader.LocalName;
            }
        }
    }



}
