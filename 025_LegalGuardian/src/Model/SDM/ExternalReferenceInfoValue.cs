/*
 * Holds one external reference as four mandatory string properties: role name, domain definition
 * name, domain id and entity id. The values are stored through the SDMPropertySet base under
 * static property definitions. An instance can be built empty for internalization, from four
 * strings, or from a role name plus an entity whose owner domain supplies the other three values.
 * Equality and hashing both use the four values converted to strings and joined, so two instances
 * with the same text in every field are equal and hash alike. List lookups that call Equals
 * therefore find an existing entry.
 */
using System;
using System.Linq;
using System.Text;

namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	/// 外部参照情報値
	/// </summary>
	public class ExternalReferenceInfoValue : SDMPropertySet, IEquatable<ExternalReferenceInfoValue>
	{
		#region private
		/// <summary>
		/// These definitions are static and shared by all instances. The accessors below key the
		/// base storage with these objects, and the set definition marks all four as mandatory.
		/// </summary>
		static ISDMPropertyDef RoleNamePropertyDef = new SDMPropertyDef("RoleName", typeof(SDMStringValue));
		static ISDMPropertyDef DomainNamePropertyDef = new SDMPropertyDef("DomainName", typeof(SDMStringValue));
		static ISDMPropertyDef DomainIdPropertyDef = new SDMPropertyDef("DomainId", typeof(SDMStringValue));
		static ISDMPropertyDef EntityIdPropertyDef = new SDMPropertyDef("EntityId", typeof(SDMStringValue));
		//
		static ISDMPropertySetDef ExternalReferenceInfoValuePropertySetDef = new SDMPropertySetDef(typeof(ExternalReferenceInfoValue), new SDMPropertySetItemDef[]
		{
			new SDMPropertySetItemDef(RoleNamePropertyDef) { IsMandatory = true }
			,
			new SDMPropertySetItemDef(DomainNamePropertyDef) { IsMandatory = true }
			,
			new SDMPropertySetItemDef(DomainIdPropertyDef) { IsMandatory = true }
			,
			new SDMPropertySetItemDef(EntityIdPropertyDef) { IsMandatory = true }
		});
		#endregion
		//
		//
		// 
		public ExternalReferenceInfoValue()
			: base(ExternalReferenceInfoValuePropertySetDef)
		{
		}
		//
		public ExternalReferenceInfoValue(string roleName, ISDMEntity entity)
			: this(roleName, entity.OwnerEntityDomain.EntityDomainDef.Name, entity.OwnerEntityDomain.EntityDomainID, entity.EntityID)
		{
		}
		//
		public ExternalReferenceInfoValue(string roleName, string domainName, string domainId, string entityId)
			: this()
		{
			// Each string is wrapped in a new SDMStringValue before it is stored. The entity
			// constructor also ends up here, after it reads the domain definition name, domain id
			// and entity id from the entity's owner domain.
			this.RoleName = new SDMStringValue(roleName);
			this.DomainName = new SDMStringValue(domainName);
			this.DomainId = new SDMStringValue(domainId);
			this.EntityId = new SDMStringValue(entityId);
		}
		//
		//
		// public member
		//
		//
		/// <summary>
		/// このEntityを保有するカテゴリ名
		/// </summary>
		public SDMStringValue RoleName
		{
			get { return (SDMStringValue)this.GetPropertyValue(RoleNamePropertyDef); }
			set { this.SetPropertyValue(RoleNamePropertyDef, value); }
		}
		//
		/// <summary>
		/// このEntityが含まれるEntityDomainのEntityDomainDef名
		/// </summary>
		public SDMStringValue DomainName
		{
			get { return (SDMStringValue)this.GetPropertyValue(DomainNamePropertyDef); }
			set { this.SetPropertyValue(DomainNamePropertyDef, value); }
		}
		//
		/// <summary>
		/// このEntityを保有するカテゴリを保有するEntityのEntityDomainの固有Id
		/// </summary>
		public SDMStringValue DomainId
		{
			get { return (SDMStringValue)this.GetPropertyValue(DomainIdPropertyDef); }
			set { this.SetPropertyValue(DomainIdPropertyDef, value); }
		}
		//
		/// <summary>
		/// このEntityを保有するカテゴリを保有するEntityのEntityId
		/// </summary>
		public SDMStringValue EntityId
		{
			get { return (SDMStringValue)this.GetPropertyValue(EntityIdPropertyDef); }
			set { this.SetPropertyValue(EntityIdPropertyDef, value); }
		}
		//
		private string GetCatString()
		{
			// Builds the comparison key by appending the four fields in a fixed order. For
			// example, role "R", domain "D", id "1" and entity "5" give "RD15". Equals and
			// GetHashCode both use this key, so they stay consistent.
			StringBuilder sb = new StringBuilder();
			sb.Append(SDMValueUtil.ConvertToString(RoleName));
			sb.Append(SDMValueUtil.ConvertToString(DomainName));
			sb.Append(SDMValueUtil.ConvertToString(DomainId));
			sb.Append(SDMValueUtil.ConvertToString(EntityId));

			return sb.ToString();
		}
		//
		public bool Equals(ExternalReferenceInfoValue other)
		{
			// A null argument is never equal.
			if (other == null)
			{
				return false;
			}
			string thisCat = this.GetCatString();
			string otherCat = other.GetCatString();
			return thisCat.Equals(otherCat);
		}
		//
		public override bool Equals(object obj)
		{
			// A null argument or one of another type gives null from the as-cast and returns
			// false.
			ExternalReferenceInfoValue xrefInfo = obj as ExternalReferenceInfoValue;
			if (xrefInfo == null)
			{
				return false;
			}
			return this.Equals(xrefInfo);
		}
		//
		public override int GetHashCode()
		{
			return this.GetCatString().GetHashCode();
		}
	}
}
