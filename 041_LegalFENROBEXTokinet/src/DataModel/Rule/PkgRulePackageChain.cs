/*
 * Reads two lists of procedure-ID prefixes, SequentialOrder and EqualOrder, from the rule element,
 * and answers whether a given procedure ID starts with one of them. Its own check always reports
 * NoCheck. The lists are exposed through IPkgRulePackageChain for callers to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    public class PkgRulePackageChain : PkgRuleItemBase, IPkgRulePackageChain
    {
        private List<string> _sequentialOrders = new List<string>();
        private List<string> _equalOrder = new List<string>();

        public override void SetXElementValues(System.Xml.Linq.XElement src)
        {
            base.SetXElementValues(src);
            // Any exception while reading is swallowed, so the lists keep whatever entries were
            // added before it. A missing SequentialOrder or EqualOrder element leaves that list
            // empty.
            try
            {
                //順次挿入
                var xb = src.Element("SequentialOrder");
                if(xb != null)
                {
                    foreach (var x in xb.Elements("li"))
                    {
                        _sequentialOrders.Add(x.Value);
                    }
                }
                
                //同時処理
                var yb = src.Element("EqualOrder");
                if(yb != null)
                {
                    foreach(var x in yb.Elements("li"))
                    {
                        _equalOrder.Add(x.Value);
                    }
                }
            }
            catch { }
        }

        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.NoCheck;
            return result;
        }

        #region IPkgRulePackageChain メンバ


        /// <summary>
        /// Each get returns a new array copy, so callers cannot change the stored list through it.
        /// </summary>
        public string[] SequentialOrders
        {
            get { return _sequentialOrders.ToArray(); }
        }

        public string[] EqualOrder
        {
            get { return _equalOrder.ToArray(); }
        }

        /// <summary>
        /// Prefix match ignoring case under the current culture: entry "AB1" matches ID "ab1000"
        /// but not "XAB1". A null or empty ID is never in the list.
        /// </summary>
        private bool IsInList(List<string> tlist, string tetsuzukiId)
        {
            if(!string.IsNullOrEmpty(tetsuzukiId))
            {
                foreach(var item in tlist)
                {
                    //手続IDが、始まっているかどうかで判定
                    if(tetsuzukiId.StartsWith(item, StringComparison.CurrentCultureIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        public bool IsInSequentialOrders(string tetsuzukiId)
        {
            return this.IsInList(this._sequentialOrders, tetsuzukiId);
        }

        public bool IsInEqualOrder(string tetsuzukiId)
        {
            return this.IsInList(this._equalOrder, tetsuzukiId);
        }

        #endregion
    }
}
