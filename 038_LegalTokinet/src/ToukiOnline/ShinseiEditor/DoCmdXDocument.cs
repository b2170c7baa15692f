/*
 * Holds an XDocument read from disk and gives access to the Request and Result child elements of
 * its root, plus the Result's Status element read as a number. Load must run before the other
 * members are useful. Until then Request and Result return null and ResultStatus returns -1. Save
 * writes the held document back out.
 */
using JalsaLia.Util.Logging;
using System;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Legal.Tokinet.ToukiOnline.ShinseiEditor
{
    public class DoCmdXDocument
    {
        private XDocument xDocument;

        public XElement Request
        {
            get
            {
                if (XDocument == null)
                {
                    return null;
                }
                return XDocument.Root.Element("Request");
            }
        }

        public XElement Result
        {
            get
            {
                if (XDocument == null)
                {
                    return null;
                }
                return XDocument.Root.Element("Result");
            }
        }

        /// <summary>
        /// Gives -1 when there is no document, no Result, no Status, or when the Status text is not
        /// a valid Int64. For example, "abc" gives -1 and "200" gives 200.
        /// </summary>
        public long ResultStatus
        {
            get
            {
                var result = Result;
                if (result != null)
                {
                    var st = result.Element("Status");
                    if (st != null)
                    {
                        long l = 0;
                        if (Int64.TryParse(st.Value.ToString(), out l))
                        {
                            return l;
                        }
                    }
                }
                return -1;
            }
        }

        public XDocument XDocument
        {
            get
            {
                return xDocument;
            }
        }


        /// <summary>
        /// Needs a prior Load, because the held document is null until then.
        /// </summary>
        public void Save(string path)
        {
            XDocument.Save(path);
        }

        public void Load(string path)
        {
            xDocument = XDocument.Load(path);
        }
    }
}
