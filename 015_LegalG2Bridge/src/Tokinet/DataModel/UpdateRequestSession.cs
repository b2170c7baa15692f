/*
 * Holds one resource-update session, made of header flags, a list of update requests and a list of
 * their results, and stores it as XML under an UpdateResourceSession root. Load reads the header
 * and requests, LoadResult reads only the results, and Save writes all of them. Save adds the
 * Results element only when there are results. Each loader clears its own list first and swallows
 * every exception, so a malformed file leaves the list filled up to the bad entry rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Legal.G2Bridge.G2ENV;
using JalsaLia.Util.IO;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    /// 更新リクエストセッションを表す
    /// </summary>
    public class UpdateRequestSession
    {
        /// <summary>
        /// 更新完了時にセッションファイルを削除ならtrue
        /// </summary>
        public bool AutoDeleteSessionFile
        {
            get;
            set;
        }

        /// <summary>
        /// This value is only stored and round-tripped through the Header element; nothing in this
        /// class acts on it.
        /// </summary>
        public bool ShowResult
        {
            get;
            set;
        }

        private IntPtr _parentWindowHandle = IntPtr.Zero;
        public IntPtr ParentWindowHandle
        {
            get { return _parentWindowHandle; }
            set
            {
                _parentWindowHandle = value;
            }
        }

        private List<UpdateRequest> _requests = new List<UpdateRequest>();

        public List<UpdateRequest> Requests
        {
            get
            {
                return _requests;
            }
        }

        private List<UpdateResult> _results = new List<UpdateResult>();
        public List<UpdateResult> Results
        {
            get
            {
                return _results;
            }
        }
        #region Load

        /// <summary>
        /// セッション情報をロードします
        /// </summary>
        /// <param name="fileName"></param>
        public void Load(string fileName)
        {
            // A missing file is not an error: nothing is read, and the current requests and header
            // stay unchanged.
            if (File.Exists(fileName))
            {
                this.Load(IOUtils.GetInputStream(fileName));
            }
        }

        /// <summary>
        /// セッション情報をロードします
        /// </summary>
        /// <param name="stream"></param>
        public void Load(Stream stream)
        {
            // Disposing the reader also closes the passed stream, so the caller cannot reuse it
            // afterwards.
            using (StreamReader reader = new StreamReader(stream))
            {
                this.LoadFromTextReader(reader);
            }
        }

        private void LoadFromTextReader(TextReader textreader)
        {

            try
            {

                //既存のリストはクリアしておく
                this.Requests.Clear();

                XDocument doc = XDocument.Load(textreader);
                if (doc.Root == null)
                {
                    return;
                }

                XElement headerElement = doc.Root.Element("Header");
                // Without a Header element the three header properties keep their current values.
                // Inside it, the defaults passed for absent values are false and a zero handle.
                if (headerElement != null)
                {
                    this.AutoDeleteSessionFile = headerElement.GetBoolValue("AutoDeleteSessionFile", false);
                    this.ShowResult = headerElement.GetBoolValue("ShowResult", false);
                    // The handle is read as a 32-bit integer, matching how SaveToStreamImpl writes
                    // it.
                    this.ParentWindowHandle = new IntPtr(headerElement.GetInt32Value("ParentWindowHandle", IntPtr.Zero.ToInt32()));
                }

                // A missing Requests element throws here and is caught, which leaves Requests
                // empty but keeps the header values already applied.
                foreach (XElement reqWrapElement in doc.Root.Element("Requests").Elements("Request"))
                {
                    // Enum.Parse expects the names that SaveToStreamImpl writes. An unknown name
                    // throws, and the catch then ends the loop, so all later requests are dropped.
                    UpdateRequest req = new UpdateRequest()
                    {
                        ResourceType = (DownloadResourceType)Enum.Parse(typeof(DownloadResourceType), reqWrapElement.GetStringValue("ResourceType")),
                        UpdateTarget = (DownloadResourceUpdateTarget)Enum.Parse(typeof(DownloadResourceUpdateTarget), reqWrapElement.GetStringValue("UpdateTarget")),
                        UpdateMode = (DownloadResourceUpdateMode)Enum.Parse(typeof(DownloadResourceUpdateMode), reqWrapElement.GetStringValue("UpdateMode"))
                    };

                    this.Requests.Add(req);
                }

            }
            catch
            {

            }
        }
        #endregion

        #region Load

        /// <summary>
        /// リザルト情報をロードします
        /// </summary>
        /// <param name="fileName"></param>
        public void LoadResult(string fileName)
        {
            if (File.Exists(fileName))
            {
                // As with Load, nothing happens when the file is absent, so earlier results
                // remain.
                this.LoadResult(IOUtils.GetInputStream(fileName));
            }
        }

        /// <summary>
        /// リザルト情報をロードします
        /// </summary>
        /// <param name="stream"></param>
        public void LoadResult(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream))
            {
                this.LoadResultFromTextReader(reader);
            }
        }

        private void LoadResultFromTextReader(TextReader textreader)
        {

            try
            {

                //既存のリストはクリアしておく
                this.Results.Clear();

                // Only the Results list is cleared and read; the header and Requests are left
                // untouched.
                XDocument doc = XDocument.Load(textreader);
                if (doc.Root == null)
                {
                    return;
                }

                // A file without a Results element throws here and ends with an empty list. Save
                // writes that element only when results exist.
                foreach (XElement rs in doc.Root.Element("Results").Elements("Result"))
                {

                    UpdateRequest req = new UpdateRequest()
                    {
                        ResourceType = (DownloadResourceType)Enum.Parse(typeof(DownloadResourceType), rs.GetStringValue("ResourceType")),
                        UpdateTarget = (DownloadResourceUpdateTarget)Enum.Parse(typeof(DownloadResourceUpdateTarget), rs.GetStringValue("UpdateTarget")),
                        UpdateMode = (DownloadResourceUpdateMode)Enum.Parse(typeof(DownloadResourceUpdateMode), rs.GetStringValue("UpdateMode"))
                    };
                    UpdateResult r = new UpdateResult(req) 
                    {
                         Message = rs.GetStringValue("Message")
                    };
                    // Before and After are read from child elements of the same name, which
                    // SaveToStreamImpl fills from GetXElementValues.
                    r.Before = new DownloadResource.ResourceFeed();
                    r.Before.SetXElementValues(rs.Element("Before"));
                    r.After = new DownloadResource.ResourceFeed();
                    r.After.SetXElementValues(rs.Element("After"));
                    this.Results.Add(r);
                }

            }
            catch
            {

            }
        }
        #endregion


        #region Save

        /// <summary>
        /// 既定のファイルにこのリクエストの情報を保存します
        /// </summary>
        public void Save()
        {
            // Writes to the fixed local settings path taken from G2ConnectionPath.
            this.Save(G2ConnectionPath.MiharibanLocalSetttingFilePath);
        }

        /// <summary>
        /// 指定されたファイルにこのリクエストの情報を保存します
        /// </summary>
        /// <param name="fileName"></param>
        public void Save(string fileName)
        {
            this.Save(IOUtils.GetOutputStream(fileName));
        }

        /// <summary>
        /// 指定されたストリームにこのリクエストの情報を保存します
        /// </summary>
        /// <param name="stream"></param>
        public void Save(Stream stream)
        {
            // The writer owns the stream and closes it when done.
            using (TextWriter writer = new StreamWriter(stream))
            {
                this.SaveToStreamImpl(writer);
            }
        }

        private void SaveToStreamImpl(TextWriter outputWriter)
        {
            // Enum values are written by name, which Enum.Parse in the loaders reads back, and
            // booleans are written as true or false.
            XElement root = new XElement("UpdateResourceSession",
                new XElement("Header",
                    new XElement("AutoDeleteSessionFile", this.AutoDeleteSessionFile),
                    new XElement("ShowResult", this.ShowResult),
                    new XElement("ParentWindowHandle", this.ParentWindowHandle.ToInt32())
                ),
                new XElement("Requests",
                    from rep in this._requests
                    select new XElement("Request",
                        new XElement("ResourceType", rep.ResourceType),
                        new XElement("UpdateTarget", rep.UpdateTarget),
                        new XElement("UpdateMode", rep.UpdateMode)
                    )
                )
            );

            // Every result must have non-null Before and After, because GetXElementValues is
            // called on both while this element is built.
            if (this._results.Count > 0)
            {
                root.Add(new XElement("Results",
                    from rep in this._results
                    select new XElement("Result",
                        new XElement("ResourceType", rep.ResourceType),
                        new XElement("UpdateTarget", rep.UpdateTarget),
                        new XElement("UpdateMode", rep.UpdateMode),
                        new XElement("Before", rep.Before.GetXElementValues()),
                        new XElement("After", rep.After.GetXElementValues()),
                        new XElement("Message", rep.Message)
                    )
                ));
            }

            root.Save(outputWriter);
        }
        #endregion
    }
}
