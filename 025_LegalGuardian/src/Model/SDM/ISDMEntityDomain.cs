/*
 * Declares a domain that holds entities and can itself be streamed. The domain has a definition
 * and an id. Entities are registered and removed individually and can be found by entity
 * definition, by entity id, or all together.
 */
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// ドメインの定義。実装オブジェクトはタイプ名をドメイン名とします。
    /// </summary>
    public interface ISDMEntityDomain : IXStreamable
    {
        /// <summary>
        /// 所属するドメインの定義情報。
        /// </summary>
        ISDMEntityDomainDef EntityDomainDef { get; }

        /// <summary>
        /// ドメイン内でのエンティティ識別ＩＤ
        /// </summary>
        string EntityDomainID { get; }

        void RegisterEntity(ISDMEntity entity);
        ISDMEntity[] FindEntity(ISDMEntityDef def);

        ISDMEntity GetEntityById(string entityId);

        void RemoveEntity(ISDMEntity entity);
        ISDMEntity[] GetAllEntities();
    }
}
