/*
 * Helpers for building and reading XmlDocument trees and for moving IXmlConvert objects to and
 * from files. Building helpers add child elements under any node, taking the owner document from
 * the node itself when it is the document; reading helpers return null or an empty string when a
 * node, child or attribute is absent. EntityToXmlFile creates nested root elements from a slash
 * path and lets the entity write beneath them, while EntityFromXmlFile selects a path and lets a
 * new entity read from it; both turn any exception into null or false.
 */
using System;
using System.Xml;

namespace JalsaLia.Util.Xml
{
    /// <summary>
    /// XmlDocument の組み立てと読み出し、IXmlConvert のファイル保存
    /// </summary>
    public static class XmlCvtUtility
    {
        public static XmlDocument CreateDocument()
        {
            var doc = new XmlDocument();
            // The declaration is the first child, so elements added later follow it and Save
            // writes utf-8 in the header.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            return doc;
        }

        /// <summary>
        /// 子要素を追加して返す
        /// </summary>
        public static XmlElement AddElement(this XmlNode nd, string name)
        {
            // A document's OwnerDocument is null, so the node itself is used when it is the
            // document.
            XmlDocument doc = nd as XmlDocument ?? nd.OwnerDocument;
            XmlElement e = doc.CreateElement(name);
            nd.AppendChild(e);
            return e;
        }

        /// <summary>
        /// 値を持つ子要素を追加して返す
        /// </summary>
        public static XmlElement AddElementValue(XmlNode nd, string name, string value)
        {
            XmlElement e = AddElement(nd, name);
            // A null value is stored as empty text, giving an empty element.
            e.InnerText = value ?? string.Empty;
            return e;
        }

        /// <summary>
        /// 名前の子要素。nd が null か子が無ければ null。
        /// </summary>
        public static XmlNode GetElement(XmlNode nd, string name)
        {
            // The XmlNode indexer returns the first child element with this name, or null.
            return nd == null ? null : nd[name];
        }

        /// <summary>
        /// 名前の子要素の値。nd が null か子が無ければ空文字。
        /// </summary>
        public static string GetElementValue(XmlNode nd, string name)
        {
            XmlNode e = GetElement(nd, name);
            // InnerText joins the text of all descendants, not only the element's own text.
            return e == null ? string.Empty : e.InnerText;
        }

        /// <summary>
        /// The cast throws InvalidCastException when nd is not an element, including when it is the
        /// document.
        /// </summary>
        public static void AddAttributeValue(XmlNode nd, string name, string value)
        {
            ((XmlElement)nd).SetAttribute(name, value);
        }

        /// <summary>
        /// 属性の値。要素でないか属性が無ければ空文字。
        /// </summary>
        public static string GetAttributeValue(XmlNode nd, string name)
        {
            var e = nd as XmlElement;
            // GetAttribute returns an empty string for a missing attribute, so a missing attribute
            // and an empty one look the same.
            return e == null ? string.Empty : e.GetAttribute(name);
        }

        /// <summary>
        /// XPath で選んだノードの文字列。無ければ空文字。
        /// </summary>
        public static string GetXPathStringValue(this XmlNode nd, string xpath)
        {
            // The XPath is evaluated relative to nd, and only the first match is used.
            XmlNode n = nd.SelectSingleNode(xpath);
            return n == null ? string.Empty : n.InnerText;
        }

        public static XmlElement AppendNewChildElement(this XmlNode nd, string name)
        {
            return AddElement(nd, name);
        }

        public static XmlElement AppendNewChildElement(this XmlNode nd, string name, string value)
        {
            return AddElementValue(nd, name, value);
        }

        /// <summary>
        /// ファイルを読み、rootPath の要素から entity を作る。失敗すれば null。
        /// </summary>
        public static T EntityFromXmlFile<T>(string fileName, string rootPath) where T : class, IXmlConvert, new()
        {
            try
            {
                var doc = new XmlDocument();
                doc.Load(fileName);
                // rootPath is an XPath such as /sync/stafflist, matched from the document node.
                XmlNode nd = doc.SelectSingleNode(rootPath);
                if (nd == null)
                {
                    return null;
                }
                T entity = new T();
                entity.FromXml(nd);
                return entity;
            }
            catch (Exception)
            {
                // A missing file, malformed XML, a bad XPath or an exception in FromXml all return
                // null, the same as a missing root.
                return null;
            }
        }

        /// <summary>
        /// rootPath ("/sync/stafflist" など) の要素を作って entity を書き、ファイルに保存する。失敗すれば false。
        /// </summary>
        public static bool EntityToXmlFile<T>(string fileName, string rootPath, T entity) where T : IXmlConvert
        {
            try
            {
                XmlDocument doc = CreateDocument();
                XmlNode nd = doc;
                // /sync/stafflist splits into sync and stafflist, giving a sync element that holds
                // a stafflist element, and the entity writes under stafflist; empty pieces from
                // leading or doubled slashes are dropped.
                foreach (string name in rootPath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    nd = AddElement(nd, name);
                }
                entity.ToXml(nd);
                // Save overwrites an existing file, and a failure in ToXml happens before anything
                // is written.
                doc.Save(fileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
