/*
 * Package rule that takes no part in checking: its check always reports NoCheck under its tag
 * name, whatever the context holds.
 */
namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    /// <summary>
    /// 添付書類一式
    /// </summary>
    public class PkgRuleDownloadYoshiki : PkgRuleItemBase
    {
        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.NoCheck;
            return result;
        }
    }
}
