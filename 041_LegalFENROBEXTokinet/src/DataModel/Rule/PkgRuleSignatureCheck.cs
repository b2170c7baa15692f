/*
 * With CheckOn set, fails the package when the application folder's index.rdf reports no signature
 * through HasSign. With CheckOn off, it reports Success rather than NoCheck and never reads
 * index.rdf.
 */
namespace Legal.FENROBEX.Tokinet.DataModel.Rule
{
    public class PkgRuleSignatureCheck : PkgRuleItemBase
    {
        protected override IPkgCheckItemResult DoCheckItem(IPkgCheckCtx ctx)
        {
            PkgCheckItemResultBase result = new PkgCheckItemResultBase(this.TagName);
            result.ResultStatus = PkgCheckItemResultStatus.Success;
            if (this.CheckOn)
            {
                if (!ctx.ShinseiFolder.IndexRdf.HasSign())
                {
                    result.ResultStatus = PkgCheckItemResultStatus.Fail;
                    result.Message = "署名されていない申請案件があります";
                }
            }
            return result;
        }
    }
}
