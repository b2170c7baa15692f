/*
 * Reads and writes element values in an XDocument by path. The getters return an empty string
 * instead of failing. SetXPathValue first builds any missing elements along the path through
 * CreateXPathElement, then assigns the value. It can keep an existing value when the new one is
 * empty.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;

namespace JalsaLia.QUABEVIK.ToukiJoho.Util
{
    /// <summary>
    /// 登記情報事務所のXML取扱ユーティリティクラスです。
    /// </summary>
    class ToukiJohoXLinqUtil
    {
        /// <summary>
        /// Each access builds a new object, and no state is shared between them.
        /// </summary>
        public static ToukiJohoXLinqUtil Instance
        {
            get
            {
                var inst = new ToukiJohoXLinqUtil();
                return inst;
            }
        }

        /// <summary>
        /// XDocument対象のXパスを指定して、値を取得
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public string GetXPathValue(XDocument doc, string xpath)
        {
            try
            {
                // A malformed XPath throws and is caught, so it reads the same as a missing
                // element or an empty one: an empty string.
                var ele = doc.XPathSelectElement(xpath);

                if (ele != null) return ele.Value;
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Element対象のXパスを指定して、値を取得
        /// </summary>
        /// <param name="element"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public string GetXPathValue(XElement element, string xpath)
        {
            try
            {
                var ele = element.XPathSelectElement(xpath);

                if (ele != null) return ele.Value;
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Xpath要素を作成します
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public XElement CreateXPathElement(XDocument doc, string xpath)
        {
            // 既にあったら返却
            if (doc.XPathSelectElement(xpath) != null)
            {
                // The path is evaluated as XPath for this check. The creation below, however,
                // treats it only as element names separated by '/'.
                return doc.XPathSelectElement(xpath);
            }

            // Empty segments from a leading or doubled '/' are skipped, so "/Root/A/B" walks Root,
            // then A, then B. A path with no names returns null.
            string[] paths = xpath.Split('/');
            XElement element = null;

            foreach (var item in paths)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    if (element == null)
                    {
                        // The first name is the document root. If the document already has a root
                        // with another name, adding a second root throws.
                        if (doc.Element(item) == null)
                        {
                            doc.Add(new XElement(item));
                        }
                        element = doc.Element(item);
                    }
                    else
                    {
                        // Only the first child with the given name is followed, so an existing
                        // element of that name is never duplicated.
                        if (element.Element(item) == null)
                        {
                            element.Add(new XElement(item));
                        }
                        element = element.Element(item);
                    }
                }
            }
            return element;
        }

        /// <summary>
        /// XDocument対象のXパスを指定して、値をセットする
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpath"></param>
        /// <param name="value"></param>
        public void SetXPathValue(XDocument doc, string xpath, string value)
        {
            SetXPathValue(doc, xpath, value, false);
        }

        /// <summary>
        /// XDocument対象のXパスを指定して、値をセットする
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpath"></param>
        /// <param name="value"></param>
        /// <param name="isNullOverwrite"></param>
        public void SetXPathValue(XDocument doc, string xpath, string value,bool isNullOverwrite)
        {
            // 既にあったら値があるか、nullじゃない場合しか更新しない
            if (doc.XPathSelectElement(xpath) != null && !isNullOverwrite && string.IsNullOrEmpty(value))
            {
                // With isNullOverwrite false, a null or empty value never clears an existing
                // element. An empty value still creates a missing element.
                return;
            }

            try
            {
                var ele = CreateXPathElement(doc, xpath);

                // Errors from creation or assignment are swallowed, and the document keeps
                // whatever elements were already added.
                if (ele != null) ele.Value = value;
            }
            catch
            {
            }
        }
    }
}
