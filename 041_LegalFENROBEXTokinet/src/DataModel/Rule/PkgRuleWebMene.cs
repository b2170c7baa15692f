/*
 * Package rule whose check always reports NoCheck under its tag name, ignoring the context
 * entirely.
 */
namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    public class PkgRuleWebMene : PkgRuleItemBase
    {
        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.NoCheck;
            return result;
        }
    }
}
