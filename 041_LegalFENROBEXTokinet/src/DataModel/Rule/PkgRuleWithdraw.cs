/*
 * Stores the withdrawal procedure ID read from the rule element's li value and exposes it as
 * TorisageTetsuzukiID through IPkgRuleWithdraw. Its own check always reports Success.
 */
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    public class PkgRuleWithdraw : PkgRuleItemBase, IPkgRuleWithdraw
    {
        /// <summary>
        /// Starts as an empty string, so TorisageTetsuzukiID is not null before SetXElementValues
        /// runs.
        /// </summary>
        private string _tetsuzukiID = string.Empty;

        public override void SetXElementValues(XElement src)
        {
            base.SetXElementValues(src);
            _tetsuzukiID = src.GetStringValue("li");
        }

        #region IPkgRuleWithdraw メンバ

        public string TorisageTetsuzukiID
        {
            get { return _tetsuzukiID; }
        }

        #endregion

        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.Success;
            return result;
        }
    }
}
