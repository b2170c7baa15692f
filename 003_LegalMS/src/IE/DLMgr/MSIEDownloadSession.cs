namespace Legal.MS.IE.DLMgr
{
    /// <summary>
    /// One download: the manager calls the binding steps in order; subclasses store the data.
    /// </summary>
    public class MSIEDownloadSession
    {
        private MSIEDownloadSessionCtx _ctx;

        public MSIEDownloadSessionCtx DownloadSessionCtx
        {
            get { return this._ctx; }
        }

        internal void SetCtx(MSIEDownloadSessionCtx ctx)
        {
            this._ctx = ctx;
            OnSetCtx();
        }

        protected virtual void OnSetCtx()
        {
        }

        public virtual void OnStartBinding()
        {
        }

        public virtual void OnProgress(uint ulProgress, uint ulProgressMax, uint ulStatusCode, string statusText)
        {
        }

        public virtual void OnReadData(byte[] readData)
        {
        }

        public virtual void OnStopBinding(int hrStatus, string szError)
        {
        }
    }
}
