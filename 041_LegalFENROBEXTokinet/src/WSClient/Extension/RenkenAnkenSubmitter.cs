/*
 * Sends a chain of linked requests one at a time through the session's SubmitRenkenShinseiAnken
 * and stops at the first failure. OnSubmit first validates the registered list with
 * CheckSubmitItems, then calls SubmitItem for each request in list order. SubmitItem records each
 * response's status and keeps the latest non-empty 申請番号 and 最終更新日時 arrays from any response. After
 * every send succeeds, SetFinalResult copies those arrays into each request's trace by index, and
 * then OnFinishSubmitProcess runs for each request. On a failed send, or on any exception,
 * SetRenkenBreak flags every request and notifies the batch submitter for each one.
 */
using System;
using System.Text;

namespace Legal.FENROBEX.Tokinet.WSClient.Extension
{
    class RenkenAnkenSubmitter: AnkenSubmitterBase
    {
        /// <summary>
        /// The batch submitter given here is the source of the Session used to send and of the
        /// OnRequestSubmitStatusChange notifications used below.
        /// </summary>
        internal RenkenAnkenSubmitter(BatchAnkenSubmitter batchSubmitter): base(batchSubmitter)
        {
        }

        /// <summary>
        /// 連件登記申請として登録
        /// </summary>
        /// <param name="request"></param>
        public void AddRequest(SubmitAnkenRequest request)
        {
            CheckRegRequestState(request);
            // The order of addition matters: CheckSubmitItems requires the item at index i to
            // carry Seq i+1, and the response arrays are later matched to items by that same
            // index.
            RequestItems.Add(request);
        }
        /// <summary>
        /// 連件申請
        /// </summary>
        public override bool IsRenken
        {
            get { return true; }
        }

        /// <summary>
        /// 連件申請の送信処理
        /// </summary>
        protected override void OnSubmit()
        {
            try
            {
                // Validation runs before any network call, so an inconsistent set throws into the
                // catch and breaks the chain without sending anything.
                CheckSubmitItems(); //送信連件情報の妥当性チェック

                foreach (SubmitAnkenRequest submitItem in RequestItems)
                {
                    SubmitItem(submitItem);
                    // IsSuccess is checked after each send. On the first failure the remaining
                    // items are not sent, and every item, including those already sent, is flagged
                    // as broken.
                    if (!IsSuccess) {
                        SetRenkenBreak();
                        return;
                    }
                }
                // This can throw when no 申請番号 array arrived or it is too short. It then lands in
                // the catch and breaks the chain even though every send succeeded.
                SetFinalResult();

                foreach (SubmitAnkenRequest submitItem in RequestItems)
                {
                    // Runs only after SetFinalResult, because OnFinishSubmitProcess reads the
                    // ShinseiBango that SetFinalResult writes into each trace.
                    submitItem.OnFinishSubmitProcess();//  案件毎の終了処理
                }
            }
            catch (Exception ex)
            {
                // Null is passed as the request because this failure is not tied to one item.
                SetExceptionState(null,ex);
                SetRenkenBreak();

            }

        }

        /// <summary>
        /// Marks every registered request, not only the unsent ones. An exception from a
        /// notification is logged and swallowed, so this call never throws out of OnSubmit's catch
        /// block.
        /// </summary>
        private void SetRenkenBreak()
        {
            try
            {
                foreach (SubmitAnkenRequest submitItem in RequestItems)
                {
                    submitItem.IsRenkenBreak = true;
                    BatchSubmitter.OnRequestSubmitStatusChange(submitItem);// 中断を通知
                }
            }
            catch (Exception ex) {
                Log.Write(ex);
            }
        }
        private void CheckSubmitItems()
        {
            // Example: three items each with Total 3 and Seq 1, 2, 3 pass. If the second item had
            // Seq 3, or any Total were 2, the check would throw. DojuniBango only has an upper
            // bound of total, so 0 or negative values pass.
            if (RequestItems.Count < 2) throw new Exception("連件申請は２件以上の案件が必要です");

            int total = 0;
            SubmitAnkenRequest request = RequestItems[0];
            total = request.Total;
            if (total != RequestItems.Count) throw new Exception("送信連件の総数と登録されている案件の数が違います");

            for (int i = 0; i < RequestItems.Count; i++)
            {
                SubmitAnkenRequest item = RequestItems[i];
                int dojuniSeq = i + 1;
                if (item.Total != total ||
                    item.Seq != dojuniSeq ||
                    item.DojuniBango > total)
                {
                    throw new Exception("送信パラメータ情報が不正です");
                }
            }

        }
        /// <summary>
        /// Shared between SubmitItem and SetFinalResult/MakeRenkenLinks. A later response with a
        /// null or empty array does not overwrite one received earlier.
        /// </summary>
        private DateTime?[] _saishuKoshinNichijis { get; set; }
        private string[] _shinseiBangos { get; set; }
        /// <summary>
        /// サーバーに送信要求する
        /// </summary>
        /// <param name="request"></param>
        private void SubmitItem(SubmitAnkenRequest request)
        {
            try
            {
                // OnRequestStart and OnRequestFinished bracket each send. The finally block makes
                // the finish call run even when the send throws.
                OnRequestStart(request);
                ITokinetRenkenShinseiAnkenSubmitResponse  response = BatchSubmitter.Session.SubmitRenkenShinseiAnken(
                    request.GetSubmitZipData(),
                    request.TokishoCode,
                    request.Seq,
                    request.Total,
                    request.DojuniBango);
                    CreateAndSetAnkenSubmitInformation(request, null, string.Empty,response.Status);
                    if (response.SaishuKoshinNichijis != null && response.SaishuKoshinNichijis.Length > 0)
                    {
                        _saishuKoshinNichijis = response.SaishuKoshinNichijis;
                    }
                    if (response.ShinseiBangos != null && response.ShinseiBangos.Length > 0)
                    {
                        _shinseiBangos = response.ShinseiBangos;
                    }


                    EvalResultState(request);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown. This item's failure state is set here, and
                // OnSubmit detects it through IsSuccess.
                SetExceptionState(request, ex);
            }
            finally
            {
                OnRequestFinished(request);
            }
        }

        /// <summary>
        /// A missing or too-short 申請番号 array is fatal, whereas problems with the 最終更新日時 array are
        /// only logged. Index i of each array is applied to RequestItems[i], which is the item with
        /// Seq i+1.
        /// </summary>
        private void SetFinalResult()
        {
            int cnt = RequestItems.Count;
            if (_shinseiBangos == null)
            {
                throw new Exception("連件の申請番号が受信できませんでした");
            }
            if (_shinseiBangos.Length < cnt)
            {
                throw new Exception("受信した連件の申請番号の数が不正です");
            }
            string shinseiBangos = string.Empty;

            // Example: numbers ["A","B"] give "A,B", which is stored as RenkenBangos on every
            // item.
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _shinseiBangos.Length; i++)
            {
                if (i > 0) sb.Append(',');
                sb.Append(_shinseiBangos[i]);
            }
            shinseiBangos = sb.ToString();
            for (int i = 0; i < _shinseiBangos.Length; i++)
            {
                if (RequestItems[i].Trace.SubmitInformation != null)
                {
                    RequestItems[i].Trace.SubmitInformation.ShinseiBango = _shinseiBangos[i];
                    RequestItems[i].Trace.SubmitInformation.RenkenBangos = shinseiBangos;
                    // MakeRenkenLinks builds a new collection on each call, so each trace gets its
                    // own collection listing all items.
                    RequestItems[i].Trace.SubmitInformation.RenkenLinks = MakeRenkenLinks();
                }
            }
            try
            {
                if (_saishuKoshinNichijis == null)
                {
                    throw new Exception("連件の最終更新日時が受信できませんでした");
                }
                if (_saishuKoshinNichijis.Length < cnt)
                {
                    throw new Exception("受信した連件の最終更新日時の数が不正です");
                }
                for (int i = 0; i < _saishuKoshinNichijis.Length; i++)
                {
                    if (RequestItems[i].Trace.SubmitInformation != null)
                    {
                        RequestItems[i].Trace.SubmitInformation.SaishuKoshinNichiji = _saishuKoshinNichijis[i];
                    }
                }

            }
            catch (Exception ex)
            {
                // 最終更新日時は取れなくてもエラーにしない
                Log.Write(ex);
            }
        }

        /// <summary>
        /// Pairs each request's AnkenFolder with the 申請番号 at the same index. It relies on
        /// _shinseiBangos having been checked by SetFinalResult first.
        /// </summary>
        private DataModel.RenkenLinkItemCollection MakeRenkenLinks()
        {
            DataModel.RenkenLinkItemCollection coll = new DataModel.RenkenLinkItemCollection();
            for (int i = 0; i < _shinseiBangos.Length; i++)
            {
                DataModel.RenkenLinkItem item = new DataModel.RenkenLinkItem();
                item.OriginalAnkenFolder = RequestItems[i].AnkenFolder;
                item.ShinseiBango = _shinseiBangos[i];
                coll.Add(item);
            }
            return coll;
        }
        private static JalsaLia.Util.Logging.ILog Log
            = JalsaLia.Util.Logging.Logger.GetLog(typeof(TandokuAnkenSubmitter));
    }
}
