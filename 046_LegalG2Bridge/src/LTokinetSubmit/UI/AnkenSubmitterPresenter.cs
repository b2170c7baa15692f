/*
 * A WPF view-model that runs a chain of background stages on AnkenSubmitEngine and shows the
 * progress of each request. The stages are loading the session file, preparing submitters, opening
 * the web-service session and submitting in a loop. Each stage runs on a BackgroundWorker. Its
 * completion handler, raised on the UI thread, sets _canClose back to true and then either starts
 * the next stage or records an error state. Engine progress events go through the window's
 * Dispatcher and refresh the matching RequestItemVM in Items. When a submission fails and more
 * remain, DoContinueCmd restarts the submit loop.
 */
using System;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.ComponentModel;
using JalsaLia.UI.Core.Util;
using JalsaLia.Util.Logging;
using Legal.FENROBEX.Tokinet.WSClient.Extension;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel;

namespace Legal.G2Bridge.LTokinetSubmit.UI
{
	/// <summary>
	/// Main presenter bound by the window; it owns the engine and the stage state, and
	/// StartEngineInit is the call that starts the whole chain.
	/// </summary>
	public class AnkenSubmitterPresenter : VMBase
	{
	    /// <summary>
	    /// Used for its Dispatcher, to marshal engine events, and closed once all submissions
	    /// finish or the user finishes.
	    /// </summary>
	    private AnkenSubmitterMainWindow _wind;
	    /// <summary>
	    /// Must be set before StartEngineInit, because the first stage reads SessionFileName from
	    /// it on the worker thread.
	    /// </summary>
	    public  AnkenSubmitterCtx       Ctx{ get; set; }
	    //
		private static ILog Log = Logger.GetLog(typeof(AnkenSubmitterPresenter));
		/// <summary>
		/// Created per presenter; the constructor subscribes to its two events, so the engine's
		/// lifetime matches this presenter.
		/// </summary>
		private AnkenSubmitEngine _submitEngine = new AnkenSubmitEngine();

	    /// <summary>
	    /// These string fields start empty rather than null so that the first setter call can call
	    /// Equals on them.
	    /// </summary>
	    private string _userName = String.Empty;
	    private string _svrType = String.Empty;
	    private string _shimei = String.Empty;
	    private string _shimeiKana = String.Empty;
        /// <summary>
        /// Starts at Ready, and every change goes through the State setter so that bindings are
        /// notified.
        /// </summary>
        private StateValue _stat = StateValue.Ready;
        private string _errStopMsg = String.Empty;
		//
		//===============================================================================
		//
		//
        public enum StateValue
        {
            Ready = 0,
            PrepareData = 1,
            OpenConnection = 2,
            Submit = 3,
            Finished = 4,
            /// <summary>
            /// Terminal error; the only way on from here is closing the window.
            /// </summary>
            ErrorStop = 5,
            /// <summary>
            /// Set only when the failed submit still leaves another submission pending, so the user
            /// can resume with DoContinueCmd.
            /// </summary>
            ErrorStopOrContinue = 6
        }

        /// <summary>
        /// Row view-model wrapping one SubmitAnkenRequest; its display strings are derived from the
        /// request each time they are read.
        /// </summary>
        public class RequestItemVM : VMBase
        {
            private SubmitAnkenRequest _req;
            public SubmitAnkenRequest Request { get { return _req; } }
            public RequestItemVM(SubmitAnkenRequest req)
            {
                _req = req;
            }
            /// <summary>
            /// Only State, ResultText and ShinseiBango are raised, because the other properties
            /// come from request data that is treated as fixed after loading.
            /// </summary>
            public void NotifyPropertiesChange()
            {
                OnPropertyChanged("State");
                OnPropertyChanged("ResultText");
                OnPropertyChanged("ShinseiBango");
            }

            public string State
            {
                get
                {
                    switch (_req.State)
                    {
                        case SubmitAnkenRequest.StateType.Ready:
                            // A request still in Ready state but flagged IsRenkenBreak was never
                            // sent because a linked submission broke, so it is shown as failed.
                            if (_req.IsRenkenBreak) return "失敗";
                            return "未送信";
                        case SubmitAnkenRequest.StateType.InProcess:
                            return "送信中";
                        case SubmitAnkenRequest.StateType.Finished:
                            if (_req.IsSubmitSuccess) return "成功";
                            return "失敗";
                    }
                    // Any state outside the three handled cases falls back to the unknown label.
                    return "不明？";
                }
            }
            public string ShinseiBango
            {
                get { return _req.ShinseiBango; }
            }
            public string AnkenMei
            {
            	// The name and procedure columns are read from the request's Extra map under fixed
            	// keys.
            	get { return _req.Extra["AnkenMei"]; }
            }
            public string TetsudukiMei
            {
                get { return _req.Extra["TetsudukiMei"]; }
            }
            public string AnkenID
            {
                get { return _req.AnkenID; }
            }
            public string Seq
            {
                get { 
                    // For a multi-part request, for example Seq 2, DojuniBango 5 and Total 3, the
                    // text is "2(5)/3". A single request shows only Total, for example "1".
                    if (_req.Total > 1)
                    {
                        string t = String.Format("{0}({1})/{2}", _req.Seq, _req.DojuniBango, _req.Total);
                        return t;
                    }
                    return _req.Total.ToString();
                }
            }
            public string ResultText
            {
                get
                {
                    // Any exception while building the text is swallowed, and the cell shows an
                    // empty string.
                    try
                    {
                        switch (_req.State)
                        {
                            case SubmitAnkenRequest.StateType.Ready:
                                if (_req.IsRenkenBreak) return "連件送信失敗";
                                break;
                            case SubmitAnkenRequest.StateType.Finished:
                                string info = String.Empty;
                                // The server's submit status, converted to Japanese text, is
                                // preferred; the exception message is used only when no trace
                                // information exists.
                                if (_req.Trace != null && _req.Trace.SubmitInformation != null)
                                {
                                    info = WsSubmitStatus.GetJpString(_req.Trace.SubmitInformation.Status);
                                }
                                else if (_req.ErrorException != null)
                                {
                                    info = _req.ErrorException.Message;
                                }
                                // A linked-break failure is prefixed, so the user can tell it
                                // apart from a direct failure.
                                if (_req.IsRenkenBreak)
                                {
                                    info = "連件送信失敗：" + info;
                                }
                                return info;
                        }
                    }
                    catch { }
                    return String.Empty;
                }
            }
            //
        }

        /// <summary>
        /// Wires the engine events once; the handlers need _wind, so the window must be passed in.
        /// </summary>
        public AnkenSubmitterPresenter(AnkenSubmitterMainWindow wnd)
        {
            _wind = wnd;
            _submitEngine.AnkenRequestSubmitChanged += new EventHandler<AnkenRequestSubmitStatusEventArgs>(_submitEngine_AnkenRequestSubmitChanged);
            _submitEngine.AnkenSubmitterChanged += new EventHandler<AnkenSubmitterStatusEventArgs>(_submitEngine_AnkenSubmitterChanged);
            //
        }

        void _submitEngine_AnkenSubmitterChanged(object sender, AnkenSubmitterStatusEventArgs e)
        {
            // Dispatcher.Invoke is synchronous, so the raising thread waits until the row refresh
            // on the UI thread is done.
            _wind.Dispatcher.Invoke(new Action<IAnkenSubmitter>(OnSubmitterChanged), e.Submitter);
        }

        private void OnSubmitterChanged(IAnkenSubmitter submitter)
        {
            // Rows are refreshed only when the submitter reports it has finished; at that point
            // every request it holds is refreshed.
            if (submitter.IsFinished)
            {
                foreach (var req in submitter.GetRequests())
                {
                    NotifyRequestStatusChanged(req);
                }
            }
        }
        void _submitEngine_AnkenRequestSubmitChanged(object sender, AnkenRequestSubmitStatusEventArgs e)
        {
            _wind.Dispatcher.Invoke(new Action<SubmitAnkenRequest>(OnRequestChanged), e.Request);
        }
        private void OnRequestChanged(SubmitAnkenRequest req)
        {
            NotifyRequestStatusChanged(req);
            try
            {
                var vm = this.FindItemVM(req);
                if (vm != null)
                {
                    // Moves the current item of the default view to this request, so a bound list
                    // follows the request in progress; failures here are ignored.
                    CollectionViewSource.GetDefaultView(this.Items).MoveCurrentTo(vm);
                }
            }
            catch { }
        }
        
	    //
	    public string UserName
	    {
	    	get
	    	{
	    		return _userName;
	    	}
	    	set
	    	{
	    		// Skips the assignment and the notification when the value is unchanged, which
	    		// avoids redundant binding updates.
	    		if (!_userName.Equals(value))
	    		{
	    			_userName = value;
	    			OnPropertyChanged("UserName");
	    		}
	    	}
	    }

	    public string ServerType
	    {
	    	get
	    	{
	    		return _svrType;
	    	}
	    	set
	    	{
	    		if (!_svrType.Equals(value))
	    		{
	    			_svrType = value;
	    			OnPropertyChanged("ServerType");
	    		}
	    	}
	    }
	    //
	    public string Shimei
	    {
	    	get
	    	{
	    		return _shimei;
	    	}
	    	set
	    	{
	    		if (!_shimei.Equals(value))
	    		{
	    			_shimei = value;
	    			OnPropertyChanged("Shimei");
	    		}
	    	}
	    }

	    public string ShimeiKana
	    {
	    	get
	    	{
	    		return _shimeiKana;
	    	}
	    	set
	    	{
	    		if (!_shimeiKana.Equals(value))
	    		{
	    			_shimeiKana = value;
	    			OnPropertyChanged("ShimeiKana");
	    		}
	    	}
	    }
	    //
	    public StateValue State
	    {
	    	get
	    	{
	    		return _stat;
	    	}
	    	set
	    	{
	    		if (_stat != value)
	    		{
	    			_stat = value;
	    			// StateString is computed from _stat, so both names are raised on every state
	    			// change.
	    			OnPropertyChanged("State");
	    			OnPropertyChanged("StateString");
	    		}
	    	}
	    }
	    public String StateString
	    {
	    	get
	    	{
	    		switch (_stat)
	    		{
	    		case StateValue.Ready:
	    			return "準備中";
	    		case StateValue.PrepareData:
	    			return "送信データ準備中";
	    		case StateValue.OpenConnection:
	    			return "WebService接続確認中";
	    		case StateValue.Submit:
	    			return "データ送信中";
	    		case StateValue.Finished:
	    			return "送信処理終了";
	    		case StateValue.ErrorStop:
	    			return "エラー発生により処理中止";
                case StateValue.ErrorStopOrContinue:
                    return "エラー発生により処理中断";
                default:
	    			return "不明ステータス";
	    		}
	    	}
	    }

        public string ErrorStopMsg
	    {
	    	get
	    	{
	    		return _errStopMsg;
	    	}
	    	set
	    	{
	    		if (!_errStopMsg.Equals(value))
	    		{
	    			_errStopMsg = value;
	    			OnPropertyChanged("ErrorStopMsg");
	    		}
	    	}
	    }
	    #region C

        /// <summary>
        /// Set to false while a stage's worker runs and restored in each completion handler;
        /// CanClose reports it.
        /// </summary>
        private bool _canClose = true;
	    public bool CanClose()
	    {
            return _canClose;
	    }
	    #endregion
	    //
	    private void SetErrorStopState(string errMsg)
	    {
            State = StateValue.ErrorStop;
	    	ErrorStopMsg = "原因：" + errMsg;
        }
        private void SetErrorStopOrContinueState(string errMsg)
        {
            // A submit failure is offered as resumable only when the engine still has another
            // submission; otherwise it becomes a terminal stop.
            if (_submitEngine.Ankens.HasNextSubmission())
            {
                State = StateValue.ErrorStopOrContinue;
                ErrorStopMsg = "原因：" + errMsg;
            }
            else
            {
                SetErrorStopState(errMsg);
            }
        }

	    //
	    public void StartEngineInit()
	    {
	        // Stage S1: the state becomes PrepareData here, and PrepareSubmitAnkenData sets it
	        // again for stage S2.
	        State = StateValue.PrepareData;
	        //
            //  送信データの読み込み処理中は画面上で操作できないように画面の閉じるボタンは使えなくする。
            //  もし、Cancelさせたい時には、この体制を変更する必要あり。
            _canClose = false;
            //  送信準備（ファイルからの読み込み）は、重い処理となる場合があるので、
            //  バックグラウンドで作業させ、作業完了後に完了の連絡を受けてから送信準備の続きを処理する
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(EngineInit_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EngineInit_RunWorkerCompleted);
            //
            worker.RunWorkerAsync();
        }
        //  エンジンの初期化処理（S1）の非同期処理の設定
        void EngineInit_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; any exception is carried to the completed handler as
            // e.Error instead of reaching the UI.
            _submitEngine.LoadSessionFile(Ctx.SessionFileName);
        }
        //  エンジンの初期化処理（S1）の非同期処理（非同期処理が成功した処理）
        void EngineInit_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reset before branching, so the window can be closed after either a success or an
            // error.
            _canClose = true;
            if (e.Error != null)
            {
                Log.Write(e.Error);
                SetErrorStopState(e.Error.Message);
            }
            else
            {
                // The engine fields are read only after loading has succeeded, which is why they
                // are copied here and not earlier.
                UserName = _submitEngine.UserName;
                ServerType = _submitEngine.ServerType;
                //  データの送信準備に着手する前に、申請項目の一覧表示用のデータを揃えておく
                this.SetupAnkenRequestVmAll();
                // Chains to stage S2 only after the rows exist, so later progress events have rows
                // to update.
                PrepareSubmitAnkenData();
            }
        }

        //  処理状況一覧表示用に、送信予定の案件の管理番号など一覧表示に必要なデータ項目だけ設定する
        private void SetupAnkenRequestVmAll()
        {
            // Appends one row per loaded request; Items is not cleared, so each call adds rows.
            foreach (var ank in _submitEngine.Ankens)
            {
                this.Items.Add(new RequestItemVM(ank));
            }
        }
        private void NotifyRequestStatusChanged(SubmitAnkenRequest req)
        {
            // Searches by reference and stops at the first match; a request with no row is
            // ignored.
            foreach (var item in this.Items)
            {
                if (item.Request == req)
                {
                    item.NotifyPropertiesChange();
                    return;
                }
            }
        }
        
        public ObservableCollection<RequestItemVM> Items
        {
            get
            {
                // Created on first access, so bindings and SetupAnkenRequestVmAll always get the
                // same collection.
                if (_reqList == null)
                {
                    _reqList = new ObservableCollection<RequestItemVM>();
                }
                return _reqList;
            }
        }
        private RequestItemVM FindItemVM(SubmitAnkenRequest req)
        {
            foreach (var item in this.Items)
            {
                if (item.Request == req)
                {
                    return item;
                }
            }
            return null;
        }

        private void PrepareSubmitAnkenData()
        {
            // Stage S2: the submitters are built in the background and the close button stays
            // disabled meanwhile.
            State = StateValue.PrepareData;
            //
            //  送信データの読み込み処理中は画面上で操作できないように画面の閉じるボタンは使えなくする。
            //  もし、Cancelさせたい時には、この体制を変更する必要あり。
            _canClose = false;
            //  送信準備（ファイルからの読み込み）は、重い処理となる場合があるので、
            //  バックグラウンドで作業させ、作業完了後に完了の連絡を受けてから送信準備の続きを処理する
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(PrepareSubmitAnkenData_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(PrepareSubmitAnkenData_RunWorkerCompleted);
            //
            worker.RunWorkerAsync();
        }
        //  送信準備（S2）の非同期処理の設定
        void PrepareSubmitAnkenData_DoWork(object sender, DoWorkEventArgs e)
        {
            // Worker-thread call; an exception becomes e.Error and ends the chain with a terminal
            // stop.
            _submitEngine.PrepareSubmitters();
        }
        //  送信準備（S2）の非同期処理（非同期処理が成功した処理）
        void PrepareSubmitAnkenData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _canClose = true;
            if (e.Error != null)
            {
                Log.Write(e.Error);
                SetErrorStopState(e.Error.Message);
            }
            else
            {
                //  送信準備が出来たので、データの送信処理を開始する前に、
                //  先に、サーバにセッションを張らせる。
                StartOpenSession();
            }
        }
        //  サーバとのセッションを確立する（S3）
        private void StartOpenSession()
        {
            // Stage S3: the server session is opened before any data is sent.
            State = StateValue.OpenConnection;
            //
            //  セッション確立データの読み込み処理中は画面上で操作できないように画面の閉じるボタンは使えなくする。
            //  もし、Cancelさせたい時には、この体制を変更する必要あり。
            _canClose = false;
            //  送信準備（セッション確立）は、重い処理となる場合があるので、
            //  バックグラウンドで作業させ、作業完了後に完了の連絡を受けてから送信準備の続きを処理する
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(OpenSession_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OpenSession_RunWorkerCompleted);
            //
            worker.RunWorkerAsync();
        }
        //  サーバとのセッションを確立する（S3）の非同期処理の設定
        void OpenSession_DoWork(object sender, DoWorkEventArgs e)
        {
            _submitEngine.OpenTokinetWSSession();
        }
        //　サーバとのセッションを確立する（S3）の非同期処理（非同期処理が成功した時に行う処理）
        void OpenSession_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _canClose = true;
            if (e.Error != null)
            {
                Log.Write(e.Error);
                SetErrorStopState(e.Error.Message);
            }
            else
            {
                // The checked applicant's names are shown only when the engine provides them;
                // otherwise Shimei and ShimeiKana keep their previous values.
                var shinsei = _submitEngine.Ankens.CheckedShinseishaJoho;
                if (shinsei != null)
                {
                    Shimei = shinsei.Shimei;
                    ShimeiKana = shinsei.ShimeiKana;
                }
                StartOrContinueSubmit();
            }
        }
        //　データの送信（S4）処理を開始する
        private void StartOrContinueSubmit()
        {
            // Stage S4 entry; it is reached from the session stage, from its own completion
            // handler and from DoContinueCmd.
            State = StateValue.Submit;
            _canClose = false;
            var worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(Submit_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Submit_RunWorkerCompleted);
            worker.RunWorkerAsync();
        }
        //　データの送信（S4）の非同期処理の設定
        void Submit_DoWork(object sender, DoWorkEventArgs e)
        {
            // Submits one after another until none remain or one fails. For example, with three
            // submitters where the second fails, the loop returns after the second, and e.Result
            // holds it.
            while (_submitEngine.Ankens.HasNextSubmission())
            {
                var submitter = _submitEngine.Ankens.GetNextSubmitter();
                // Stored before Submit runs, so the completion handler sees the last submitter
                // that was attempted.
                e.Result = submitter;
                //
                submitter.Submit();
                //
                if (submitter.IsSuccess == false)
                {
                    //ループを抜けて送信終了とする
                    return;
                }
            }
        }
        //　データの送信（S4）の非同期処理（非同期処理が成功した時に行う処理）
        void Submit_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _canClose = true;
            if (e.Error != null)
            {
                // An exception thrown from Submit ends the run with a terminal stop, even if more
                // submissions remain.
                SetErrorStopState(e.Error.Message);
            }
            else
            {
                // Result is null only when the loop never ran because nothing was left to send;
                // the else branch below handles that.
                var submitter = e.Result as IAnkenSubmitter;
                if (submitter != null)
                {
                    if (submitter.IsSuccess)
                    {
                        // After a success, another worker round starts if work is still pending;
                        // otherwise the run is finished.
                        if (_submitEngine.Ankens.HasNextSubmission())
                        {
                            //続きの処理を行い、引き続きデータ送信を行う
                            StartOrContinueSubmit();
                        }
                        else
                        {
                            State = StateValue.Finished;
                            // A successful run closes the window itself, with no user action.
                            _wind.Close();
                        }
                    }
                    else
                    {
                        // The submitter's own error message becomes the shown cause.
                        SetErrorStopOrContinueState(submitter.ErrorMessage);
                    }
                }
                else
                {
                    // 送信が残っていなかった
                    State = StateValue.Finished;
                    _wind.Close();
                }
            }
        }

        #region コマンド

        /// <summary>
        /// Created lazily and cached, so the binding gets one command instance.
        /// </summary>
        public ICommand DoFinishCmd
        {
            get
            {
                if (_doFinishCmd == null)
                {
                    _doFinishCmd = new RelayCommand(OnDoFinishCmd);
                }
                return _doFinishCmd;
            }
        }

        /// <summary>
        /// Closes the window; an exception from Close is logged, not rethrown.
        /// </summary>
        private void OnDoFinishCmd(object par)
        {
            try
            {
                //
                _wind.Close();
                //

            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }

        public ICommand DoContinueCmd
        {
            get
            {
                if (_doContinueCmd == null)
                {
                    _doContinueCmd = new RelayCommand(OnDoContinueCmd);
                }
                return _doContinueCmd;
            }
        }

        /// <summary>
        /// Resumes the submit stage with whatever the engine yields next through HasNextSubmission
        /// and GetNextSubmitter.
        /// </summary>
        private void OnDoContinueCmd(object par)
        {
            try
            {
                //
                StartOrContinueSubmit();
                //
            }
            catch (Exception ex)
            {
                Log.Write(ex);
            }
        }
		//
		public ICommand ShowWhatsNewCmd
		{
			get
			{
				if (_showWhatsNewCmd == null)
				{
					_showWhatsNewCmd = new RelayCommand(OnShowWhatsNewCmd);
				}
				return _showWhatsNewCmd;
			}
		}
		private void OnShowWhatsNewCmd(object par)
		{
			// Opens the what's-new view through MiharibanExecutor; it does not depend on the
			// submission state.
			MiharibanExecutor.ExecWhatsNewView();
		}
		//
        #endregion
        #region Private field

        private ObservableCollection<RequestItemVM> _reqList;
        /// <summary>
        /// Backing fields for the lazily created commands above.
        /// </summary>
        private RelayCommand _doFinishCmd;
        private RelayCommand _doContinueCmd;
		private RelayCommand _showWhatsNewCmd;
		//
        #endregion
	}
}
