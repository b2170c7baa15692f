/*
 * Base for model entities that carry a property set, a list of roles and membership in one entity
 * domain. The property set and the role container are created on first use. The entity ID is
 * generated at construction and replaced when a stored one is read. Membership is kept on both
 * sides, and duplicate checks end the mutual calls. Setting OwnerEntityDomain calls the domain's
 * RegisterEntity, and attaching a role through RegisterRole or the role's OwnerEntity setter calls
 * back here. GetObjectItem lets object paths reach properties and roles by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    public abstract class SDMEntity : ISDMEntity
    {
        private const string STREAM_ELEMENT_NAME_EntityID = "EntityID";
        private const string STREAM_ELEMENT_NAME_Properties = "Properties";
        private const string STREAM_ELEMENT_NAME_Roles = "Roles";
        
        /// <summary>
        /// Set once by the constructor and never null, which the lazy PropertySet creation relies
        /// on.
        /// </summary>
        private ISDMEntityDef entityDef;
        /// <summary>
        /// Null until the entity joins a domain, and set back to null only by OnRemoveFromDomain.
        /// </summary>
        private ISDMEntityDomain entityDomain;
		private SDMPropertySet _propSet;
		private SDMPropertySet PropertySet
		{
			get
			{
				if (_propSet == null)
				{
					// The concrete set is built from EntityDef.PropertySetDef the first time
					// properties are read, written or streamed.
					_propSet = SDMImplUtil.CreatePropertySetObject(this.EntityDef.PropertySetDef);
				}
				return _propSet;
			}
		}

        private RoleContainer _roleHolder;
        private RoleContainer RoleHolder
        {
            get
            {
                if (_roleHolder == null)
                {
                    _roleHolder = new RoleContainer(this);
                }
                return _roleHolder;
            }
        }
        /// <summary>
        /// A new ID is generated for every instance, even one about to be filled by
        /// InternalizeFrom, where the stored ID overwrites it.
        /// </summary>
        private SDMStringValue EntityIDValue = new SDMStringValue(SDMImplUtil.GenerateID());

        #region 初期化

        protected SDMEntity(ISDMEntityDef entityDef)
        {
            if (entityDef == null)
            {
                throw new ArgumentNullException("entityDef");
            }
            this.entityDef = entityDef;
        }
        #endregion

        #region IXStreamable メンバ

        /// <summary>
        /// SDMEntityの外部化
        /// </summary>
        /// <param name="target"></param>
        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            // Writes three child elements in the order EntityID, Properties, Roles, disposing each
            // before the next is created. Writing forces the lazy property set and role container
            // into existence.
            using (IXExternalizeStreamElement ee = target.CreateElement(STREAM_ELEMENT_NAME_EntityID))
            {
                this.EntityIDValue.ExternalizeTo(ee);
            }
            using (IXExternalizeStreamElement ep = target.CreateElement(STREAM_ELEMENT_NAME_Properties))
            {
                this.PropertySet.ExternalizeTo(ep);
            }

            using (IXExternalizeStreamElement er = target.CreateElement(STREAM_ELEMENT_NAME_Roles))
            {
                this.RoleHolder.ExternalizeTo(er);
            }
        }

        /// <summary>
        /// SDMEntityの内部化
        /// </summary>
        /// <param name="source"></param>
        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            // Reads child elements until ReadElement returns null and dispatches them by name in
            // any order, skipping other names. Roles read here are added to those already held
            // rather than replacing them.
            while (true)
            {
                using (IXInternalizeStreamElement ie = source.ReadElement())
                {
                    if (ie == null)
                    {
                        break;
                    }
                    if (ie.ElementName.Equals(STREAM_ELEMENT_NAME_EntityID))
                    {
                        this.EntityIDValue.InternalizeFrom(ie);
                    }
                    else if (ie.ElementName.Equals(STREAM_ELEMENT_NAME_Properties))
                    {
                        this.PropertySet.InternalizeFrom(ie);
                    }
                    else if (ie.ElementName.Equals(STREAM_ELEMENT_NAME_Roles))
                    {
                        this.RoleHolder.InternalizeFrom(ie);
                    }
                }
            }
        }

        #endregion

        #region ISDMEntity メンバ

        public ISDMEntityDef EntityDef
        {
            get { return entityDef; }
        }

        /// <summary>
        /// この実体が属しているEntityDomain
        /// </summary>
        public ISDMEntityDomain OwnerEntityDomain
        {
            get 
            {
                return this.entityDomain; 
            }
            set 
            {
                // A null value is ignored rather than clearing membership; leaving a domain goes
                // through OnRemoveFromDomain instead.
                if (value == null)
                {
                    return;
                }
                // Assigning a different domain throws. Assigning the same one again only repeats
                // the registration.
                if (this.entityDomain != null)
                {
                    if (this.entityDomain != value)
                    {
                        throw new Exception("既にEntityDomainに属しているので新たなDomainに設定できません");
                    }
                }
                else
                {
                    this.entityDomain = value;
                }
                // Trace: domain D calls RegisterEntity(e) while e has no domain, which sets this
                // property. The field is set first, so the nested D.RegisterEntity(e) sees D as
                // owner and lists e. The outer call's Register then finds e already listed and
                // adds nothing.
                this.entityDomain.RegisterEntity(this);
            }
        }

        /// <summary>
        /// 生成(new)時に割り振られるID
        /// </summary>
        public string EntityID
        {
            // After InternalizeFrom this is the ID read from the stream.
            get { return EntityIDValue.ToString(); }
        }

        /// <summary>
        /// プロパティ一覧へのアクセスインターフェイス
        /// </summary>
        public ISDMPropertySetAccess Properties
        {
            get{ return PropertySet;}
        }

        /// <summary>
        /// 関連ロール一覧
        /// </summary>
        public ISDMEntityRole[] Roles
        {
            get{ return RoleHolder.GetAllRoles();}
        }

        /// <summary>
        /// 関連Roleの取得
        /// </summary>
        /// <param name="roleDef"></param>
        /// <returns></returns>
        public ISDMEntityRole GetRole(ISDMEntityRoleDef roleDef)
        {
            return RoleHolder.GetRole(roleDef);
        }
        /// <summary>
        /// Role登録
        /// </summary>
        /// <param name="role"></param>
        public void RegisterRole(ISDMEntityRole role)
        {
            if (role == null)
            {
                return;
            }
            // A role with no owner is attached by setting its OwnerEntity, and that setter calls
            // back into this method, which reaches RoleHolder.RegisterRole. The outer call's
            // RegisterRole then finds the role's RoleDef present and adds nothing.
            if (role.OwnerEntity == null)
            {
                role.OwnerEntity = this;
            }
            else if (role.OwnerEntity != this)
            {
                throw new Exception("既に別のEntityに属しているRoleを設定しようとしています");
            }
            // Roles are kept one per RoleDef. A second role with an equal RoleDef is not listed,
            // although its OwnerEntity has already been set to this entity.
            RoleHolder.RegisterRole(role);
        }

        /// <summary>
        /// DomainからのEntity解放
        /// </summary>
        public void RemoveFromDomain()
        {
            if (this.OwnerEntityDomain == null)
            {
                return;
            }
            // The domain's RemoveEntity calls OnRemoveFromDomain here, which destroys the roles
            // and clears the domain, before dropping the entity from its list.
            this.OwnerEntityDomain.RemoveEntity(this);
        }

        /// <summary>
        /// Roleからの解放通知
        /// </summary>
        /// <param name="role"></param>
        public void OnDestroyRole(ISDMEntityRole role)
        {
            this.RoleHolder.RemoveRole(role);
        }

        /// <summary>
        /// Domain離脱通知（Domainからの離脱通知）
        /// </summary>
        /// <param name="domain"></param>
        public void OnRemoveFromDomain(ISDMEntityDomain domain)
        {
            // Only the owning domain may detach the entity. Any other domain throws, as does a
            // call when the entity has no domain.
            if (!domain.Equals(this.OwnerEntityDomain))
            {
                throw new Exception("所属しているDomainと違うDomainから呼ばれている");
            }
            // Loops over the array copy from GetAllRoles because each Destroy calls OnDestroyRole,
            // which removes the role from the live list.
            foreach (ISDMEntityRole role in this.RoleHolder.GetAllRoles())
            {
                role.Destroy();
            }
            this.entityDomain = null;
        }

        /// <summary>
        /// ISDMPropertySetのクローンを返却する
        /// </summary>
        /// <returns></returns>
        public ISDMPropertySet MakeCloneProperties()
        {
            // Reading a clone forces the lazy property set to exist, so an entity never touched
            // still yields a set built from its definition.
            return (ISDMPropertySet)this.PropertySet.Clone();
        }

        /// <summary>
        /// PropertySetを設定する
        /// </summary>
        /// <param name="props"></param>
        public void SetProperties(ISDMPropertySet props)
        {
            // A null set is ignored. Otherwise the given set goes to the existing set's Value, and
            // the existing set is created first if needed.
            if (props == null)
            {
                return;
            }
            this.PropertySet.Value = props;
        }

        #endregion

        #region IBindableObjectItemContainer メンバ

        /// <summary>
        /// 名前からPropertySet内のItemへのアクセスメソッド。
        /// 名前が引数になければ自分自身のObjectを返却する
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual object GetObjectItem(string name)
        {
            // An empty or null name returns the entity itself, so a path step with no name stays
            // on this object.
            if (String.IsNullOrEmpty(name))
            {
                return this;
            }

            // Properties are checked before roles, so when a property and a role share a name, the
            // property is returned.
            object propObj = this.PropertySet.GetObjectItem(name);
            if (propObj != null)
            {
                return propObj;
            }

            object roleObj = this.RoleHolder.GetObjectItem(name);
            if (roleObj != null)
            {
                return roleObj;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// このEntityに関連するRoleの管理
        /// </summary>
        private class RoleContainer
        {
            private SDMEntity ownerEntity;
            private List<ISDMEntityRole> roleList = new List<ISDMEntityRole>();

            public RoleContainer(SDMEntity ownerEntity)
            {
                this.ownerEntity = ownerEntity;
            }

            public ISDMEntityRole[] GetAllRoles()
            {
                return this.roleList.ToArray();
            }

            public void Reset()
            {
                this.roleList.Clear();
            }

            public ISDMEntityRole GetRole(ISDMEntityRoleDef roleDef)
            {
                foreach (ISDMEntityRole role in this.roleList)
                {
                    // The first role whose RoleDef equals the argument is returned. RegisterRole
                    // keeps at most one per RoleDef, so it is the only match.
                    if (role.RoleDef.Equals(roleDef))
                    {
                        return role;
                    }
                }
                return null;
            }

            private bool Contains(ISDMEntityRoleDef roleDef)
            {
                return this.GetRole(roleDef) != null;
            }

            public void RegisterRole(ISDMEntityRole value)
            {
                if (!this.Contains(value.RoleDef))
                {
                    this.roleList.Add(value);
                }
            }

            public void RemoveRole(ISDMEntityRole role)
            {
                if (this.Contains(role.RoleDef))
                {
                    this.roleList.Remove(role);
                }
            }

            public void ExternalizeTo(IXExternalizeStreamElement target)
            {
                foreach (ISDMEntityRole role in this.roleList)
                {
                    // Each role is written through SDMImplUtil.WriteRoleExternalizeTo into the
                    // same Roles element.
                    SDMImplUtil.WriteRoleExternalizeTo(role, target);
                }
            }

            public void InternalizeFrom(IXInternalizeStreamElement source)
            {
                while (true)
                {
                    using (IXInternalizeStreamElement ie = source.ReadElement())
                    {
                        if (ie == null)
                        {
                            break;
                        }
                        // Each child element becomes a role through SDMImplUtil and is filled from
                        // that element. It is then attached through the owner's RegisterRole, so
                        // its OwnerEntity is set and a duplicate RoleDef is dropped.
                        ISDMEntityRole role = SDMImplUtil.LoadRoleInternalizeFrom(ie);
                        role.InternalizeFrom(ie);
                        this.ownerEntity.RegisterRole(role);
                    }
                }
            }

            /// <summary>
            /// Role名または別名からRoleを取得する
            /// </summary>
            /// <param name="name"></param>
            /// <returns></returns>
            public object GetObjectItem(string name)
            {
                // Names take priority over aliases across all roles, and both comparisons ignore
                // case. For example, if role A has alias Lead and a later role B is named lead,
                // looking up LEAD returns B.
                foreach (ISDMEntityRole role in this.roleList)
                {
                    if (role.RoleDef.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return role;
                    }
                }
                foreach (ISDMEntityRole role in this.roleList)
                {
                    string[] aliases = role.RoleDef.AliasNames;
                    if (aliases == null)
                    {
                        continue;
                    }
                    foreach (string alias in aliases)
                    {
                        // Null or empty aliases are skipped, so they never match.
                        if (!String.IsNullOrEmpty(alias) && alias.Equals(name, StringComparison.OrdinalIgnoreCase))
                        {
                            return role;
                        }
                    }
                }
                return null;
            }
        }
    }
}
