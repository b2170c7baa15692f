/*
 * Null-tolerant helpers over the WinForms HtmlDocument and HtmlElement wrappers that page classes
 * use to find forms, inputs, buttons and links, read and write attributes, drive checkboxes and
 * select options, simulate clicks, and serialize the live DOM to a stream or file. Most getters
 * return null, false or -1 for a null document or element instead of throwing. The checkbox and
 * option helpers treat an attribute value of "true" as set. ClickOrOnClick chooses between a
 * native click and raising onclick, depending on whether the element carries an onclick attribute.
 */
namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    using System;
    using System.Windows.Forms;
    using System.IO;
    using JalsaLia.Util.IO;

    internal static class HtUtil
    {
        public const string TN_input = "input";
        public const string TN_a = "a";
        public const string TN_img = "img";
        public const string TN_button = "button";

        public static bool EqualsName(HtmlElement element, string compareName)
        {
            if (element == null)
                return false;
            // Compares the element's name property, ignoring case, and gives false rather than an
            // exception for a null element.
            return element.Name.Equals(compareName, StringComparison.OrdinalIgnoreCase);
        }

        public static HtmlElementCollection GetAnchorElements(HtmlDocument hdoc)
        {
            if (hdoc != null)
                return hdoc.GetElementsByTagName(HtUtil.TN_a);
            return null;
        }

        public static HtmlElementCollection GetInputElements(HtmlDocument hdoc)
        {
            if (hdoc != null)
                return hdoc.GetElementsByTagName(HtUtil.TN_input);
            return null;
        }
        public static HtmlElementCollection GetButtonElements(HtmlDocument hdoc)
        {
            if (hdoc != null)
                return hdoc.GetElementsByTagName(TN_button);
            return null;
        }
        /// <summary>
        /// Returns the first button whose trimmed inner text equals innerText exactly, with case
        /// counting. Null inner text is treated as empty so that Trim cannot throw.
        /// </summary>
        public static HtmlElement GetButtonElement(HtmlDocument hdoc, string innerText)
        {
            if (hdoc != null) {
                foreach (HtmlElement ele in hdoc.GetElementsByTagName(TN_button)) {
                    string txt = (ele.InnerText ?? string.Empty).Trim();
                    if (txt.Equals(innerText)) {
                        return ele;
                    }
                }
            }
            return null;
        }
        public static String GetAttrHRef(HtmlElement element)
        {
            if (element != null)
                return element.GetAttribute("href");
            return null;
        }
        public static String GetAttrTitle(HtmlElement element)
        {
            if (element != null)
                return element.GetAttribute("title");
            return null;
        }
        /// <summary>
        /// Returns the alt of the first img under the element only, without examining later images,
        /// and null when there is no img.
        /// </summary>
        public static String GetInnerImageAttrAlt(HtmlElement element)
        {
            if (element != null) {
                foreach (HtmlElement img in element.GetElementsByTagName(HtUtil.TN_img)) {
                    String val = img.GetAttribute("alt");
                    return val;
                }
            }
            return null;
        }
        public static String GetAttrAction(HtmlElement element)
        {
            if (element != null)
                return element.GetAttribute("action");
            return null;
        }
        public static String GetAttrValue(HtmlElement element)
        {
            if (element != null)
                return element.GetAttribute("value");
            return null;
        }
        public static void SetAttrValue(HtmlElement element, String value)
        {
            if (element != null)
                element.SetAttribute("value", value);
        }
        public static String GetAttrType(HtmlElement element)
        {
            if (element != null)
                return element.GetAttribute("type");
            return null;
        }
        /// <summary>
        /// True only when the type attribute equals submit, ignoring case, so "SUBMIT" counts but a
        /// missing type does not.
        /// </summary>
        public static bool IsSubmitButton(HtmlElement element)
        {
            if (element != null) {
                String t = GetAttrType(element);
                if (!String.IsNullOrEmpty(t) && t.Equals("submit", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
        public static HtmlElementCollection GetButtonElements(HtmlElement element)
        {
            if (element != null)
                return element.GetElementsByTagName(TN_button);
            return null;
        }
        public static HtmlElementCollection GetInputElements(HtmlElement element)
        {
            if (element != null)
                return element.GetElementsByTagName(TN_input);
            return null;
        }
        /// <summary>
        /// Reads checked through GetAttribute and accepts only the string true, ignoring case. Any
        /// exception from the DOM is swallowed and reported as unchecked.
        /// </summary>
        public static bool GetElementChecked(HtmlElement element)
        {
            if (element != null) {
                try {
                    String val = element.GetAttribute("checked");
                    if ("true".Equals(val, StringComparison.OrdinalIgnoreCase)) {
                        return true;
                    }
                }
                catch {
                }
            }
            return false;
        }
        public static void SetElementChecked(HtmlElement element, bool bCheck)
        {
            if (element != null) {
                String val = (bCheck) ? "true" : "false";
                element.SetAttribute("checked", val);
            }
        }
        /// <summary>
        /// Returns the zero-based position of the first option whose inner text equals value,
        /// ignoring case. It returns -1 when value is null or empty or when nothing matches; for
        /// example, options A, B, C with value "b" give 1.
        /// </summary>
        public static int FindSelectOptionIdx(HtmlElement element, String value)
        {
            if (!String.IsNullOrEmpty(value)) {
                HtmlElementCollection nodes = element.GetElementsByTagName("option");
                for (int i = 0; i < nodes.Count; i++) {
                    if (value.Equals(nodes[i].InnerText, StringComparison.OrdinalIgnoreCase))
                        return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Scans the options in document order and returns the index of the first one whose
        /// selected attribute reads true. An error on one option is swallowed so the scan goes on,
        /// and -1 means no option is selected.
        /// </summary>
        public static int GetSelectedOptionIdx(HtmlElement element)
        {
            HtmlElementCollection nodes = element.GetElementsByTagName("option");
            for (int i = 0; i < nodes.Count; i++) {
                try {
                    string val = nodes[i].GetAttribute("selected");
                    if ("true".Equals(val, StringComparison.OrdinalIgnoreCase))
                        return i;
                }
                catch {
                }
            }
            return -1;
        }
        /// <summary>
        /// Looks the option up again using the index from GetSelectedOptionIdx and returns its
        /// inner HTML, or an empty string when nothing is selected.
        /// </summary>
        public static string GetSelectedOptionText(HtmlElement element)
        {
            int idx = GetSelectedOptionIdx(element);
            if (idx < 0)
                return string.Empty;
            HtmlElement node = element.GetElementsByTagName("option")[idx];
            return node.InnerHtml;
        }
        /// <summary>
        /// An element with a non-empty onclick attribute gets its onclick event raised instead of a
        /// native click. Any other element gets InvokeMember Click, which also covers the case
        /// where reading the attribute throws.
        /// </summary>
        public static void ClickOrOnClick(HtmlElement element)
        {
            if (element != null) {
                bool bInvokeClick = true;
                try {
                    String onclick = element.GetAttribute("onclick");
                    if (!String.IsNullOrEmpty(onclick))
                        bInvokeClick = false;
                }
                catch {
                }

                if (bInvokeClick) {
                    HtUtil.InvokeClick(element);
                }
                else {
                    HtUtil.RaiseOnClick(element);
                }
            }
        }
        public static void InvokeClick(HtmlElement element)
        {
            if (element != null)
                element.InvokeMember("Click");
        }
        public static void RaiseOnClick(HtmlElement element)
        {
            if (element != null)
                element.RaiseEvent("onclick");
        }
        public static void RaiseOnChange(HtmlElement element)
        {
            if (element != null)
                element.RaiseEvent("onChange");
        }
        /// <summary>
        /// Saves the underlying document through its IPersistStreamInit interface into a memory
        /// buffer and returns a read-only stream over exactly the bytes written. Returns null when
        /// the DOM object does not expose that interface.
        /// </summary>
        public static Stream GetDocumentOutputStream(HtmlDocument hdoc)
        {
            UnsafeNativeMethods.IPersistStreamInit psi = hdoc.DomDocument as UnsafeNativeMethods.IPersistStreamInit;
            if (psi == null)
                return null;
            MemoryStream ms = new MemoryStream();
            UnsafeNativeMethods.IStream stm = new UnsafeNativeMethods.ComStreamFromDataStream(ms);
            psi.Save(stm, false);
            // GetBuffer can be longer than the data, so the length limits the view to what Save
            // wrote.
            return new MemoryStream(ms.GetBuffer(), 0, (int)ms.Length, false);
        }
        /// <summary>
        /// Copies the serialized document into the stream IOUtils opens for filePath, and disposes
        /// both streams afterwards.
        /// </summary>
        public static void SaveDocument(HtmlDocument hdoc, String filePath)
        {
            using (Stream inStream = GetDocumentOutputStream(hdoc))
            using (Stream oStream = IOUtils.GetOutputStream(filePath))
                IOUtils.CopyStream(inStream, oStream);
        }
    }
}
