/*
 * Abstract base for a role that links its owner entity to other entities of the same entity
 * domain. It keeps their entity ids in a list and resolves them through the owner's domain on
 * demand. Ids are stored without duplicates, ignoring case, and are streamed as an Entities
 * element with one EntityID child per id. Removal is two-sided: removing an entity here also
 * removes this owner from the other entity's role, found through GetOtherRoleDef. Each side
 * destroys its role once its list is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	/// リファレンスするロールの実装
	/// </summary>
	public abstract class SDMEntityReferenceRole : SDMEntityRole, ISDMEntityReferenceRole, IBindableObjectCollection
	{
		#region private
		const string STREAM_ELEMENT_NAME_Entities = "Entities";
		const string STREAM_ELEMENT_NAME_EntityID = "EntityID";
		//
		// protected
		//
		/// <summary>
		/// 相手側のロールの定義を取得するメソッド
		/// </summary>
		/// <returns>ロールの定義</returns>
		public abstract ISDMEntityRoleDef GetOtherRoleDef();
		//
		// override
		//
		protected override void OnExternalizeTo(IXExternalizeStreamElement target)
		{
			base.OnExternalizeTo(target);
			using (IXExternalizeStreamElement elm = target.CreateElement(STREAM_ELEMENT_NAME_Entities))
			{
				foreach (string entId in this.RelatedEntityIDs)
				{
					using (IXExternalizeStreamElement elm2 = elm.CreateElement(STREAM_ELEMENT_NAME_EntityID))
					{
						elm2.WriteString(entId);
					}
				}
			}
		}

		protected override void OnInternalizeFrom(IXInternalizeStreamElement source)
		{
			// Only an Entities element is read here, and other names go to the base. Ids pass
			// through AddRelatedItem, so duplicates in the stream collapse into one entry.
			if (source.ElementName.Equals(STREAM_ELEMENT_NAME_Entities, StringComparison.OrdinalIgnoreCase))
			{
				IXInternalizeStreamElement elm;
				for (; ; )
				{
					// A null element ends the loop, and children not named EntityID are skipped.
					using (elm = source.ReadElement())
					{
						if (elm == null) break;
						if (elm.ElementName.Equals(STREAM_ELEMENT_NAME_EntityID, StringComparison.OrdinalIgnoreCase))
						{
							string entId = elm.ReadString();
							this.AddRelatedItem(entId);
						}
					}
				}
			}
			else
			{
				base.OnInternalizeFrom(source);
			}
		}

		/// <summary>
		/// このROLEが破棄される際に呼ばれるメソッド
		/// </summary>
		protected override void OnDestroy()
		{
			foreach (ISDMEntity refEntity in this.RelatedEntities)
			{
				this.RemoveReferenceEntity(refEntity);
			}
			base.OnDestroy();
		}

		#endregion
		private List<string> rels = new List<string>();
		//
		// constructor
		//
		public SDMEntityReferenceRole(ISDMEntityRoleDef roleDef)
			: base(roleDef)
		{
		}
		//
		// SDMEntityReferenceRole only
		//
		public void AddRelated(ISDMEntity entity)
		{
			this.AddRelatedItem(entity.EntityID);
		}
		//
		public int RelatedEntityCount
		{
			get { return rels.Count; }
		}
		//
		// ISDMEntityReferenceRole
		//
		public string[] RelatedEntityIDs
		{
			get { return rels.ToArray(); }
		}
		//
		public ISDMEntity[] RelatedEntities
		{
			get
			{
				List<ISDMEntity> ents = new List<ISDMEntity>();
				// A missing owner or domain throws instead of yielding an empty array. Ids with no
				// matching entity are dropped, so the result can be shorter than
				// RelatedEntityCount.
				if (this.OwnerEntity == null)
				{
					throw new Exception("OwnerEntityが設定されていないので、参照を解決できません");
				}
				if (this.OwnerEntity.OwnerEntityDomain == null)
				{
					throw new Exception("EntityのOwnerEntityDomainが設定されていないので、参照を解決できません");
				}
				ISDMEntityDomain domain = this.OwnerEntity.OwnerEntityDomain;
				ISDMEntity ent;
				foreach (string entId in this.RelatedEntityIDs)
				{
					ent = domain.GetEntityById(entId);
					if (ent != null)
					{
						ents.Add(ent);
					}
				}
				return ents.ToArray();
			}
		}

		private void AddRelatedItem(string entityId)
		{
			// Matching ignores case, so adding "abc" after "ABC" keeps a single entry.
			if (this.FindTargetItem(entityId) == null)
			{
				rels.Add(entityId);
			}
		}

		private string FindTargetItem(string entityId)
		{
			foreach (string rel in rels)
			{
				if (rel.Equals(entityId, StringComparison.OrdinalIgnoreCase))
				{
					return rel;
				}
			}
			return null;
		}

		public void RemoveReferenceEntity(ISDMEntity refEntity)
		{
			if (refEntity == null)
			{
				throw new ArgumentNullException("refEntity");
			}
			string newItem = refEntity.EntityID;
			if (rels.Contains(newItem))
			{
				rels.Remove(newItem);

				//
				// 候補Entityの参照を削除
				//
				ISDMEntityRole role = refEntity.GetRole(this.GetOtherRoleDef());
				// The other entity must carry a role for GetOtherRoleDef that derives from
				// SDMEntityReferenceRole, or this throws after the local id has already been
				// removed.
				SDMEntityReferenceRole refRole = role as SDMEntityReferenceRole;
				if (refRole == null)
				{
					throw new Exception("削除対象のEntityが対象ロールを持っていません");
				}
				refRole.RemoveReferenceEntityFromOther(this.OwnerEntity);
			}
			// This runs even when the id was absent, so a call on an empty list still destroys the
			// role.
			if (rels.Count < 1)
			{
				this.Destroy();
			}
		}
		//
		// 相手にRemoveの処理を強いる
		//
		void RemoveReferenceEntityFromOther(ISDMEntity refEntity)
		{
			// Removes only locally and never calls back, which keeps the two-sided removal from
			// looping.
			if (refEntity == null)
			{
				throw new ArgumentNullException("refEntity");
			}
			string newItem = refEntity.EntityID;
			if (rels.Contains(newItem))
			{
				rels.Remove(newItem);
			}
			if (rels.Count < 1)
			{
				this.Destroy();
			}
		}
		//
		// IBindableObjectCollection
		//
		public object GetObjectItemByIndex(int index)
		{
			// An index at or past the end gives null. Otherwise the stored id is resolved through
			// the owner's domain.
			if (index >= rels.Count)
			{
				return null;
			}
			string entId = rels[index];
			ISDMEntityDomain domain = this.OwnerEntity.OwnerEntityDomain;
			ISDMEntity ent = domain.GetEntityById(entId);
			return ent;
		}
		//
		public int GetObjectItemCount()
		{
			return rels.Count;
		}
	}
}
