/*
 * Wraps a link element that refers to another element by ID through its id child, and
 * FamilyAccessor uses it for its spouse and child lists. LinkItem resolves the reference by
 * searching the whole document, while assigning LinkItem only copies the target's ElementId.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace JalsaLia.ExternalAccess.XmlAccessor.DoCmd
{
    /// <summary>
    /// リンクのXmlアクセッサです。
    /// </summary>
    /// <typeparam name="T">要素アクセッサの型</typeparam>
    public class LinkItemAccessor<T> : ElementAccessor where T : ElementAccessor, new()
    {
        /// <summary>
        /// ルート要素の名前です。
        /// </summary>
        public const string Root_Element_Name = "link";

        /// <summary>
        /// 子要素の「ID」の名前です。
        /// </summary>
        private const string Child_Element_ID = "id";

        #region コンストラクタ

        /// <summary>
        /// リンクのXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        public LinkItemAccessor() { }

        /// <summary>
        /// リンクのXmlアクセッサのインスタンスを初期化します。
        /// </summary>
        /// <param name="element">要素</param>
        public LinkItemAccessor(XElement element) : base(element) { }

        #endregion

        /// <summary>
        /// ルート要素の名前を取得します。
        /// </summary>
        /// <returns>ルート要素の名前</returns>
        public override string GetRootElementName()
        {
            return Root_Element_Name;
        }

        /// <summary>
        /// 「ID」の値を取得または設定します。
        /// </summary>
        public string LinkId
        {
            get { return GetElementStringValue(Child_Element_ID); }
            set { SetElementValue(Child_Element_ID, value); }
        }

        /// <summary>
        /// リンク要素を取得または設定します。
        /// </summary>
        public T LinkItem
        {
            get
            {
                var root = FindXmlRoot();
                // Every descendant of the XML root is scanned for an Attribute_Element_Id
                // attribute equal to LinkId. The element name is not checked against T, so the
                // first element carrying that ID is used.
                var elements = root.Descendants().Where(el => (string)el.Attribute(Attribute_Element_Id) == LinkId);
                if (elements != null && elements.Count() > 0)
                {
                    // A new T wraps the match on every read, so callers never share a cached
                    // wrapper; when nothing matches, null is returned.
                    var item = new T();
                    item.XmlContent = elements.First();
                    return item;
                }
                return null;
            }
            set
            {
                // Only the ID is stored, and the target is not added to the document; a null value
                // throws here when ElementId is read.
                LinkId = value.ElementId;
            }
        }
    }
}
