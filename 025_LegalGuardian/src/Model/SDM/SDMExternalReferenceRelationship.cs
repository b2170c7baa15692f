/*
 * Static helpers that attach external reference roles to entities.
 * CreateExternalReferenceRelationship makes sure both entities carry an SDMExternalReferenceRole,
 * creating and registering one where it is missing. It then stores in each role an
 * ExternalReferenceInfoValue that describes the other entity under the shared role name. The
 * public GetExternalReferenceRole extension looks the role up without creating it.
 */
using System;

namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	/// 外部参照の関係をモデル管理するヘルパークラス
	/// </summary>
	public static class SDMExternalReferenceRelationship
	{
		/// <summary>
		/// 2アイテム間のリレーションシップを作る
		/// </summary>
		/// <param name="entity1">異なるファイルにある参照Entity</param>
		/// <param name="entity2">異なるファイルにある被参照Entity</param>
		/// <param name="roleName">参照型/被参照型の指定名</param>
		public static void CreateExternalReferenceRelationship(ISDMEntity entity1, ISDMEntity entity2, string roleName)
		{
			if (entity1 == null)
			{
				throw new ArgumentNullException("entity1");
			}
			if (string.IsNullOrEmpty(roleName))
			{
				throw new ArgumentNullException("entity1RoleName");
			}
			if (entity2 == null)
			{
				throw new ArgumentNullException("entity2");
			}
			if (string.IsNullOrEmpty(roleName))
			{
				throw new ArgumentNullException("entity2RoleName");
			}
			// Both roles exist before any reference is set. SetExternalReference skips a value
			// equal to one it already holds, so calling this twice for the same pair adds nothing.
			ISDMExternalReferenceRole role1 = GetExternalReferenceRole(entity1, true);
			ISDMExternalReferenceRole role2 = GetExternalReferenceRole(entity2, true);

			ExternalReferenceInfoValue refInfo1 = new ExternalReferenceInfoValue(roleName, entity1);
			ExternalReferenceInfoValue refInfo2 = new ExternalReferenceInfoValue(roleName, entity2);

			//
			// 1の方にFileへの参照情報を持たせる
			//
			role1.SetExternalReference(refInfo2);
			//
			// 2の方にFileへの参照情報を持たせる
			//
			role2.SetExternalReference(refInfo1);
		}
		//
		public static ISDMExternalReferenceRole GetExternalReferenceRole(this ISDMEntity entity)
		{
			return GetExternalReferenceRole(entity, false);
		}
		//
		static ISDMExternalReferenceRole GetExternalReferenceRole(this ISDMEntity entity, bool bCreate)
		{
			// Returns null for a null entity, or for a missing role when bCreate is false. A role
			// registered under the definition that does not implement ISDMExternalReferenceRole
			// throws.
			ISDMExternalReferenceRole role = null;
			if (entity != null)
			{
				ISDMEntityRole iRole = entity.GetRole(SDMExternalReferenceRole.ExternalReferenceRoleDef);
				if (iRole == null)
				{
					if (bCreate)
					{
						role = new SDMExternalReferenceRole();
						entity.RegisterRole(role);
					}
				}
				else
				{
					role = iRole as ISDMExternalReferenceRole;
					if (role == null)
					{
						throw new Exception("ISDMExternalReferenceRoleへキャストできなかった");
					}
				}
			}
			return role;
		}
	}
}
