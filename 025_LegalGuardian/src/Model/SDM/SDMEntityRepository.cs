/*
 * Keeps registries of entity definitions and role definitions keyed by name and creates entity and
 * role objects from them through SDMImplUtil. A definition must be registered before the matching
 * Get or Create call, because lookups use the dictionary indexer and an unknown name throws
 * KeyNotFoundException. The static constructor runs the two system Regist calls before any other
 * member is used.
 */
using System.Collections.Generic;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// SDMのエンティティリポジトリクラス
    /// </summary>
    /// <remarks>
    ///   エンティティの生成を行うためのリポジトリ。
    ///   一般アプリケーション側では、リポジトリを操作しないこと。
    /// </remarks>
    public static class SDMEntityRepository
    {
        private static Dictionary<string, ISDMEntityDef> EntityMap
        {
            get
            {
                // Created on first access; both maps are static and last for the lifetime of the
                // application domain.
                if (null == _entityMaps)
                    _entityMaps = new Dictionary<string, ISDMEntityDef>();
                return _entityMaps;
                
            }
        }
        private static Dictionary<string, ISDMEntityDef> _entityMaps;

        private static Dictionary<string, ISDMEntityRoleDef> RoleMap
        {
            get
            {
                if (null == _roleMaps)
                    _roleMaps = new Dictionary<string, ISDMEntityRoleDef>();
                return _roleMaps;

            }
        }
        private static Dictionary<string, ISDMEntityRoleDef> _roleMaps;

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static SDMEntityRepository()
        {
            // システム寄りのデータは自分から事前登録しておく
            SDMLinkFileRole.Regist();
            // Both calls run once, during static construction, before any other member of this
            // class is first used.
            SDMExternalReferenceRole.Regist();
        }

        /// <summary>
        /// エンティティ定義の登録
        /// </summary>
        /// <param name="def"></param>
        public static void RegisterEntityDef( ISDMEntityDef def )
        {
            // Dictionary.Add throws ArgumentException for a name already registered and
            // ArgumentNullException for a null name, so each definition name can be registered
            // only once.
            EntityMap.Add( def.Name, def );              
        }

        /// <summary>
        /// エンティティ定義の取得（名前から）
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ISDMEntityDef GetEntityDef( string name )
        {
            return EntityMap[ name ];
        }

        /// <summary>
        /// エンティティオブジェクトの生成
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ISDMEntity CreateEntity( string name )
        {
            // Looks up the definition and then instantiates its EntityType by reflection, so that
            // type needs a public parameterless constructor.
            return SDMImplUtil.CreateEntityObject( GetEntityDef( name ) );
        }

        /// <summary>
        /// ロール定義の登録
        /// </summary>
        /// <param name="def"></param>
        public static void RegisterRoleDef(ISDMEntityRoleDef def)
        {
            RoleMap.Add(def.Name, def);
        }

        /// <summary>
        /// ロール定義の取得（名前から）
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ISDMEntityRoleDef GetRoleDef(string name)
        {
            return RoleMap[name];
        }

        /// <summary>
        /// ロールオブジェクトの生成
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ISDMEntityRole CreateRole(string name)
        {
            return SDMImplUtil.CreateRoleObject( GetRoleDef( name ) );
        }

        /// <summary>
        /// ロールオブジェクトの生成
        /// </summary>
        /// <param name="roleDef"></param>
        /// <returns></returns>
        public static ISDMEntityRole CreateRole(ISDMEntityRoleDef roleDef)
        {
            // Skips the registry, so this definition does not need to be registered.
            return SDMImplUtil.CreateRoleObject(roleDef);
        }        
    }
}
