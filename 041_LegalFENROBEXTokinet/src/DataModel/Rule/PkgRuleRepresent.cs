/*
 * Reports Fail when the context's endpoint exists with Code 1 and this rule's CheckOn flag is off.
 * A null endpoint, any other code, or CheckOn being on all give Success.
 */
namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    public class PkgRuleRepresent : PkgRuleItemBase
    {
        #region メソッド

        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.Success;

            //受付代行可能でないのに、受付代行可能フラグが立っている場合、エラーとする。
            var ep = ctx.EndPoint;
            if (ep != null && ep.Code == 1)
            {
                if (!this.CheckOn)
                {
                    result.ResultStatus = PkgCheckItemResultStatus.Fail;
                    result.Message = "受付代行システムへ送信できない申請が含まれています";
                }
            }
            return result;
        }
        #endregion
    }
}
