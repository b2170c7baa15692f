/*
 * Collects submission requests, groups them into workers, and hands the workers out one at a time.
 * PrepareSubmitters splits the requests by each one's Total into single-request workers or
 * multi-request groups and prepares every worker. GetNextSubmitter then takes workers from the
 * front of a queue after verifying the session. A private state field blocks adding requests or
 * regrouping once preparation has started. Workers call back into the batch when a request starts
 * or finishes and when the worker begins and ends; the batch forwards these calls to an optional
 * extension and logs anything it throws. AnkenSubmitterBase holds the shared result bookkeeping,
 * group checks and the Submit sequence, and TandokuAnkenSubmitter sends one request through the
 * session.
 */
using JalsaLia.Util.Logging;
using Legal.FENROBEX.Tokinet.DataModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.FENROBEX.Tokinet.WSClient.Extension
{
    /// <summary>
    /// Enumeration yields requests in the order they were added, and that order matters because
    /// BuildUpSubmitters groups consecutive requests.
    /// </summary>
    public class BatchAnkenSubmitter : IEnumerable<SubmitAnkenRequest>
    {
        private ILog Log = Logger.GetLog(typeof(BatchAnkenSubmitter));

        /// <summary>
        /// Requests can only be added while the state is still BeforeSubmit, because once
        /// PrepareSubmitters has built the workers a later request would belong to none of them.
        /// </summary>
        public void AddAnkenRequest(SubmitAnkenRequest request)
        {
            if (request == null) { throw new ArgumentNullException("request");}

            if (_pstate != ProcessState.BeforeSubmit)
            {
                throw new Exception("送信処理中あるいは送信後には追加できません");
            }

            _items.Add(request);
        }

        /// <summary>
        /// A multi-request group must appear here as Total consecutive entries, in the same order
        /// the group expects.
        /// </summary>
        private List<SubmitAnkenRequest> _items = new List<SubmitAnkenRequest>();

        public int Count { get { return _items.Count; } }
        public SubmitAnkenRequest this[int idx] { get { return _items[idx]; } }
        /// <summary>
        /// Matches by reference rather than Equals, so two separate requests with identical data
        /// are never confused. Returns -1 for null or for a request that is not in this batch.
        /// </summary>
        private int GetItemIndex(SubmitAnkenRequest item)
        {
            if (item != null)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    if (object.ReferenceEquals(_items[i], item))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Starts at BeforeSubmit because that member has the value 0, the field's default.
        /// </summary>
        private ProcessState _pstate;

        private IBatchAnkenSubmitterExtension _extension;
        public IBatchAnkenSubmitterExtension Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }

        /// <summary>
        /// A second call after a successful one returns at once, without rebuilding or
        /// re-preparing. If any worker's PrepareSubmit throws, the state stays BeforeSubmit, so a
        /// retry rebuilds every worker and prepares them again from the first.
        /// </summary>
        public void PrepareSubmitters(WsTokinetEndPoint endPoint)
        {
            if (_pstate == ProcessState.FixSubmitter)
            {
                return;
            }

            if (_pstate != ProcessState.BeforeSubmit)
            {
                throw new Exception("送信処理中あるいは送信後には追加できません");
            }

            if (_items.Count < 1)
            {
                throw new Exception("送信案件が設定されていません");
            }

            BuildUpSubmitters();

            foreach (var s in _submitters)
            {
                s.PrepareSubmit(endPoint);
            }

            _pstate = ProcessState.FixSubmitter;
        }

        /// <summary>
        /// The Total of the request at the current position decides how many consecutive requests
        /// form the next worker. Example: Totals [1,3,3,3,1] give a single worker at index 0, a
        /// group of indexes 1 to 3, and a single worker at index 4, so three workers in all. A
        /// Total of 3 at index 3 of five items gives idxto 6 &gt; 5 and throws. A Total of 0 or
        /// less also throws. Within a group, only the first member's Total is read here.
        /// </summary>
        private void BuildUpSubmitters()
        {
            List<IAnkenSubmitter> subms = new List<IAnkenSubmitter>();
            int idx = 0;
            while (idx < _items.Count)
            {
                SubmitAnkenRequest req = _items[idx];
                if (req.Total == 1)
                {
                    idx++;
                    subms.Add(new TandokuAnkenSubmitter(this, req));
                }
                else if (req.Total > 1)
                {
                    int idxto = idx + req.Total;
                    if (idxto > _items.Count)
                    {
                        throw new Exception("連件数と残りの登録案件数が一致しません");
                    }
                    RenkenAnkenSubmitter renken = new RenkenAnkenSubmitter(this);

                    for (int i = idx; i < idxto; i++)
                    {
                        SubmitAnkenRequest r2 = _items[i];
                        renken.AddRequest(r2);
                    }
                    idx = idxto;
                    subms.Add(renken);
                }
                else
                {
                    throw new Exception("案件情報(Total)が不正です");
                }
 
            }

            // The field is assigned only after the whole list is built, so an exception during
            // grouping leaves the previous queue in place.
            _submitters = subms;
        }

        private TokinetSession _tSession;
        /// <summary>
        /// Assigning a session clears the checked flag, so the next CheckSession verifies the new
        /// session with a server call.
        /// </summary>
        public TokinetSession Session { get { return _tSession; } set { _tSession = value; _bSessionChecked = false; } }

        private bool _bSessionChecked;
        private TokinetShinseishaJoho _shinseishaJohoRes;
        public TokinetShinseishaJoho CheckedShinseishaJoho { get { return _shinseishaJohoRes; } }

        /// <summary>
        /// The first call after a session is set makes a test call for applicant information and
        /// requires a non-empty OriginalResult. It then caches that result for
        /// CheckedShinseiszaJoho and skips the call afterwards. On failure the flag stays false, so
        /// the next call tries again.
        /// </summary>
        public void CheckSession()
        {
            if (Session == null)
            {
                throw new Exception("セッションが設定されていません");
            }

            if (!_bSessionChecked)
            {
                TokinetShinseishaJoho r = Session.RetrieveShinseishaJoho();
                if (r.OriginalResult == null || r.OriginalResult.Length < 1)
                {
                    throw new Exception("申請者情報取得テストに失敗しました");
                }
                _bSessionChecked = true;
                _shinseishaJohoRes = r;
            }
        }


        /// <summary>
        /// This acts as a queue: GetNextSubmitter removes workers from index 0. It is empty until
        /// BuildUpSubmitters replaces it.
        /// </summary>
        private List<IAnkenSubmitter> _submitters = new List<IAnkenSubmitter>();

        /// <summary>
        /// Looks only at the queue, not at the state, so it returns false before preparation and
        /// after the last worker has been handed out.
        /// </summary>
        public bool HasNextSubmission()
        {
            if (_submitters != null && _submitters.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The `&lt;` comparison relies on the enum's numeric order. The session is checked before
        /// each worker is taken from the queue, but after the first success the check is only the
        /// cached flag. The caller is responsible for calling Submit on the returned worker.
        /// </summary>
        public IAnkenSubmitter GetNextSubmitter()
        {
            if (_pstate < ProcessState.FixSubmitter)
            {
                throw new Exception("送信準備が未完了です");
            }

            if (!HasNextSubmission())
            {
                return null;
            }

            CheckSession();

            _pstate = ProcessState.InSubmit;
            IAnkenSubmitter subm = _submitters[0];
            _submitters.RemoveAt(0);

            return subm;
        }

        /// <summary>
        /// The values increase in declaration order, and GetNextSubmitter compares them with
        /// `&lt;`, so inserting a member changes that check.
        /// </summary>
        private enum ProcessState
        {
            BeforeSubmit = 0,
            FixSubmitter,
            InSubmit,
            Finished
        }

        /// <summary>
        /// Marks the batch Finished only when the request that reached Finished is the last one in
        /// the list. For example, with five requests, index 4 gives 4+1 &gt;= 5. A request that is
        /// not in this batch skips that step but is still passed to the extension. The two try
        /// blocks keep a failure in one step from skipping the other, and no exception reaches the
        /// calling worker.
        /// </summary>
        internal void OnRequestSubmitStatusChange(SubmitAnkenRequest request)
        {
            try
            {
                int idx = GetItemIndex(request);
                if (idx >= 0)
                {
                    if (request.State == SubmitAnkenRequest.StateType.Finished)
                    {
                        if ((idx + 1) >= _items.Count)
                        {
                            _pstate = ProcessState.Finished;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Log.Write(exp);
            }

            try
            {
                if (this.Extension != null)
                {
                    this.Extension.OnRequestSubmitStatusChange(request);
                }

            }
            catch (Exception exp)
            {
                Log.Write(exp);
            }
        }

        /// <summary>
        /// Each Submit calls this twice, once before OnSubmit and once after it. Extension
        /// exceptions are logged and not rethrown.
        /// </summary>
        internal void OnSubmitterStatusChange(IAnkenSubmitter submitter)
        {
            try
            {
                if (this.Extension != null)
                {
                    this.Extension.OnSubmitterStatusChange(submitter);
                }
            }
            catch (Exception exp)
            {
                Log.Write(exp);
            }

        }

        #region IEnumerable<SubmitAnkenRequest> メンバ

        /// <summary>
        /// Returns the live list's enumerator, so adding a request while enumerating makes
        /// List&lt;T&gt; throw InvalidOperationException.
        /// </summary>
        public IEnumerator<SubmitAnkenRequest> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        #endregion

        #region IEnumerable メンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Gives each worker access to its batch, a list of its requests, result fields and the group
    /// checks. Subclasses supply IsRenken and the actual sending in OnSubmit.
    /// </summary>
    internal abstract class AnkenSubmitterBase : IAnkenSubmitter
    {
        private ILog Log = Logger.GetLog(typeof(AnkenSubmitterBase));

        /// <summary>
        /// The batch is required because the session and every status callback are reached through
        /// it.
        /// </summary>
        protected AnkenSubmitterBase(BatchAnkenSubmitter batchSubmitter)
        {
            if (batchSubmitter == null)
            {
                throw new ArgumentNullException("batchSubmitter");
            }
            _batchSubmitter = batchSubmitter;
        }

        private BatchAnkenSubmitter _batchSubmitter;
        public BatchAnkenSubmitter BatchSubmitter { get { return _batchSubmitter; } }

        public abstract bool IsRenken { get; }

        private List<SubmitAnkenRequest> _items = new List<SubmitAnkenRequest>();
        protected List<SubmitAnkenRequest> RequestItems { get { return _items; } }

        /// <summary>
        /// Only requests still in the Ready state can be put into a worker, so a request that is
        /// already sending or already sent cannot be queued again.
        /// </summary>
        protected void CheckRegRequestState(SubmitAnkenRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            if (request.State != SubmitAnkenRequest.StateType.Ready)
            {
                throw new ArgumentException("既に送信中もしくは送信済みの案件は登録できません");
            }
        }

        /// <summary>
        /// Builds the result record from the batch's current session and the request, stamped with
        /// local time, and attaches it to request.Trace. EvalResultState and FindRequest later read
        /// it from there. The batch must have a session when this runs.
        /// </summary>
        protected ShinseiAnkenSubmitInformation CreateAndSetAnkenSubmitInformation(SubmitAnkenRequest request, DateTime? saishuKoshinNichiji, string shinseiBango, int status)
        {
            if (request == null) { throw new ArgumentNullException("request"); }

            ShinseiAnkenSubmitInformation info = new ShinseiAnkenSubmitInformation();
            info.ActionDate = DateTime.Now;
            info.EndPointID = this.BatchSubmitter.Session.EndPoint.Code.ToString();
            info.UserName = this.BatchSubmitter.Session.UserName;
            info.TokishoCode = request.TokishoCode;
            info.Total = request.Total;
            info.Seq = request.Seq;
            info.DojuniBango = request.DojuniBango;
            info.SaishuKoshinNichiji = saishuKoshinNichiji;
            info.ShinseiBango = shinseiBango;
            info.Status = status;

            info.OriginalAnkenFolder = request.AnkenFolder;
            request.Trace.SubmitInformation = info;

            return info;
        }

        /// <summary>
        /// Trims the number it is given and compares it, ordinal and case-insensitive, with the
        /// number stored in each request's submit record. Requests that have no record are skipped.
        /// Null or empty input returns null.
        /// </summary>
        protected SubmitAnkenRequest FindRequest(string shinseiBango)
        {
            if (!string.IsNullOrEmpty(shinseiBango))
            {
                if (!string.IsNullOrEmpty(shinseiBango))
                {
                    shinseiBango = shinseiBango.Trim();
                }

                foreach (var req in this.GetRequests())
                {
                    var info = req.Trace.SubmitInformation;
                    if (info != null && shinseiBango.Equals(info.ShinseiBango, StringComparison.OrdinalIgnoreCase))
                    {
                        return req;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Until EvalResultState or SetExceptionState runs, these report failure, an empty message
        /// and no error request.
        /// </summary>
        private bool _bSuccess;
        private string _errorMessage = string.Empty;
        private SubmitAnkenRequest _errorRequest;

        public bool IsSuccess { get { return _bSuccess; } }
        public string ErrorMessage { get { return _errorMessage; } }
        public SubmitAnkenRequest ErrorAnkenRequest { get { return _errorRequest; } }

        /// <summary>
        /// Status 0 counts as success. Any other status becomes a failure whose message is looked
        /// up by WsSubmitStatus. A missing record also counts as a failure. Each call overwrites
        /// IsSuccess, but the error request and message change only on failure, so a later success
        /// leaves an earlier error's details in place.
        /// </summary>
        protected void EvalResultState(SubmitAnkenRequest req)
        {
            if(req.Trace.SubmitInformation != null)
            {
                var info = req.Trace.SubmitInformation;
                var status = info.Status;
                if (status == 0)
                {
                    _bSuccess = true;
                }
                else
                {
                    _bSuccess = false;
                    _errorRequest = req;
                    _errorMessage = WsSubmitStatus.GetJpString(status);
                }
            }
            else
            {
                _bSuccess = false;
                _errorRequest = req;
                _errorMessage = "処理結果が得られませんでした";
            }
        }

        /// <summary>
        /// Logs the exception, records it as the worker's failure, and also stores it on the
        /// request when one is given.
        /// </summary>
        protected void SetExceptionState(SubmitAnkenRequest req, Exception ex)
        {
            Log.Write(ex);
            _bSuccess = false;
            _errorRequest = req;
            _errorMessage = ex.Message;
            if (req != null)
            {
                req.SetErrorException(ex);
            }
        }

        /// <summary>
        /// The first pass requires at least two requests. Each request's Total must equal the group
        /// size and its Seq must equal its 1-based position. DojuniBango must stay within 1..Total
        /// and either repeat the previous value or rise by one. Because the previous value starts
        /// at 0, the first request must be 1. Example: [1,1,2,3] passes, [1,3,4,4] fails at the
        /// jump, and [2,...] fails at once.
        /// </summary>
        private void DoRenkenCheck()
        {
            if (this.RequestItems.Count < 2)
            {
                throw new Exception("連件設定は２つ以上の案件が必要です");
            }
            int dojuniden = 0;
            for (int seq = 1; seq <= this.RequestItems.Count; seq++)
            {
                SubmitAnkenRequest req = this.RequestItems[seq - 1];
                if (req.Total != this.RequestItems.Count)
                {
                    throw new Exception("Totalの値が連件全体の値と異なっています");
                }
                if (req.Seq != seq)
                {
                    throw new Exception("Seqの値が不正です");
                }

                if (req.DojuniBango < 1 || req.DojuniBango > req.Total)
                {
                    string msg = string.Format("連件・同順位番号は{0}から{1}の数字を入力して下さい。", 1, req.Total);
                    throw new Exception(msg);
                }
                if (req.DojuniBango != dojuniden && req.DojuniBango != (dojuniden + 1))
                {
                    throw new Exception("連件・同順位番号に飛び番号があるか並びが不正です");
                }

                dojuniden = req.DojuniBango;
            }

            // The second pass opens each request's folder. Every chain must have CheckOn set, and
            // the first request's chain must accept each request's procedure ID in sequence.
            // Requests sharing a DojuniBango must be accepted by the chain of the first request in
            // that run. For [1,1,2], the second request is checked against the first one's chain,
            // and the third request starts a new run.
            IPkgRulePackageChain pkgChain = null;
            int lastDojuniBango = -1;
            IPkgRulePackageChain lastDojuniBangoPkgChain = null;

            for (int seq = 1; seq <= this.RequestItems.Count; seq++)
            {
                SubmitAnkenRequest req = this.RequestItems[seq - 1];
                SdsAnkenFolder af = SdsAnkenFolder.Open(req.AnkenFolder);
                IPkgRulePackageChain curPchain = af.ShinseiFolder.PackageRule.PackageChain;

                if (seq == 1)
                {
                    pkgChain = curPchain;
                }

                if (!curPchain.CheckOn)
                {
                    throw new Exception("許可されていない連件・同順位の組み合わせが指定されています。");
                }

                if (!pkgChain.IsInSequentialOrders(af.ShinseiFolder.TetsuzukiID))
                {
                    throw new Exception("許可されていない連件の組み合わせが指定されています。");
                }

                if (lastDojuniBango == req.DojuniBango)
                {
                    if (!lastDojuniBangoPkgChain.IsInEqualOrder(af.ShinseiFolder.TetsuzukiID))
                    {
                        throw new Exception("許可されていない同順位の組み合わせが指定されています。");
                    }
                }
                else
                {
                    lastDojuniBango = req.DojuniBango;
                    lastDojuniBangoPkgChain = curPchain;
                }
            }
        }

        /// <summary>
        /// The state is set before the batch is notified, so the extension sees InProcess.
        /// </summary>
        protected void OnRequestStart(SubmitAnkenRequest request)
        {
            request.SetState(SubmitAnkenRequest.StateType.InProcess);
            this.BatchSubmitter.OnRequestSubmitStatusChange(request);
        }

        /// <summary>
        /// Notifying the batch here is what lets it move to Finished when the last request in the
        /// batch ends.
        /// </summary>
        protected void OnRequestFinished(SubmitAnkenRequest request)
        {
            request.SetState(SubmitAnkenRequest.StateType.Finished);
            BatchSubmitter.OnRequestSubmitStatusChange(request);
        }

        protected abstract void OnSubmit();

        /// <summary>
        /// The extension sees IsFinished false on the first notification and true on the second. If
        /// OnSubmit throws, the flag stays false and the second notification is skipped.
        /// </summary>
        public void Submit()
        {
            BatchSubmitter.OnSubmitterStatusChange(this);
            OnSubmit();
            _bFinished = true;
            BatchSubmitter.OnSubmitterStatusChange(this);
        }

        /// <summary>
        /// Returns a new array, so callers cannot change the worker's list, although the array
        /// holds the same request objects.
        /// </summary>
        public SubmitAnkenRequest[] GetRequests()
        {
            return _items.ToArray();
        }

        private bool _bFinished;
        public bool IsFinished { get { return _bFinished; } }

        /// <summary>
        /// Group checks run only for workers whose IsRenken is true. Each request then builds its
        /// zip for the endpoint. Any exception propagates to PrepareSubmitters.
        /// </summary>
        public void PrepareSubmit(WsTokinetEndPoint endPoint)
        {
            if (this.IsRenken)
            {
                DoRenkenCheck();
            }

            foreach (var req in this.RequestItems)
            {
                req.CheckAndMakeZip(endPoint);
            }
        }
    }

    internal class TandokuAnkenSubmitter : AnkenSubmitterBase
    {
        private static ILog Log = Logger.GetLog(typeof(TandokuAnkenSubmitter));

        /// <summary>
        /// A request that is not Ready makes this throw, which in turn makes BuildUpSubmitters fail
        /// for the whole batch.
        /// </summary>
        internal TandokuAnkenSubmitter(BatchAnkenSubmitter batchSubmitter, SubmitAnkenRequest request)
            : base(batchSubmitter)
        {
            CheckRegRequestState(request);

            _request = request;

            this.RequestItems.Add(_request);
        }

        public override bool IsRenken { get { return false; } }

        private SubmitAnkenRequest _request;

        /// <summary>
        /// Any exception, including one from OnRequestStart, becomes the worker's failure state
        /// instead of propagating. OnFinishSubmitProcess runs only when nothing threw. The finally
        /// block marks the request Finished in every case, so the batch still sees it complete
        /// after an error.
        /// </summary>
        protected override void OnSubmit()
        {
            try
            {
                this.OnRequestStart(_request);
                var resp = this.BatchSubmitter.Session.SubmitShinseiAnken(_request.GetSubmitZipData(), _request.TokishoCode);

                CreateAndSetAnkenSubmitInformation(_request, resp.SaishuKoshinNichiji, resp.ShinseiBango, resp.Status);

                EvalResultState(_request);
                this._request.OnFinishSubmitProcess();
            }
            catch (Exception exp)
            {
                SetExceptionState(_request, exp);
            }
            finally
            {
                this.OnRequestFinished(_request);
            }
        }
    }
}
