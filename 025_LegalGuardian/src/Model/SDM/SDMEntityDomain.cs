/*
 * Base for an entity domain: a space that owns a set of entities, identifies itself by an ID
 * generated at construction, and writes and reads itself with its entities. Entities are held by
 * EntityHolderImpl, which is created on first use, compares entities by reference and notifies
 * each entity when it is removed. Registration is mutual with SDMEntity.OwnerEntityDomain, so an
 * entity belongs to at most one domain and appears in its list once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// SDMEntityDomain 情報空間
    /// </summary>
    public abstract class SDMEntityDomain : ISDMEntityDomain
    {
        /// <summary>
        /// SDMEntityDomainの内容の外部化
        /// </summary>
        /// <param name="target"></param>
        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            // Writes the domain ID, then an Entities element holding one child per entity.
            using (IXExternalizeStreamElement eiddee = target.CreateElement(STREAM_ELEMENT_NAME_EntityDomainID))
            {
                this.EntityDomainIDValue.ExternalizeTo(eiddee);
            }

            using (IXExternalizeStreamElement eents = target.CreateElement(STREAM_ELEMENT_NAME_Entities))
            {
                this.EntityHolder.ExternalizeTo(eents);
            }
        }
        /// <summary>
        /// SDMEntityDomainの内容の内部化
        /// </summary>
        /// <param name="source"></param>
        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            // Reads children until ReadElement returns null. The two known names may come in any
            // order, and others are skipped.
            while (true)
            {
                using (IXInternalizeStreamElement ie = source.ReadElement())
                {
                    if (ie == null)
                    {
                        break;
                    }
                    else if (ie.ElementName.Equals(STREAM_ELEMENT_NAME_EntityDomainID))
                    {
                        // Replaces the ID generated at construction with the stored one.
                        this.EntityDomainIDValue.InternalizeFrom(ie);
                    }
                    else if (ie.ElementName.Equals(STREAM_ELEMENT_NAME_Entities))
                    {
                        this.EntityHolder.InternalizeFrom(ie);
                    }
                }
            }
        }

        /// <summary>
        /// このEntityDomainに属するEntityの管理
        /// </summary>
        private class EntityHolderImpl
        {
            private SDMEntityDomain owner;
            /// <summary>
            /// このEntityDomainに属しEntityの管理リスト
            /// </summary>
            private List<ISDMEntity> entList = new List<ISDMEntity>();

            public EntityHolderImpl(SDMEntityDomain owner)
            {
                this.owner = owner;
            }

            #region データ操作

            /// <summary>
            /// Registers by reference: an entity already listed is not added again, which ends the
            /// mutual calls between RegisterEntity and the entity's OwnerEntityDomain setter.
            /// </summary>
            public void Register(ISDMEntity entity)
            {
                ISDMEntity ent = this.FindEntity(entity);
                if (ent == null)
                {
                    this.entList.Add(entity);
                }
            }

            public void RemoveEntity(ISDMEntity entity)
            {
                ISDMEntity ent = this.FindEntity(entity);
                if (ent != null)
                {
                    // The entity is told first, which destroys its roles and clears its domain,
                    // and only then leaves the list. An entity not in the list is left untouched.
                    entity.OnRemoveFromDomain(this.owner);
                    this.entList.Remove(entity);
                }
            }
            #endregion
            #region 出力

            public void ExternalizeTo(IXExternalizeStreamElement target)
            {
                foreach (ISDMEntity ent in entList)
                {
                    // Each entity's element is named after its EntityDef.Name. InternalizeFrom
                    // passes that name to SDMEntityRepository.CreateEntity, so the name is what
                    // ties written and read entities together.
                    string eName = ent.EntityDef.Name;
                    IXExternalizeStreamElement extEnt = target.CreateElement(eName);
                    try
                    {
                        ent.ExternalizeTo(extEnt);
                    }
                    finally
                    {
                        if (extEnt != null)
                        {
                            extEnt.Dispose();
                        }
                    }
                }
            }

            public void InternalizeFrom(IXInternalizeStreamElement source)
            {
                // The list starts empty, so the stream replaces the held entities instead of
                // adding to them.
                this.entList.Clear();
                while (true)
                {
                    using (IXInternalizeStreamElement ise = source.ReadElement())
                    {
                        if (ise == null)
                        {
                            break;
                        }
                        string entKindName = ise.ElementName;
                        ISDMEntity ent = SDMEntityRepository.CreateEntity(entKindName);
                        // The entity is filled before RegisterEntity, which sets its
                        // OwnerEntityDomain to this domain and lists it.
                        ent.InternalizeFrom(ise);
                        owner.RegisterEntity(ent);
                    }
                }
            }
            #endregion

            #region チェック・アクセス系

            public ISDMEntity FindEntity(ISDMEntity entity)
            {
                foreach (ISDMEntity ent in this.entList)
                {
                    // Compares by reference, so two distinct entities with equal content are both
                    // kept.
                    if (ent == entity)
                    {
                        return ent;
                    }
                }
                return null;
            }

            public ISDMEntity[] FindEntity(ISDMEntityDef def)
            {
                List<ISDMEntity> retList = new List<ISDMEntity>();
                // A null definition gives an empty array. Matches come back in registration order.
                if (def != null)
                {
                    foreach (ISDMEntity ent in this.entList)
                    {
                        if (ent.EntityDef.Equals(def))
                        {
                            retList.Add(ent);
                        }
                    }
                }
                return retList.ToArray();
            }

            public ISDMEntity GetEntityById(string entityId)
            {
                // A null or empty ID finds nothing. IDs compare ignoring case, and the first match
                // in registration order wins.
                if (!String.IsNullOrEmpty(entityId))
                {
                    foreach (ISDMEntity ent in this.entList)
                    {
                        if (ent.EntityID.Equals(entityId, StringComparison.OrdinalIgnoreCase))
                        {
                            return ent;
                        }
                    }
                }
                return null;
            }

            public ISDMEntity[] GetAllEntities()
            {
                // Returns a copy of the list, so callers may remove entities while looping over
                // the result.
                return this.entList.ToArray();
            }
            #endregion
        }


        private const string STREAM_ELEMENT_NAME_EntityDomainID = "EntityDomainID";
        private const string STREAM_ELEMENT_NAME_Entities = "Entities";

        /// <summary>
        /// Generated for each instance; InternalizeFrom overwrites it with the stored ID.
        /// </summary>
        private SDMStringValue EntityDomainIDValue = new SDMStringValue(SDMImplUtil.GenerateID());

        private ISDMEntityDomainDef entityDomainDef;
        private EntityHolderImpl _entHolder;
        private EntityHolderImpl EntityHolder 
        {
            get
            {
                if (_entHolder == null)
                {
                    _entHolder = new EntityHolderImpl(this);
                }
                return _entHolder;
            }
        }

        #region 初期化
        protected SDMEntityDomain(ISDMEntityDomainDef entityDomainDef)
        {
            if (entityDomainDef == null)
            {
                throw new ArgumentNullException("entityDomainDef");
            }
            this.entityDomainDef = entityDomainDef;
        }
        #endregion

        #region ISDMEntityDomain メンバ

        /// <summary>
        /// EntityDomainの定義
        /// </summary>
        public ISDMEntityDomainDef EntityDomainDef
        {
            get { return entityDomainDef; }
        }

        /// <summary>
        /// 生成(Instantiate)時に割り振られるGUIDで表されるID
        /// </summary>
        public string EntityDomainID
        {
            get { return EntityDomainIDValue.ToString(); }
        }

        /// <summary>
        /// Entityの登録処理
        /// </summary>
        /// <param name="entity"></param>
        public void RegisterEntity(ISDMEntity entity)
        {
            // A null entity is ignored. An entity owned by another domain makes this throw before
            // either domain's list changes.
            if (entity == null)
            {
                return;
            }
            // An entity without a domain is given this one through its setter, which calls back
            // into this method before the Register below. Register's reference check keeps the
            // entity listed once.
            if (entity.OwnerEntityDomain == null)
            {
                //initially belonging request
                entity.OwnerEntityDomain = this;
            }
            else if (entity.OwnerEntityDomain != this)
            {
                throw new Exception("既に別のDomainに属しているEntityを設定しようとしています");
            }
            this.EntityHolder.Register(entity);
        }

        /// <summary>
        /// Entityの定義に対応する実体を返す（複数ある可能性があるので配列で返す）
        /// </summary>
        /// <param name="def"></param>
        /// <returns></returns>
        public ISDMEntity[] FindEntity(ISDMEntityDef def)
        {
            return EntityHolder.FindEntity(def);
        }

        /// <summary>
        /// 実体をEntityIDで取得する
        /// </summary>
        /// <param name="entityId"></param>
        /// <returns></returns>
        public ISDMEntity GetEntityById(string entityId)
        {
            return EntityHolder.GetEntityById(entityId);
        }
        /// <summary>
        /// このDomainに属しているEntityの解放処理
        /// </summary>
        /// <param name="entity"></param>
        public void RemoveEntity(ISDMEntity entity)
        {
            // An entity not in this domain's list is ignored and not notified.
            EntityHolder.RemoveEntity(entity);
        }

        /// <summary>
        /// このドメインに登録されているすべてのEntityを取得する
        /// </summary>
        /// <returns></returns>
        public ISDMEntity[] GetAllEntities()
        {
            return EntityHolder.GetAllEntities();
        }
        #endregion
    }
}
