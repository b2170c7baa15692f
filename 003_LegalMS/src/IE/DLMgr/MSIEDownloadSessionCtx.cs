namespace Legal.MS.IE.DLMgr
{
    /// <summary>
    /// What a session knows of its download: the manager that started it and the URL.
    /// </summary>
    public class MSIEDownloadSessionCtx
    {
        public MSIEDownloadSessionCtx(MSIEDownloadManager manager, string url)
        {
            this.DownloadManager = manager;
            this.Url = url;
        }

        public MSIEDownloadManager DownloadManager { get; private set; }

        public string Url { get; private set; }
    }
}
