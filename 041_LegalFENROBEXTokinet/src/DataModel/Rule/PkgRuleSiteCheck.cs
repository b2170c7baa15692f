/*
 * Package rule for the SiteCheck tag whose check always reports NoCheck under its tag name and
 * never reads the context it is given.
 */
using JalsaLia.Util.Xml;
using JalsaLia.Util.Logging;

namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    /// <summary>
    /// このクラスの字チェック機能は廃止
    /// </summary>
    public class PkgRuleSiteCheck : PkgRuleItemBase
    {
        static ILog Log = Logger.GetLog(typeof(PkgRuleSiteCheck));

        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            var result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.NoCheck;
            return result;
        }
    }
}
