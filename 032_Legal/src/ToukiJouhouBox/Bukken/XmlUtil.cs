/*
 * Extension helpers for XElement that read a child element's text and read or set a "disable"
 * attribute, each tolerating a null element.
 */
using System;
using System.Xml.Linq;

namespace Legal.ToukiJouhouBox.Bukken
{
    internal static class XmlUtil
    {
        public static string GetElementValue(this XElement element, string name)
        {
            // A missing element or child gives an empty string, never null.
            string returnValue = string.Empty;

            if (element != null)
            {
                XElement childElement = element.Element(name);

                if (childElement != null)
                {
                    returnValue = childElement.Value;
                }
            }

            return returnValue;
        }

        public static bool GetDisableAttr(this XElement element)
        {
            if (element != null)
            {
                try
                {
                    XAttribute attr = element.Attribute("disable");

                    if (attr != null)
                    {
                        string v = attr.Value;

                        // bool.Parse accepts "true" or "false" in any case; any other value
                        // throws, the exception is caught, and the method returns false.
                        return bool.Parse(v);
                    }
                }
                catch
                {

                }
            }

            return false;
        }

        public static void SetDisableTrue(this XElement element)
        {
            if (element != null)
            {
                // Writes "true", which GetDisableAttr reads back as true.
                element.Add(new XAttribute("disable", "true"));
            }
        }
    }
}
