/*
 * Package check rule that always reports Success under its tag name, without looking at the
 * context it is given.
 */
namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    public class PkgRuleAcquire : PkgRuleItemBase
    {
        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.Success;
            return result;
        }
    }
}
