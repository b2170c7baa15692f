/*
 * Base for typed wrappers around one XElement. Each subclass names its root element, and the base
 * either creates an empty element with that name or adopts a given element after checking its
 * name. Subclass properties go through the protected helpers, which read and write direct children
 * of the wrapped element. Changes therefore land in the same tree that any other holder of that
 * element sees.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace JalsaLia.ExternalAccess.XmlAccessor
{
    /// <summary>
    /// 単体エレメント用XMLアクセス抽象クラス
    /// </summary>
    public abstract class ElementAccessor
    {
        #region Private定数

        /// <summary>子エレメント定義 Original</summary>
        private const string Child_Element_Original = "original";

        /// <summary>属性定義 elementId</summary>
        public const string Attribute_Element_Id = "elementId";

        #endregion

        /// <summary>管理対象のXMLオブジェクト</summary>
        private XElement _xmlContent;

        /// <summary>ルートエレメント名を取得する抽象メソッド</summary>
        /// <returns></returns>
        public abstract string GetRootElementName();

        #region Publicコンストラクタ

        /// <summary>コンストラクタ</summary>
        /// <remarks>新規にXMLデータを生成する場合</remarks>
        public ElementAccessor()
        {
            // Calls the abstract GetRootElementName from the base constructor, before any subclass
            // constructor body has run. This works because the subclasses shown return a constant.
            _xmlContent = new XElement(GetRootElementName());
        }

        /// <summary>
        /// XMLデータを参照設定して生成するコンストラクタ
        /// </summary>
        /// <param name="element">操作対象XML</param>
        public ElementAccessor(XElement element)
        {
            // The element's full name, namespace included, must equal the root name exactly. A
            // namespaced or differently cased root throws ArgumentException, and a null element
            // throws NullReferenceException on Name.
            if (!(GetRootElementName().Equals(element.Name.ToString())))
            {
                throw new ArgumentException();
            }
            // The element is kept by reference, not copied, so edits made through this accessor
            // change the caller's tree.
            _xmlContent = element;
        }

        #endregion

        #region Public参照プロパティ

        /// <summary>子エレメント original</summary>
        public XElement Original
        {
            get
            {
                // Returns the original wrapper element itself, whose content is what the setter
                // received, or null when no such child exists.
                return GetElement(Child_Element_Original);
            }
            set
            {
                // Any existing original child is removed first, so at most one remains. The new
                // wrapper is appended after the other children, and a null value leaves it empty.
                XElement element = GetElement(Child_Element_Original);
                if (element != null)
                {
                    element.Remove();
                }
                element = new XElement(Child_Element_Original, value);
                XmlContent.Add(element);
            }
        }

        /// <summary>属性 elementId</summary>
        public string ElementId
        {
            get
            {
                // The explicit string cast yields null when elementId is absent.
                return (string)_xmlContent.Attribute(Attribute_Element_Id);
            }
            set
            {
                // SetAttributeValue with null removes the attribute.
                _xmlContent.SetAttributeValue(Attribute_Element_Id, value);
            }
        }

        /// <summary>操作対象XMLオブジェクト</summary>
        public XElement XmlContent
        {
            get
            {
                return _xmlContent;
            }
            internal set
            {
                _xmlContent = value;
            }
        }
        #endregion

        #region Internal メソッド

        /// <summary>操作対象XMLオブジェクトの親ルート要素を取得する</summary>
        /// <returns>親ルート要素</returns>
        internal XElement FindXmlRoot()
        {
            return FindXmlRootImpl(_xmlContent);
        }

        #endregion

        #region PrivateメソッドMethod

        /// <summary>親ルート要素を取得する</summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private XElement FindXmlRootImpl(XElement element)
        {
            // Follows Parent links upward; an element with no parent is its own root. The
            // recursion depth equals the element's nesting depth.
            if (element.Parent == null)
            {
                return element;
            }
            return FindXmlRootImpl(element.Parent);
        }

        #endregion

        #region Protectedメソッド

        /// <summary>エレメントを取得する</summary>
        /// <param name="elementName">エレメント名</param>
        /// <returns>選択したエレメント</returns>
        protected XElement GetElement(string elementName)
        {
            return _xmlContent.Element(elementName);
        }

        /// <summary>エレメントを作成する</summary>
        /// <param name="elementName">エレメント名</param>
        /// <returns>作成したエレメント</returns>
        protected XElement CreateElement(string elementName)
        {
            // Returns the first existing child with that name instead of adding a second one. An
            // empty child is appended only when none exists.
            XElement element = GetElement(elementName);
            if (element != null)
            {
                return element;
            }
            element = new XElement(elementName);
            _xmlContent.Add(element);
            return element;
        }

        /// <summary>エレメントの値を設定する</summary>
        /// <param name="elementName">エレメント名</param>
        /// <param name="value">設定値</param>
        protected void SetElementValue(string elementName, object value)
        {
            // XElement.SetElementValue updates the first matching child, adds one if it is
            // missing, and removes it when value is null.
            _xmlContent.SetElementValue(elementName, value);
        }

        /// <summary>
        /// The typed getters hand the child name to extension methods from JalsaLia.Util.Xml on the
        /// wrapped element.
        /// </summary>
        protected string GetElementStringValue(string elementName)
        {
            return _xmlContent.GetStringValue(elementName);
        }

        protected long? GetElementLongValue(string elementName)
        {
            return _xmlContent.GetNullableInt64Value(elementName);
        }

        protected DateTime? GetElementDateTimeValue(string elementName)
        {
            return _xmlContent.GetNullableDateTimeValue(elementName);
        }

        protected decimal? GetElementDecimalValue(string elementName)
        {
            return _xmlContent.GetNullableDecimalValue(elementName);
        }

        protected bool? GetElementBoolValue(string elementName)
        {
            return _xmlContent.GetNullableBoolValue(elementName);
        }

        #endregion
    }
}
