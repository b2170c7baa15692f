/*
 * Reports Fail when the application is a correction (IsHosei returns true) while this rule's
 * CheckOn flag is off. Every other combination, including a correction with the flag on, reports
 * Success.
 */
namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    public class PkgRuleCorrect : PkgRuleItemBase
    {
        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.Success;

            //補正不可手続であるかどうか
            if(ctx.ShinseiFolder.Shinseisho.IsHosei())
            {
                if (!this.CheckOn)
                {
                    result.ResultStatus = PkgCheckItemResultStatus.Fail;
                    result.Message = "補正できない様式に対して補正を設定しています";
                }
            }
            return result;
        }
    }
}
