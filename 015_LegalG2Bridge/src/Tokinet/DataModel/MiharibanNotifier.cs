/*
 * Reads and appends notification entries kept in one XML file at
 * G2ConnectionPath.MiharibanNotifyFilePath, each with a type, creator, message and append time.
 * Reading returns only entries appended after the start of today. Appending reads the current file
 * through that same filter, adds the new entries and writes the whole list back, so entries from
 * earlier days are dropped on every write.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Legal.G2Bridge.G2ENV;
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;
using System.Xml.Linq;

#endregion

namespace Legal.G2Bridge.Tokinet.DataModel
{
    public static class MiharibanNotifier
    {
        /// <summary>
        /// Returns null when the file is missing or its XML has no root; otherwise an array of
        /// today's entries, possibly empty.
        /// </summary>
        public static MiharibanNotifyItem[] GetTodayItems()
        {
            var filePath = G2ConnectionPath.MiharibanNotifyFilePath;

            if (File.Exists(filePath))
            {
                using (var refstream = IOUtils.OpenTransactStream(filePath, IOUtils.TransactStreamMode.ReadOnly))
                {
                    var items = GetTodayItemsImpl(refstream);
                    if (items != null)
                    {
                        return items.ToArray();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Parses the Items/Item elements and keeps those whose AppendTime is later than midnight
        /// today. Any exception, such as malformed XML, a missing Items element or a NotifyType
        /// that Enum.Parse rejects, is swallowed, and the entries collected before it are returned.
        /// </summary>
        private static List<MiharibanNotifyItem> GetTodayItemsImpl(Stream stream)
        {
            var sourcelist = new List<MiharibanNotifyItem>();
            using (var reader = new StreamReader(stream))
            {
                try
                {
                    var doc = XDocument.Load(reader);
                    if (doc.Root == null)
                    {
                        return null;
                    }
                    foreach (var xitem in doc.Root.Element("Items").Elements("Item"))
                    {
                        var rep = new MiharibanNotifyItem
                        {
                            NotifyType = (MiharibanNotifyType) Enum.Parse(typeof (MiharibanNotifyType), xitem.GetStringValue("NotifyType")),
                            Creator = xitem.GetStringValue("Creator"),
                            Message = xitem.GetStringValue("Message"),
                            AppendTime = xitem.GetDateTimeValue("AppendTime", DateTime.MinValue)
                        };
                        // An Item without a readable AppendTime gets DateTime.MinValue and is
                        // never kept; an entry stamped exactly at midnight is excluded too, since
                        // the comparison is strict.
                        if (rep.AppendTime > DateTime.Today)
                        {
                            sourcelist.Add(rep);
                        }
                    }
                }
                catch {}
            }
            return sourcelist;
        }

        public static void AddItems(MiharibanNotifyItem[] items)
        {
            var filePath = G2ConnectionPath.MiharibanNotifyFilePath;

            using (var updatestream = IOUtils.OpenTransactStream(filePath, IOUtils.TransactStreamMode.Update))
            {
                AddItemsImpl(updatestream, items);
            }
        }
        public static void AddItem(MiharibanNotifyItem item)
        {
            AddItems(new List<MiharibanNotifyItem> {item}.ToArray());
        }

        /// <summary>
        /// AppendTime stays at DateTime.MinValue here, so AddItemsImpl stamps it with the current
        /// time.
        /// </summary>
        public static void AddItem(MiharibanNotifyType notifyType, string creator, string Message)
        {
            AddItem(new MiharibanNotifyItem {NotifyType = notifyType, Creator = creator, Message = Message});
        }



        /// <summary>
        /// The existing content is copied into a MemoryStream before parsing because
        /// GetTodayItemsImpl disposes its StreamReader, which would also close the update stream
        /// still needed for writing.
        /// </summary>
        private static void AddItemsImpl(Stream stream, MiharibanNotifyItem[] newitems)
        {
            List<MiharibanNotifyItem> sourcelist = null;
            using (var ms = new MemoryStream())
            {
                IOUtils.CopyStream(stream, ms);
                ms.Seek(0, SeekOrigin.Begin);
                sourcelist = GetTodayItemsImpl(ms);
            }

            if (sourcelist == null)
            {
                sourcelist = new List<MiharibanNotifyItem>();
            }

            foreach (var item in newitems)
            {
                // A caller-supplied AppendTime is kept even if it is not later than midnight
                // today; such an entry is written now but filtered out on the next read.
                if (item.AppendTime == DateTime.MinValue) item.AppendTime = DateTime.Now;
                sourcelist.Add(item);
            }

            // Rewinds so the new document overwrites the old one from the first byte, and records
            // the prior length for the check after writing.
            stream.Seek(0, SeekOrigin.Begin);
            long length = stream.Length;

            using (TextWriter writer = new StreamWriter(stream))
            {
                var xdoc = new XElement("MiharibanNotify", new XElement("Items", from rep in sourcelist
                    select new XElement("Item",
                        new XElement("NotifyType", rep.NotifyType),
                        new XElement("Creator", rep.Creator),
                        new XElement("Message", rep.Message),
                        new XElement("AppendTime", rep.AppendTime)
                        )
                    ));
                xdoc.Save(writer);

                // Cuts the stream at the write position so that bytes from a longer previous
                // document do not trail the new one.
                stream.SetLength(stream.Position);
                if (stream.Length == length)
                {
                    writer.WriteLine(" ");
                }
            }
        }
    }

    public class MiharibanNotifyItem
    {
        public MiharibanNotifyType NotifyType { get; set; }

        public string Creator { get; set; }

        public string Message { get; set; }

        public DateTime AppendTime { get; set; }
    }
}
