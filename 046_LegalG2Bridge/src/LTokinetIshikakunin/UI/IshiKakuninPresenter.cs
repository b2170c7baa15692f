/*
 * Sends confirm-or-withdraw answers one request at a time. Requests come from a session XML file,
 * and each one is resolved to the case folder the answer must go to. Each answer is sent through a
 * web service session. Loading and each send run on a BackgroundWorker, and their completion
 * handlers on the UI thread either start the next item or stop the run in ErrorStop. The workers,
 * the window and the next command share the _curRunIdx index and the _canClose flag, which keeps
 * one worker running at a time. After every item, the session file is rewritten with a Results
 * element that holds each answered item's status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Linq;
using System.ComponentModel;
using JalsaLia.Util.Xml;
using JalsaLia.Util.Logging;
using JalsaLia.Util;
using JalsaLia.UI.Core.Util;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel;

namespace Legal.G2Bridge.LTokinetIshikakunin.UI
{
    /// <summary>
    /// View model bound as the window's data context; it raises change notifications so the
    /// bindings on State, StateString, ErrorStopMsg and NextCmdVisibility refresh.
    /// </summary>
    public class IshiKakuninPresenter : VMBase
    {
        private static ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(IshiKakuninPresenter));

        /// <summary>
        /// Phases of the whole run; _stat holds Ready, the default member, until StartEngineInit
        /// sets PrepareData.
        /// </summary>
        public enum StateValue
        {
            Ready,
            PrepareData,
            OpenConnection,
            IshiKakunin,
            Finished,
            ErrorStop
        }

        /// <summary>
        /// Path of the session XML that supplies the requests and is rewritten after each item; it
        /// must be set before StartEngineInit, because the load worker reads it.
        /// </summary>
        public string SessionFileName { get; set; }

        /// <summary>
        /// False while a worker is running; both the window's Closing handler and the next command
        /// check it.
        /// </summary>
        public bool CanClose()
        {
            return this._canClose;
        }

        /// <summary>
        /// Created on first use, so bindings have a collection before the load completes.
        /// </summary>
        public ObservableCollection<IshiKakuninRequest> Items
        {
            get
            {
                if (this._reqItems == null)
                {
                    this._reqItems = new ObservableCollection<IshiKakuninRequest>();
                }
                return this._reqItems;
            }
        }

        private bool _canClose = true;
        private string _errStopMsg = string.Empty;
        private IshiKakuninMainWindow _wind;
        private ObservableCollection<IshiKakuninRequest> _reqItems;
        private StateValue _stat;
        /// <summary>
        /// Index of the item to send next; it advances once per finished item, whether that item
        /// succeeded or failed, and is not reset anywhere in this class.
        /// </summary>
        private int _curRunIdx = 0;

        public IshiKakuninPresenter(IshiKakuninMainWindow wnd)
        {
            _wind = wnd;
        }
        
        public StateValue State
        {
            get { return this._stat; }
            set 
            {
                // Only a real change raises notifications; StateString is derived from _stat, so
                // it is announced together with State.
                if (this._stat != value)
                {
                    this._stat = value;
                    this.OnPropertyChanged("State");
                    this.OnPropertyChanged("StateString");
                }
            }
        }

        public string StateString
        {
            get
            {
                switch (this._stat)
                {
                    case StateValue.Ready:
                        return "準備中";
                    case StateValue.PrepareData:
                        return "送信データ準備中";
                    case StateValue.OpenConnection:
                        return "WebService接続確認中";
                    case StateValue.IshiKakunin:
                        return "データ送信中";
                    case StateValue.Finished:
                        return "送信処理終了";
                    case StateValue.ErrorStop:
                        return "エラー発生により処理中断";
                    default:
                        return "不明ステータス";
                }
            }
        }

        public string ErrorStopMsg
        {
            get { return this._errStopMsg; }
            set
            {
                // _errStopMsg starts empty, so Equals always has a non-null receiver, and an
                // unchanged message raises no notification.
                if (!this._errStopMsg.Equals(value))
                {
                    this._errStopMsg = value;
                    this.OnPropertyChanged("ErrorStopMsg");
                }
            }
        }

        public void StartEngineInit()
        {
            this.State = StateValue.PrepareData;
            // Closing stays blocked until EngineInit_RunWorkerCompleted sets the flag back.
            this._canClose = false;
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.DoWork += new DoWorkEventHandler(EngineInit_DoWork);
            bgw.RunWorkerCompleted +=new RunWorkerCompletedEventHandler(EngineInit_RunWorkerCompleted);
            bgw.RunWorkerAsync();
        }

        private void EngineInit_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; any exception from reading the file or building a request
            // reaches the completion handler as e.Error.
            List<IshiKakuninRequest> list = this.GetSessionRequest();
            e.Result = list;
        }
        
        private void EngineInit_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The load is over whether or not it succeeded, so closing is allowed again before
            // either branch runs.
            this._canClose = true;
            if (e.Error != null)
            {
                Log.Write(e.Error);
                this.State = StateValue.ErrorStop;
                this.ErrorStopMsg = e.Error.Message;
                return;
            }
            // Items are added here on the UI thread, where the completion event is raised for a
            // worker started from the UI.
            List<IshiKakuninRequest> tmpList = e.Result as List<IshiKakuninRequest>;
            if (tmpList != null && tmpList.Count > 0)
            {
                for (int i = 0; i < tmpList.Count; i++)
                {
                    this.Items.Add(tmpList[i]);
                }
                // NextCmdVisibility depends on Items.Count, so it is announced again; sending then
                // starts at index zero.
                this.OnPropertyChanged("NextCmdVisibility");
                this.StartIshiKakunin();
            }
            else
            {
                // An empty or null list stops the run and starts no sending worker.
                this.State = StateValue.ErrorStop;
                this.ErrorStopMsg = "送信するデータがありません";
            }
        }

        private void StartIshiKakunin()
        {
            // Covers a Next command after the last item: with 3 items and _curRunIdx at 3, the run
            // simply ends as Finished.
            if (this._curRunIdx >= this.Items.Count)
            {
                this.State = StateValue.Finished;
                return;
            }
            this.State = StateValue.IshiKakunin;
            // Blocks closing and the next command until IshiKakunin_RunWorkerCompleted resets the
            // flag.
            this._canClose = false;
            IshiKakuninRequest item = this.Items[this._curRunIdx];
            item.State = IshiKakuninRequest.StateValue.送信中;
            try
            {
                // Moves the collection view's current item to the one being sent; any failure here
                // is ignored, so sending still proceeds.
                CollectionViewSource.GetDefaultView(this.Items).MoveCurrentTo(item);
            }
            catch
            {
            }
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.DoWork += new DoWorkEventHandler(IshiKakunin_DoWork);
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(IshiKakunin_RunWorkerCompleted);
            bgw.RunWorkerAsync();
        }
        private void IshiKakunin_DoWork(object sender, DoWorkEventArgs e)
        {
            // The UI thread only changes _curRunIdx in the completion handler, so this reads the
            // same item StartIshiKakunin marked.
            IshiKakuninRequest item = this.Items[this._curRunIdx];
            SdsAnkenFolder anken = item.AnkenFolderObject;
            // Reopens the target case's existing trace to read the user, endpoint and application
            // number recorded at submission.
            ShinseiAnkenTrace trace = ShinseiAnkenTrace.CreateFile(anken.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
            if (trace.SubmitInformation == null)
            {
                throw new Exception("送信時の情報(SubmitInformation)が得られませんでした");
            }
            string userID = trace.SubmitInformation.UserName;
            // The password is looked up by user ID; the trace does not store it.
            string userPass = TokinetShinseiUserSafe.GetShinseiUserPassword(userID);
            string shinseiBango = trace.SubmitInformation.ShinseiBango;
            bool decision = item.Decision;
            // The using block disposes the session even when the service call or the trace save
            // throws.
            using (TokinetSession session = TokinetSession.Create(trace.SubmitInformation.EndPoint, userID, userPass))
            {
                bool res = session.RespondToRenkenIshiKakunin(shinseiBango, decision);
                // Result is set before the trace is written, so if adding the record or saving
                // fails, the service's answer still reaches SaveSessionFile.
                item.Result = res;
                // Appends a record of this answer, with its time, decision, application number and
                // outcome, to the trace and saves the trace file.
                RenkenIshiKakuninResponse rkResp = new RenkenIshiKakuninResponse();
                rkResp.ActionDate = DateTime.Now;
                rkResp.Decision = decision;
                rkResp.ShinseiBango = shinseiBango;
                rkResp.Result = res;
                trace.AddRenkenIshiKakuninResponse(rkResp);
                trace.Save();
            }
        }

        private void IshiKakunin_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            bool nextStart = false;
            this._canClose = true;
            // The session file is saved first on every completion, so results reach the file even
            // when the run stops here.
            this.SaveSessionFile();
            IshiKakuninRequest item = this.Items[this._curRunIdx];
            string msg = string.Empty;
            // The message starts with confirm or withdraw wording, chosen from the item's
            // decision.
            if (item.Decision)
            {
                msg = "連件申請の確定";
            }
            else
            {
                msg = "連件申請の取下";
            }
            // A thrown exception, such as a missing SubmitInformation, marks the item failed,
            // stops the run and shows the exception's message.
            if (e.Error != null)
            {
                Log.Write(e.Error);
                item.State = IshiKakuninRequest.StateValue.失敗;
                msg += "に失敗しました";
                item.ResultText = msg;
                this.State = StateValue.ErrorStop;
                this.ErrorStopMsg = e.Error.Message;
            }
            else
            {
                // Only a true answer counts as success; false stops the run with a fixed message.
                if (item.Result != null && item.Result.Value)
                {
                    item.State = (item.Decision ? IshiKakuninRequest.StateValue.確定 : IshiKakuninRequest.StateValue.取下);
                    msg += "に成功しました";
                    item.ResultText = msg;
                    nextStart = true;
                }
                else
                {
                    item.State = IshiKakuninRequest.StateValue.失敗;
                    msg += "に失敗しました";
                    item.ResultText = msg;
                    this.State = StateValue.ErrorStop;
                    this.ErrorStopMsg = "WebServiceがFalseのステータスを返しました";
                }
            }
            // The index advances even after a failure, so a later Next command moves on to the
            // following item rather than retrying this one.
            this._curRunIdx++;
            this.OnPropertyChanged("NextCmdVisibility");
            // After a success the next item starts at once; after the last success the window
            // closes, which Window_Closing allows because _canClose is already true.
            if (nextStart)
            {
                if (this._curRunIdx < this.Items.Count)
                {
                    this.StartIshiKakunin();
                }
                else
                {
                    this._wind.Close();
                }
            }
        }

        private ICommand _doFinishCmd;
        public ICommand DoFinishCmd
        {
            get
            {
                if (this._doFinishCmd == null)
                {
                    this._doFinishCmd = new RelayCommand(this.OnDoFinishCmd);
                }
                return this._doFinishCmd;
            }
        }
        /// <summary>
        /// While a worker is running, Window_Closing cancels this close, so the command does
        /// nothing until the current item completes.
        /// </summary>
        private void OnDoFinishCmd(object par)
        {
            try
            {
                this._wind.Close();
            }
            catch (Exception x)
            {
                Log.Write(x);
            }
        }

        /// <summary>
        /// Visible while unsent items remain: with 5 items, an index of 2 gives Visible and an
        /// index of 5 gives Collapsed.
        /// </summary>
        public Visibility NextCmdVisibility
        {
            get
            {
                if (this._curRunIdx < this.Items.Count)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        private ICommand _doNextCmd;
        public ICommand DoNextCmd
        {
            get
            {
                if (this._doNextCmd == null)
                {
                    this._doNextCmd = new RelayCommand(this.OnDoNextCmd);
                }
                return this._doNextCmd;
            }
        }
        private void OnDoNextCmd(object par)
        {
            try
            {
                // Ignored while a worker runs, so a second worker can't start on the same index.
                if (!this._canClose)
                {
                    return;
                }
                this.StartIshiKakunin();
            }
            catch (Exception x)
            {
                Log.Write(x);
            }
        }

        /// <summary>
        /// Strips the first Results element left by an earlier save, so a rewrite replaces the
        /// previous results instead of adding another Results section.
        /// </summary>
        private XElement LoadRequestSession()
        {
            XElement request = XElement.Load(this.SessionFileName);
            XElement results = request.Element("Results");
            if (results != null)
            {
                results.Remove();
            }
            return request;
        }

        private List<IshiKakuninRequest> GetSessionRequest()
        {
            List<IshiKakuninRequest> list = new List<IshiKakuninRequest>();
            XElement requestTop = this.LoadRequestSession();
            // Takes each Request child of Requests; a missing Requests element throws here, which
            // ends the load as an error.
            IEnumerable<XElement> ids = requestTop.Element("Requests").Elements("Request").Select(x => x);
            IshiKakuninRequest ishiRq;
            foreach (XElement id in ids)
            {
                try
                {
                    ishiRq = new IshiKakuninRequest(id);
                    list.Add(ishiRq);
                }
                catch (Exception x)
                {
                    Log.Write(x);
                    // The exception is logged and rethrown, so one bad request fails the whole
                    // load rather than being skipped.
                    throw;
                }
            }
            return list;
        }

        /// <summary>
        /// Builds Results from every item that has a Result, then reloads the file without its old
        /// Results, appends the new section and saves; errors are only logged, so a failed write
        /// doesn't stop the run.
        /// </summary>
        private void SaveSessionFile()
        {
            try
            {
                XElement results = new XElement("Results");
                XElement eResult;
                foreach (IshiKakuninRequest ishiKakunin in this.Items)
                {
                    // Items not yet sent, or whose worker threw before the service answered, still
                    // have a null Result and are left out.
                    if (ishiKakunin.Result != null)
                    {
                        eResult = new XElement("Result",
                            new XElement("AnkenID", ishiKakunin.AnkenID),
                            new XElement("ReturnStatus",ishiKakunin.Result.Value)
                            );
                        results.Add(eResult);
                    }
                }
                XElement request = this.LoadRequestSession();
                request.Add(results);
                request.Save(SessionFileName);
            }
            catch (Exception x)
            {
                Log.Write(x);
            }
        }
    }

    /// <summary>
    /// One request row: parsed from a Request element, resolved to the case folder that receives
    /// the answer, and updated with its state and result text while sending.
    /// </summary>
    public class IshiKakuninRequest : VMBase
    {
        private static ILog Log = JalsaLia.Util.Logging.Logger.GetLog(typeof(IshiKakuninRequest));

        /// <summary>
        /// Throws when the element is null or AnkenID is empty, and .Value throws if no decision
        /// value is returned; SetTargetAnkenFolder also opens case folders on disk, so construction
        /// can fail on file access.
        /// </summary>
        public IshiKakuninRequest(XElement eReq)
        {
            if (eReq == null)
            {
                throw new ArgumentNullException("RequestElement=null");
            }
            this.AnkenID = eReq.GetStringValue("AnkenID");
            if (string.IsNullOrEmpty(this.AnkenID))
            {
                throw new ArgumentException("AnkenIDが指定されていない");
            }
            this.AnkenMei = eReq.GetStringValue("AnkenMei");
            this.RequestAnkenFolder = eReq.GetStringValue("AnkenFolder");
            this.Decision = eReq.GetNullableBoolValue("decision").Value;
            this.SetTargetAnkenFolder();
        }

        public string AnkenID { get; set; }
        public string AnkenMei { get; set; }
        public string AnkenFolder { get; set; }
        public bool Decision { get; set; }
        public string RequestAnkenFolder { get; set; }
        public string DecisionString
        {
            get
            {
                if (this.Decision)
                {
                    return "確定";
                }
                else
                {
                    return "取下";
                }
            }
        }
        /// <summary>
        /// Null until the service call returns; after that it holds the service's boolean answer.
        /// </summary>
        public bool? Result { get; set; }
        private string _resText = string.Empty;
        public string ResultText
        {
            get
            {
                return this._resText;
            }
            set 
            {
                this._resText = value;
                this.OnPropertyChanged("ResultText");
            }
        }
        /// <summary>
        /// Folder the answer is sent for; it is chosen among the linked applications and can differ
        /// from RequestAnkenFolder.
        /// </summary>
        public SdsAnkenFolder AnkenFolderObject { get; set; }
        #region service file status
        public enum StateValue
        {
            未送信,
            送信中,
            取下,
            確定,
            失敗
        }
        /// <summary>
        /// Holds the enum's first member until sending starts.
        /// </summary>
        private StateValue _stateVal;
        public StateValue State
        {
            get { return this._stateVal; }
            set
            {
                if (this.State != value)
                {
                    this._stateVal = value;
                    this.OnPropertyChanged("State");
                }
            }
        }
        #endregion service file status

        #region find ishikakunin target ankenfolder
        /// <summary>
        /// Reads the linked-application list from the requested folder's trace; any failure while
        /// reading it, including a null SubmitInformation, is wrapped in one exception.
        /// </summary>
        private void SetTargetAnkenFolder()
        {
            RenkenLinkItemCollection rkLinks = null;
            try
            {
                SdsAnkenFolder ankenFolder = SdsAnkenFolder.Open(this.RequestAnkenFolder);
                ShinseiAnkenTrace trace = ShinseiAnkenTrace.CreateFile(ankenFolder.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                rkLinks = trace.SubmitInformation.RenkenLinks;
            }
            catch (Exception inEx)
            {
                throw new Exception("連件情報が取得できませんでした", inEx);
            }
            this.AnkenFolderObject = FindIshikakuninTargetAnken(rkLinks);
            this.AnkenFolder = this.AnkenFolderObject.FolderPath;
        }
        /// <summary>
        /// Walks the links in collection order and returns the first folder whose latest processing
        /// status code is not 53; an empty list, an unreadable link, or all links at 53 throw.
        /// </summary>
        private SdsAnkenFolder FindIshikakuninTargetAnken(RenkenLinkItemCollection rkLinks)
        {
            if (rkLinks == null || rkLinks.Count < 1)
            {
                throw new Exception("連件情報が得られませんでした");
            }
            foreach (RenkenLinkItem item in rkLinks)
            {
                try
                {
                    // The stored path is first rebased onto the root of RequestAnkenFolder when
                    // both paths contain the USRDATA\OLAnken marker.
                    SdsAnkenFolder anken = SdsAnkenFolder.Open(MakeValidFolder(item.OriginalAnkenFolder));
                    ShinseiAnkenTrace trans = ShinseiAnkenTrace.CreateFile(anken.ShinseiAnkenTraceFullPath, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
                    int state = trans.GetLastJokyo().ShoriJokyo;
                    if (53 != state)
                    {
                        return anken;
                    }
                }
                catch (Exception inEx)
                {
                    // ShinseiBango is read in its own try so a failure there can't replace the
                    // original exception, which is kept as the inner exception.
                    string strErr = "申請番号(";
                    try
                    {
                        strErr += item.ShinseiBango;
                    }
                    catch
                    {
                    }
                    strErr += ")の処理状況を確認できませんでした";
                    throw new Exception(strErr, inEx);
                }
            }
            throw new Exception("意思確認対象の申請案件が見つかりませんでした");
        }

        /// <summary>
        /// Example: C:\A\USRDATA\OLAnken\x\y with request D:\B\USRDATA\OLAnken\z gives
        /// D:\B\USRDATA\OLAnken\x\y; if either path lacks the marker, the original path is
        /// returned.
        /// </summary>
        private string MakeValidFolder(string orgFolder)
        {
            OLAnkenPath chk = new OLAnkenPath(orgFolder);
            if (chk.IsOLAnkenPath)
            {
                OLAnkenPath chkR = new OLAnkenPath(this.RequestAnkenFolder);
                if (chkR.IsOLAnkenPath)
                {
                    return System.IO.Path.Combine(chkR.OLRoot, chk.RelPath);
                }
            }
            return orgFolder;
        }

        /// <summary>
        /// Splits a path at the last USRDATA\OLAnken\ marker, compared case-insensitively, into the
        /// root up to and including the marker and the rest.
        /// </summary>
        private class OLAnkenPath
        {
            private const string SEARCH_PATH = @"USRDATA\OLAnken\";
            private bool _isOLAnkenPath;
            public OLAnkenPath(string path)
            {
                this._isOLAnkenPath = false;
                if (!string.IsNullOrEmpty(path))
                {
                    int p = path.LastIndexOf(SEARCH_PATH, StringComparison.OrdinalIgnoreCase);
                    // The marker can't start the string and must be followed by at least one
                    // character; otherwise IsOLAnkenPath stays false and OLRoot and RelPath stay
                    // null.
                    if (p > 0 && p + SEARCH_PATH.Length < path.Length)
                    {
                        this.OLRoot = path.Substring(0, p + SEARCH_PATH.Length);
                        this.RelPath = path.Substring(p + SEARCH_PATH.Length);
                        this._isOLAnkenPath = true;
                    }
                }
            }
            public bool IsOLAnkenPath
            {
                get { return this._isOLAnkenPath; }
            }
            public string OLRoot { get; set; }
            public string RelPath { get; set; }
        }
        #endregion find ishikakunin target ankenfolder
    }
}
