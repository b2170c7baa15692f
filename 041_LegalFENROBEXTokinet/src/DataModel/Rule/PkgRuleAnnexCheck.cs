/*
 * Returns a result that starts as Success and fails only when CheckOn is false and a submitted
 * item is an attachment whose Shubetsu is not AttachmentExfont.
 */
namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    /// <summary>
    /// 添付ファイルの可否。check が true でない手続に添付ファイルがあればエラー。
    /// </summary>
    public class PkgRuleAnnexCheck : PkgRuleItemBase
    {
        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.Success;
            if (!this.CheckOn)
            {
                foreach (var item in ctx.SubmitItems)
                {
                    if (item.IsAttachment && item.Shubetsu != SdsSubmitItemShubetsu.AttachmentExfont)
                    {
                        result.ResultStatus = PkgCheckItemResultStatus.Fail;
                        result.Message = "添付ファイルを添付できない手続です";
                        // The first offending item decides the result, so later items are not
                        // examined; with no items the rule passes.
                        break;
                    }
                }
            }
            return result;
        }
    }
}
