/*
 * Role that stores an entity's external references as ExternalReferenceInfoValue entries inside a
 * private container created on first use. The public methods forward to that container. It adds an
 * entry only when no equal entry exists and finds entries by role name ignoring case. It removes
 * entries either by value or by matching another entity's domain definition name, domain id and
 * entity id. The role streams as an ExternalEntities element with one ExternalEntity child per
 * entry, reading replaces the whole list, and destroying the role clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	/// ExternalReferenceを行うためのロール
	/// </summary>
	public class SDMExternalReferenceRole : SDMEntityRole, ISDMExternalReferenceRole
	{
		#region private
		const string STREAM_ELEMENT_NAME_ExternalEntities = "ExternalEntities";
		//
		class ExternalInfoContainer
		{
			const string STREAM_ELEMENT_NAME_ExternalEntity = "ExternalEntity";
			//
			/// <summary>
			/// すべてのExternalReferenceInfoを返す
			/// </summary>
			/// <returns>ExternalReferenceInfo配列</returns>
			public ExternalReferenceInfoValue[] GetAllExternalReferenceInfo()
			{
				// Returns a new array, so changing the array does not change the stored list.
				return this.infos.ToArray();
			}

			/// <summary>
			/// 指定したRole名のExternalReferenceInfoを検索
			/// </summary>
			/// <returns>ExternalReferenceInfo配列</returns>
			public ExternalReferenceInfoValue[] FindExternalReferenceInfoByRoleName(string roleName)
			{
				List<ExternalReferenceInfoValue> result = new List<ExternalReferenceInfoValue>();
				// A null or empty role name matches nothing and gives an empty array, not null.
				if (! string.IsNullOrEmpty(roleName))
				{
					foreach (ExternalReferenceInfoValue refVal in this.infos)
					{
						if (roleName.Equals(SDMValueUtil.ConvertToString(refVal.RoleName), StringComparison.OrdinalIgnoreCase))
						{
							result.Add(refVal);
						}
					}
				}
				return result.ToArray();
			}

			/// <summary>
			/// 外部参照の情報を登録する
			/// </summary>
			/// <param name="otherRef">参照先情報</param>
			/// <returns>既に登録されていた場合はnull</returns>
			public ExternalReferenceInfoValue SetExternalReference(ExternalReferenceInfoValue otherRef)
			{
				// Returns the equal entry that was already stored. It returns null when otherRef
				// was new and has been added, so a null result means the list changed.
				ExternalReferenceInfoValue ret = this.GetExternalReferenceInfo(otherRef);
				if(ret == null)
				{
					this.infos.Add(otherRef);
				}
				return ret;
			}

			/// <summary>
			/// 外部参照情報があるか確認する
			/// </summary>
			/// <param name="infoValue">参照情報</param>
			/// <returns>情報があればその情報オブジェクト</returns>
			public ExternalReferenceInfoValue GetExternalReferenceInfo(ExternalReferenceInfoValue infoValue)
			{
				foreach (ExternalReferenceInfoValue val in this.infos)
				{
					// Uses the four-field string equality of ExternalReferenceInfoValue, so a
					// different instance with the same values matches.
					if (val.Equals(infoValue))
					{
						return val;
					}
				}
				return null;
			}

			/// <summary>
			/// 外部参照情報を削除する
			/// </summary>
			/// <param name="infoValue">参照情報</param>
			/// <returns>nullでなければ削除した情報オブジェクト</returns>
			public ExternalReferenceInfoValue OnRemoveExternalReferenceInfo(ExternalReferenceInfoValue infoValue)
			{
				ExternalReferenceInfoValue val = this.GetExternalReferenceInfo(infoValue);
				if (val != null)
				{
					this.infos.Remove(val);
				}
				return val;
			}

			/// <summary>
			/// 指定したEntityを参照している情報を削除する
			/// </summary>
			/// <param name="otherEntity">参照先情報</param>
			public void OnRemoveExternalReference(ISDMEntity otherEntity)
			{
				if (otherEntity == null)
				{
					return;
				}
				if (this.infos.Count < 1)
				{
					return;
				}
				// Entity id, domain name and domain id are compared with case-sensitive equality,
				// and role name is ignored. Entries under every role that point at this entity are
				// therefore removed. The other entity must have an owner domain.
				string searchDomainName = otherEntity.OwnerEntityDomain.EntityDomainDef.Name;
				string searchDomainId = otherEntity.OwnerEntityDomain.EntityDomainID;
				string searchEntityId = otherEntity.EntityID;
				List<ExternalReferenceInfoValue> searchedItems = new List<ExternalReferenceInfoValue>();
				foreach (ExternalReferenceInfoValue xInfo in infos)
				{
					if (searchEntityId.Equals(xInfo.EntityId.StringValue) &&
						searchDomainName.Equals(xInfo.DomainName.StringValue) &&
						searchDomainId.Equals(xInfo.DomainId.StringValue))
					{
						searchedItems.Add(xInfo);
					}
				}
				// Matches are collected first and removed afterwards, because removing from infos
				// while enumerating it would throw.
				foreach (ExternalReferenceInfoValue delInfo in searchedItems)
				{
					this.infos.Remove(delInfo);
				}
			}

			/// <summary>
			/// すべてのExternalReferenceInfoを削除する
			/// </summary>
			public void ClearAll()
			{
				this.infos.Clear();
			}

			/// <summary>
			/// XML出力の対象要素を作成する
			/// </summary>
			/// <param name="target">出力ストリーム要素</param>
			public void OnExternalizeTo(IXExternalizeStreamElement target)
			{
				foreach (ExternalReferenceInfoValue refVal in this.infos)
				{
					using (IXExternalizeStreamElement elm = target.CreateElement(STREAM_ELEMENT_NAME_ExternalEntity))
					{
						refVal.ExternalizeTo(elm);
					}
				}
			}
			//
			/// <summary>
			/// XML入力の対象要素を解析する
			/// </summary>
			/// <param name="source">入力ストリーム要素</param>
			public void OnInternalizeFrom(IXInternalizeStreamElement source)
			{
				// Existing entries are discarded first, so reading replaces the list instead of
				// merging. Children not named ExternalEntity are skipped.
				this.ClearAll();
				for (; ; )
				{
					using (IXInternalizeStreamElement elm = source.ReadElement())
					{
						if (elm == null) break;
						if (elm.ElementName.Equals(STREAM_ELEMENT_NAME_ExternalEntity, StringComparison.OrdinalIgnoreCase))
						{
							// Entries read here are added without the equality check used by
							// SetExternalReference, so duplicates in the stream are kept.
							ExternalReferenceInfoValue refVal = new ExternalReferenceInfoValue();
							refVal.InternalizeFrom(elm);
							this.infos.Add(refVal);
						}
					}
				}
			}
			//
			private List<ExternalReferenceInfoValue> infos = new List<ExternalReferenceInfoValue>();
		}
		//
		ExternalInfoContainer _eeis = null;
		//
		#endregion
		/// <summary>
		/// このアプリケーションの中で定義されている、ロールの静的UIDを取得するプロパティ。
		/// </summary>
		public static ISDMEntityRoleDef ExternalReferenceRoleDef = new SDMEntityRoleDef(typeof(SDMExternalReferenceRole), "ExternalReferenceRole");
		//
		public static void Regist()
		{
			// Registers the shared ExternalReferenceRoleDef with SDMEntityRepository.
			SDMEntityRepository.RegisterRoleDef(ExternalReferenceRoleDef);
		}
		//
		// constructor
		//
		public SDMExternalReferenceRole()
			:base(ExternalReferenceRoleDef)
		{
		}
		//
		//
		//
		private ExternalInfoContainer ExternalInfos
		{
			get
			{
				// The container is created lazily, so every member, OnDestroy included, works on
				// an empty container when nothing was stored before.
				if (_eeis == null)
				{
					_eeis = new ExternalInfoContainer();
				}
				return _eeis;
			}
		}
		//
		protected override void OnExternalizeTo(IXExternalizeStreamElement target)
		{
			base.OnExternalizeTo(target);
			using (IXExternalizeStreamElement elm = target.CreateElement(STREAM_ELEMENT_NAME_ExternalEntities))
			{
				this.ExternalInfos.OnExternalizeTo(elm);
			}
		}

		protected override void OnInternalizeFrom(IXInternalizeStreamElement source)
		{
			// Only the ExternalEntities element is read here, and any other element name goes to
			// the base role.
			if (source.ElementName.Equals(STREAM_ELEMENT_NAME_ExternalEntities, StringComparison.OrdinalIgnoreCase))
			{
				this.ExternalInfos.OnInternalizeFrom(source);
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
			// Entries are cleared before the base destroy logic runs.
			this.ExternalInfos.ClearAll();
			base.OnDestroy();
		}
		//
		// SDMExternalReferenceRole
		//
		public ExternalReferenceInfoValue[] GetAllExternalReferenceInfo()
		{
			return this.ExternalInfos.GetAllExternalReferenceInfo();
		}
		//
		public ExternalReferenceInfoValue[] FindExternalReferenceInfoByRoleName(string roleName)
		{
		return this.ExternalInfos.FindExternalReferenceInfoByRoleName(roleName);
		}
		//
		public ExternalReferenceInfoValue SetExternalReference(ExternalReferenceInfoValue otherRef)
		{
			return this.ExternalInfos.SetExternalReference(otherRef);
		}
		//
		public ExternalReferenceInfoValue OnRemoveExternalReferenceInfo(ExternalReferenceInfoValue infoValue)
		{
			return this.ExternalInfos.OnRemoveExternalReferenceInfo(infoValue);
		}
		//
		public void OnRemoveExternalReference(ISDMEntity otherEntity)
		{
			this.ExternalInfos.OnRemoveExternalReference(otherEntity);
		}

	}
}
