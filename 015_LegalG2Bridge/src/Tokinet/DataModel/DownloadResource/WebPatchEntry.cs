/*
 * Models one downloadable patch entry with app ID, kit ID, patch ID, publish time and URL, stored
 * as child elements of a single XML element. Load and SetXElementValues fill the properties from a
 * file or an element, and GetXElementValues and SaveTo write them back. File reads and writes go
 * through the LoadByTransactStream and SaveByTransactStream helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.Util.Xml;
using System.IO;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    public class WebPatchEntry
    {
        public string AppID { get; set; }
        public string KitID { get; set; }
        public string PatchID { get; set; }
        public DateTime Published { get; set; }
        public string Url { get; set; }

        public void Load(string fPath)
        {
            System.Xml.Linq.XElement eRoot = LXLinqExtentions.LoadByTransactStream(fPath);
            this.SetXElementValues(eRoot);
        }

        public void SetXElementValues(System.Xml.Linq.XElement eRoot)
        {
            this.AppID = eRoot.GetStringValue("AppID");
            this.KitID = eRoot.GetStringValue("KitID");
            this.PatchID = eRoot.GetStringValue("PatchID");
            // Published falls back to DateTime.MinValue when the element is missing or its value
            // cannot be read.
            this.Published = eRoot.GetDateTimeValue("Published", DateTime.MinValue);
            this.Url = eRoot.GetStringValue("Url");
        }

        public void SaveTo(string fPath)
        {
            XElement eRoot = new XElement("Entry", this.GetXElementValues());
            if (string.IsNullOrEmpty(fPath))
            {
                throw new ArgumentNullException("fPath");
            }
            // The parent directory is created first so the save does not fail on a path that does
            // not exist yet.
            string basePath = Path.GetDirectoryName(fPath);
            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            eRoot.SaveByTransactStream(fPath);
        }

        /// <summary>
        /// Returns the children as an object array so SaveTo can pass them directly as the content
        /// of an "Entry" element.
        /// </summary>
        public object[] GetXElementValues()
        {
            List<XElement> elements = new List<XElement>();
            elements.Add(new XElement("AppID", this.AppID));
            elements.Add(new XElement("KitID", this.KitID));
            elements.Add(new XElement("PatchID", this.PatchID));
            elements.Add(new XElement("Published", this.Published));
            elements.Add(new XElement("Url", this.Url));

            return elements.ToArray();
        }
    }
}
