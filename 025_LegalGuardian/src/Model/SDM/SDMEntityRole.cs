/*
 * Base for roles attached to an entity. Streaming and destruction call overridable hooks that do
 * nothing by default, and ownership is kept in step with the entity's role list. A role belongs to
 * at most one entity, and Destroy detaches it from that entity.
 */
using System;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// SDMEntityRole　Roleの抽象スーパークラス
    /// </summary>
    public abstract class SDMEntityRole : ISDMEntityRole
    {
        #region 初期化

        protected SDMEntityRole(ISDMEntityRoleDef roleDef)
        {
            if (roleDef == null)
            {
                throw new ArgumentNullException("roleDef");
            }
            this.roleDef = roleDef;
        }

        #endregion
        #region 単体外部化
        /// <summary>
        /// 外部化（個別にここは実装してね）
        /// </summary>
        /// <param name="target"></param>
        protected virtual void OnExternalizeTo(IXExternalizeStreamElement target)
        {
        }

        /// <summary>
        /// 内部化（個別にここは実装してね）
        /// </summary>
        /// <param name="source"></param>
        protected virtual void OnInternalizeFrom(IXInternalizeStreamElement source)
        {
        }

        /// <summary>
        /// 廃棄処理（個別にここは実装してね）
        /// </summary>
        protected virtual void OnDestroy()
        {
        }

        #endregion

        #region IXStreamable メンバ

        /// <summary>
        /// Roleの外部化処理（継承先は　OnExternalizeToを実装して下さい）
        /// </summary>
        /// <param name="target"></param>
        public void ExternalizeTo(IXExternalizeStreamElement target)
        {
            // The hook receives the role's element itself and writes directly into it.
            this.OnExternalizeTo(target);
        }

        /// <summary>
        /// Roleの内部化処理（継承先は　OnInternalizeFromを実装して下さい）
        /// </summary>
        /// <param name="source"></param>
        public void InternalizeFrom(IXInternalizeStreamElement source)
        {
            // Unlike ExternalizeTo, the hook is called once for each child element until
            // ReadElement returns null, so an override parses one child per call.
            while (true)
            {
                using (IXInternalizeStreamElement ie = source.ReadElement())
                {
                    if (ie == null)
                    {
                        break;
                    }
                    this.OnInternalizeFrom(ie);
                }
            }
        }

        #endregion

        #region ISDMEntityRole メンバ

        #region private変数
        private ISDMEntityRoleDef roleDef;
        private ISDMEntity ownerEntity;
        #endregion

        #region Getter property
        /// <summary>
        /// Roleの定義
        /// </summary>
        public ISDMEntityRoleDef RoleDef
        {
            get { return roleDef; }
        }

        /// <summary>
        /// Roleを保持している実体
        /// </summary>
        public ISDMEntity OwnerEntity
        {
            get { return ownerEntity; }
            set 
            {
                // Null is ignored and a different entity throws. Setting the same entity again
                // repeats RegisterRole, which keeps one role per RoleDef.
                if (value == null)
                {
                    return;
                }
                if (this.ownerEntity != null)
                {
                    if (this.ownerEntity != value)
                    {
                        throw new Exception("既にEntityDomainに属しているので新たなDomainに設定できません");
                    }
                }
                else
                {
                    this.ownerEntity = value;
                }
                // The field is set before RegisterRole is called, so the entity sees this entity
                // as owner and does not call back into this setter.
                this.ownerEntity.RegisterRole(this);            
            }
        }
        #endregion

        /// <summary>
        /// Guards Destroy against being entered again while it runs.
        /// </summary>
        private bool inDestroyProcess = false;
        /// <summary>
        /// 破棄
        /// </summary>
        public void Destroy()
        {
            if (this.inDestroyProcess)
            {
                //イベントのループに対応する為
                return;
            }
            this.inDestroyProcess = true;
            // The hook runs while OwnerEntity is still set. The owner is cleared before
            // OnDestroyRole, so the role is already detached whatever the entity does in response.
            this.OnDestroy();
            ISDMEntity tmpEnt = this.ownerEntity;
            this.ownerEntity = null;
            if (tmpEnt != null)
            {
                tmpEnt.OnDestroyRole(this);
            }
            // Resetting the flag lets the role be destroyed again once it has been attached to a
            // new owner.
            inDestroyProcess = false;
        }
        #endregion

    }
}
