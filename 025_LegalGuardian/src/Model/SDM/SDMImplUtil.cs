/*
 * Factory helpers that create SDM values, property sets, value lists, entities and roles by
 * reflection from the Type held in each definition, plus ID generation and role streaming. Each
 * create helper that takes a definition rejects null with ArgumentNullException, then instantiates
 * through Activator.CreateInstance and casts to the expected type. Role streaming writes each role
 * into a child element named after its definition and reads it back by resolving that element name
 * through SDMEntityRepository.
 */
using System;

using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
    /// <summary>
    /// SDM実装の共通部品
    /// </summary>
    internal class SDMImplUtil
    {
        /// <summary>
        /// ＩＤを生成します。
        /// </summary>
        /// <returns></returns>
        internal static string GenerateID()
        {
            // The "N" format gives 32 hexadecimal digits with no hyphens or braces, and each call
            // produces a new value.
            return Guid.NewGuid().ToString( "N" );
        }

        /// <summary>
        /// オブジェクトの生成を行います。
        /// </summary>
        /// <param name="typ"></param>
        /// <returns></returns>
        private static object CreateObject(Type typ)
        {
            // Needs a public parameterless constructor on typ; otherwise Activator throws
            // MissingMethodException, and an abstract type or an interface also throws.
            object inst = System.Activator.CreateInstance(typ);
            return inst;
        }

        /// <summary>
        /// 値オブジェクトの生成を行います。
        /// </summary>
        /// <param name="typ"></param>
        /// <returns></returns>
        private static ISDMValue CreateValueObject(Type typ)
        {
            object pv = CreateObject(typ);
            // A direct cast, so a type that does not implement ISDMValue throws
            // InvalidCastException here rather than returning null.
            return (ISDMValue)pv;
        }

        /// <summary>
        /// プロパティ値オブジェクトの生成を行います。
        /// </summary>
        /// <param name="pdef"></param>
        /// <returns></returns>
        internal static ISDMValue CreatePropertyValueObject(ISDMPropertyDef pdef)
        {
            if (pdef == null)
                throw new ArgumentNullException("propertyDef");            

            // 値オブジェクトの生成
            return CreateValueObject(pdef.ValueType);
        }

        /// <summary>
        /// プロパティセットオブジェクトの生成を行います。
        /// </summary>
        /// <param name="psetDef"></param>
        /// <returns></returns>
        internal static SDMPropertySet CreatePropertySetObject(ISDMPropertySetDef psetDef)
        {
            if (psetDef == null)
                throw new ArgumentNullException("propertySetDef");

            return (SDMPropertySet)CreateObject(psetDef.PropertySetType);
        }

        /// <summary>
        /// 値リストオブジェクトの生成を行います。
        /// </summary>
        /// <param name="valListDef"></param>
        /// <returns></returns>
        internal static ISDMValueList CreateValueListObject(ISDMValueListDef valListDef)
        {
            if (valListDef == null)
                throw new ArgumentNullException("valueListDef");
            
            return (ISDMValueList)CreateObject(valListDef.ValueListType);
        }

        /// <summary>
        /// リスト値オブジェクトの生成を行います。
        /// </summary>
        /// <param name="valueListItemDef"></param>
        /// <returns></returns>
        internal static ISDMValue CreateListValueObject(ISDMValueListItemDef valueListItemDef)
        {
            if (valueListItemDef == null)
                throw new ArgumentNullException("valueListItemDef");
            
            return CreateValueObject(valueListItemDef.ValueType);
        }

        /// <summary>
        /// エンティティオブジェクトの生成を行います。
        /// </summary>
        /// <param name="def"></param>
        /// <returns></returns>
        internal static ISDMEntity CreateEntityObject(ISDMEntityDef def)
        {
            if (def == null)
                throw new ArgumentNullException("def");

            ISDMEntity sdmEnt = (ISDMEntity)CreateObject(def.EntityType);
            return sdmEnt;
        }

        /// <summary>
        /// ロールオブジェクトの生成を行います。
        /// </summary>
        /// <param name="def"></param>
        /// <returns></returns>
        internal static ISDMEntityRole CreateRoleObject(ISDMEntityRoleDef def)
        {
            if (null == def)
                throw new ArgumentNullException("def");

            ISDMEntityRole role = (ISDMEntityRole)CreateObject( def.EntityRoleType );
            return role;
        }       

        /// <summary>
        /// ロール要素を出力を行います。
        /// </summary>
        /// <param name="role"></param>
        /// <param name="target"></param>
        internal static void WriteRoleExternalizeTo(ISDMEntityRole role, IXExternalizeStreamElement target)
        {
            string roleType = role.RoleDef.Name;
            // The element name is the role definition name, which LoadRoleInternalizeFrom later
            // uses as the registry key; the using block disposes the child element after the role
            // has written into it.
            using (IXExternalizeStreamElement roleStream = target.CreateElement(roleType))
            {
                role.ExternalizeTo(roleStream);
            }
        }

        /// <summary>
        /// ロールオブジェクトの生成を行います。
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        internal static ISDMEntityRole LoadRoleInternalizeFrom(IXInternalizeStreamElement source)
        {
            string roleType = source.ElementName;

            // Throws KeyNotFoundException when the element name has no registered role definition,
            // so roles must be registered before loading.
            ISDMEntityRole role = SDMEntityRepository.CreateRole(roleType);
            // The role is created empty and then fills itself from the same element it was written
            // to.
            role.InternalizeFrom(source);
            return role;
        }
    }
}
