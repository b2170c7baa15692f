/*
 * Customises the IE download manager so that a download is written straight to a temporary file
 * and its completion is raised as an event. InformerDownloadManager creates an
 * InformerDownloadSession for each session. The session opens a GUID-named .xml file in the temp
 * folder when binding starts and appends each received chunk. On stop it closes the file, records
 * the status and error text, and calls its manager's OnInformerDownloadCompleted.
 */
using System;
using JalsaLia.Util.Logging;
using Legal.MS.IE.DLMgr;
using JalsaLia.Util.IO;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    internal class InformerDownloadManager : MSIEDownloadManager
    {
        public override bool CanStartDownloadSession(string strDName)
        {
            return base.CanStartDownloadSession(strDName);
        }

        public override MSIEDownloadSession CreateNewSessionInstance()
        {
            return new InformerDownloadSession();
        }

        public event EventHandler<InformerDownloadCompletedEventArgs> InformerDownloadCompleted;

        public void OnInformerDownloadCompleted(InformerDownloadCompletedEventArgs e)
        {
            EventHandler<InformerDownloadCompletedEventArgs> handler = this.InformerDownloadCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    internal class InformerDownloadCompletedEventArgs : EventArgs
    {
        private InformerDownloadSession _session;

        public InformerDownloadCompletedEventArgs(InformerDownloadSession session) 
        {
            _session = session;
        }

        public InformerDownloadSession Session { get { return _session; } }
    }

    internal class InformerDownloadSession : MSIEDownloadSession
    {
        public string DownloadedFilePath { get; set; }

        private System.IO.Stream m_oStream;
        private bool _completed;
        public bool Completed { get { return _completed; } }

        public int ResultCode { get; set; }

        public string ErrorText { get; set; }

        protected override void OnSetCtx()
        {
            base.OnSetCtx();
        }

        public override void OnStartBinding()
        {
            base.OnStartBinding();

            // The file is opened only once per session, so a repeated start notification does not
            // replace a stream that is already open.
            if (this.m_oStream == null)
            {
                this.DownloadedFilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".xml");
                this.m_oStream = IOUtils.GetOutputStream(this.DownloadedFilePath);
            }
        }

        public override void OnProgress(uint ulProgress, uint ulProgressMax, uint ulStatusCode, string statusText)
        {
            base.OnProgress(ulProgress, ulProgressMax, ulStatusCode, statusText);
        }

        public override void OnReadData(byte[] readData)
        {
            base.OnReadData(readData);
            // Data that arrives when no stream is open is dropped.
            if(this.m_oStream!= null )
            {
                this.m_oStream.Write(readData, 0, readData.Length);
            }
        }

        public override void OnStopBinding(int hrStatus, string szError)
        {
            base.OnStopBinding(hrStatus, szError);
            if (this.m_oStream != null)
            {
                this.m_oStream.Close();
                this.m_oStream = null;
            }
            _completed = true;
            // The binding status becomes ResultCode; the completion handler treats zero as
            // success.
            this.ResultCode = hrStatus;
            this.ErrorText = szError;

            // Any exception while raising the event is swallowed, including one thrown by a
            // subscriber or by a manager that is not an InformerDownloadManager, so stopping the
            // binding always returns normally.
            try
            {
                var manager = this.DownloadSessionCtx.DownloadManager as InformerDownloadManager;
                manager.OnInformerDownloadCompleted(new InformerDownloadCompletedEventArgs(this));

            }catch{
            }
        }
    }
}
