/*
 * Loads a patch feed file and turns each Entries/Entry element under its root into a
 * WebPatchEntry, in document order, using WebPatchEntry.SetXElementValues.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.G2Bridge.Tokinet.DataModel.DownloadResource
{
    internal class WebPatchFeed
    {
        private List<WebPatchEntry> _entries;

        /// <summary>
        /// ファイルから生成
        /// </summary>
        /// <param name="file">ファイルパス</param>
        public WebPatchFeed(string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentNullException("FilePath");
            }
            XElement xRoot = LXLinqExtentions.LoadByTransactStream(file);
            this.SetXElementValues(xRoot);
        }

        public void SetXElementValues(XElement root)
        {
            // The list is rebuilt on each call; when the Entries element is missing, the result is
            // an empty list rather than null.
            _entries = new List<WebPatchEntry>();
            XElement eEntries = root.Element("Entries");
            if (eEntries != null)
            {
                foreach (XElement eEntry in eEntries.Elements("Entry"))
                {
                    WebPatchEntry entry = new WebPatchEntry();
                    entry.SetXElementValues(eEntry);
                    _entries.Add(entry);
                }
            }
        }

        public List<WebPatchEntry> Entries
        {
            get
            {
                // Returns the internal list itself, so changes made by a caller change the feed's
                // entries.
                return _entries;
            }
        }
    }
}
