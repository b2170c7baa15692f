/*
 * Declares a role that keeps an entity's external references. It lists them all or filters them by
 * role name, adds one and returns the stored value, and releases one without the removal callback.
 * Separately, it receives notice when another entity's reference has been cut.
 */
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// 外部参照情報を管理するためのロールのインターフェース
    /// </summary>
    public interface ISDMExternalReferenceRole : ISDMEntityRole, IXStreamable
    {
        ExternalReferenceInfoValue[] GetAllExternalReferenceInfo();
        ExternalReferenceInfoValue[] FindExternalReferenceInfoByRoleName(string roleName);

        ExternalReferenceInfoValue SetExternalReference(ExternalReferenceInfoValue otherRef);

        /// <summary>
        /// 外部参照を開放する。
        /// OnRemoveExternalReferenceコールバックは発生しないことを注目されたし。
        /// </summary>
        ExternalReferenceInfoValue OnRemoveExternalReferenceInfo(ExternalReferenceInfoValue infoValue);

        /// <summary>
        /// 外部参照が離断されたイベントを大元から受け取るために利用する
        /// </summary>
        /// <param name="otherEntity">参照情報</param>
        void OnRemoveExternalReference(ISDMEntity otherEntity);
    }
}
