/*
 * Runs a folder's package rule against a new context per DoCheck call. The constructor fixes the
 * folder, the stage and the endpoint; DoCheck builds a CheckCtx from them and hands it to the
 * folder's PackageRule.Check. Results added to the context through AddItemResult are kept in
 * order, and the caller reads TotalResult or the item lists from the returned context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 申請フォルダに、その様式のパッケージルール(pkg_rule.xml)のチェックをかける。
    /// </summary>
    public class SdsPackageRuleChecker
    {
        private SdsShinseiFolder _folder;
        private SdsPackageRuleCheckCtxState _state;
        private WsTokinetEndPoint _endPoint;

        public SdsPackageRuleChecker(SdsShinseiFolder folder, SdsPackageRuleCheckCtxStateType stateType, WsTokinetEndPoint endPoint)
        {
            // Only the folder is required; the endpoint may be null and is passed through to the
            // context unchanged.
            if (folder == null) throw new ArgumentNullException("folder");
            _folder = folder;
            _state = new SdsPackageRuleCheckCtxState(stateType);
            _endPoint = endPoint;
        }

        public SdsShinseiFolder ShinseiFolder
        {
            get { return _folder; }
        }

        /// <summary>
        /// 申請フォルダの様式のパッケージルールでチェックし、結果を持つコンテキストを返す。
        /// </summary>
        public IPkgCheckCtx DoCheck()
        {
            // A new context per call, so results and the cached submit items never carry over from
            // one check to the next.
            CheckCtx ctx = new CheckCtx(_folder, _state, _endPoint);
            _folder.PackageRule.Check(ctx);
            return ctx;
        }

        private class CheckCtx : IPkgCheckCtx
        {
            private List<IPkgCheckItemResult> _results = new List<IPkgCheckItemResult>();
            private SdsSubmitShinseiItemCollection _submitItems;

            public CheckCtx(SdsShinseiFolder folder, SdsPackageRuleCheckCtxState state, WsTokinetEndPoint endPoint)
            {
                this.ShinseiFolder = folder;
                this.CtxState = state;
                this.EndPoint = endPoint;
            }

            public SdsShinseiFolder ShinseiFolder { get; private set; }
            public SdsPackageRuleCheckCtxState CtxState { get; private set; }
            public WsTokinetEndPoint EndPoint { get; private set; }

            public SdsSubmitShinseiItemCollection SubmitItems
            {
                get
                {
                    // GetSubmitItems runs at most once per context, on first access, so rules that
                    // return early never trigger it and all rules in one check share the same
                    // collection.
                    if (_submitItems == null) _submitItems = this.ShinseiFolder.GetSubmitItems();
                    return _submitItems;
                }
            }

            public void AddItemResult(IPkgCheckItemResult result)
            {
                // Null results are dropped so that TotalResult and the filters below need no null
                // checks.
                if (result != null) _results.Add(result);
            }

            /// <summary>
            /// 1件でも Fail があれば Fail、Success があれば Success、それ以外は NoCheck。
            /// </summary>
            public PkgCheckItemResultStatus TotalResult
            {
                get
                {
                    // Starts at NoCheck so an empty list or one with only NoCheck results stays
                    // NoCheck; e.g. NoCheck, Success, Fail returns Fail at the third item, and
                    // NoCheck, Success returns Success.
                    var total = PkgCheckItemResultStatus.NoCheck;
                    foreach (var r in _results)
                    {
                        if (r.ResultStatus == PkgCheckItemResultStatus.Fail) return PkgCheckItemResultStatus.Fail;
                        if (r.ResultStatus == PkgCheckItemResultStatus.Success) total = PkgCheckItemResultStatus.Success;
                    }
                    return total;
                }
            }

            public IPkgCheckItemResult[] GetItemResults()
            {
                // Returns a new array in the order the results were added, so callers cannot
                // change the stored list.
                return _results.ToArray();
            }

            public IPkgCheckItemResult[] GetErrorItemResults()
            {
                // Keeps only Fail results, in the order they were added; an empty array when
                // nothing failed.
                return _results.Where(r => r.ResultStatus == PkgCheckItemResultStatus.Fail).ToArray();
            }
        }
    }
}
