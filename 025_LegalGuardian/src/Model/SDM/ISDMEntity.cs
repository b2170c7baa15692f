using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// SDMエンティティを表すインターフェース。
    /// </summary>
    public interface ISDMEntity : IXStreamable, IBindableObjectItemContainer
    {
        /// <summary>
        /// エンティティの定義情報。
        /// </summary>
        ISDMEntityDef EntityDef { get; }

        /// <summary>
        /// 所属者のドメイン
        /// </summary>
        ISDMEntityDomain OwnerEntityDomain { get; set; }

        /// <summary>
        /// 識別力のあるIDを返す。
        /// </summary>
        string EntityID { get; }
   
        /// <summary>
        /// ロールタイプに対応するロールオブジェクトを返す
        /// </summary>
        /// <param name="roleDef">取得したいロールの名前表記。</param>
        /// <returns>見つかったロールオブジェクト。見つからなかった場合はnullが返る。</returns>
        ISDMEntityRole GetRole(ISDMEntityRoleDef roleDef);

        /// <summary>
        /// 属性を操作する。
        /// </summary>
        ISDMPropertySetAccess Properties { get; }

        /// <summary>
        /// 所持しているロールへの参照を返す。
        /// </summary>
        /// <returns>所持しているロールへの参照。</returns>
        ISDMEntityRole[] Roles { get; }
    
        /// <summary>
        /// 指定エンティティのRoleリストにロールを追加する。
        /// </summary>
        /// <param name="role">ロールオブジェクト</param>
        void RegisterRole(ISDMEntityRole role);

        /// <summary>
        /// エンティティの持つRoleの削除(エンティティ開放時に必要)
        /// </summary>
        void RemoveFromDomain();

        /// <summary>
        /// Roleオブジェクトの破壊通告
        /// </summary>
        /// <param name="role"></param>
        void OnDestroyRole(ISDMEntityRole role);

        /// <summary>
        /// ドメインからエンティティの参照を除去された場合
        /// </summary>
        /// <param name="domain"></param>
        void OnRemoveFromDomain(ISDMEntityDomain domain);

        /// <summary>
        /// This returns a copy of the properties, so changes to it do not reach the entity until
        /// SetProperties is called.
        /// </summary>
        ISDMPropertySet MakeCloneProperties();
        void SetProperties(ISDMPropertySet props);
    }
}
