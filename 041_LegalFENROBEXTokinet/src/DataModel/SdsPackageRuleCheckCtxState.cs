/*
 * Holds the stage, creation or just before sending, at which a package check runs; the value is
 * fixed in the constructor and read through StateType.
 */
namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// パッケージチェックをどの段階(作成時/送信前)で行っているか。
    /// </summary>
    public class SdsPackageRuleCheckCtxState
    {
        public SdsPackageRuleCheckCtxState(SdsPackageRuleCheckCtxStateType stateType)
        {
            this.StateType = stateType;
        }

        public SdsPackageRuleCheckCtxStateType StateType { get; private set; }
    }
}
