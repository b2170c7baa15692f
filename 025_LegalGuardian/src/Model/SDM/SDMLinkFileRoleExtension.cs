/*
 * Returns an entity's link file role, creating and registering one only when it is missing and
 * bCreate is true. A null entity, or a missing role without bCreate, gives null.
 */
using System;

namespace Legal.Guardian.Model.SDM
{
	public static class SDMLinkFileRoleExtension
	{
		public static ISDMLinkFileRole GetLinkFileRole(this ISDMEntity entity, bool bCreate)
		{
			ISDMLinkFileRole role = null;
			if (entity != null)
			{
				ISDMEntityRole iRole = entity.GetRole(SDMLinkFileRole.LinkFileRoleDef);
				if (iRole == null)
				{
					if (bCreate)
					{
						role = new SDMLinkFileRole();
						entity.RegisterRole(role);
					}
				}
				else
				{
					role = iRole as ISDMLinkFileRole;
					if (role == null)
					{
						throw new Exception("SDMLinkeFileRoleへキャストできなかった");
					}
				}
			}
			return role;
		}
	}
}
