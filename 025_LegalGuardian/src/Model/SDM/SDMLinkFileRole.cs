/*
 * Role that keeps an entity's linked files as LinkFileInfoValue entries in a private container
 * created on first use. Entries are keyed by a string key compared ignoring case. Setting a key
 * that already exists updates that entry's path and extension in place; otherwise a new entry is
 * appended. Lookups return null when no key matches, and the path and extension helpers return
 * SDMStringValue.Empty instead. The role streams as a LinkFiles element with one LinkFileInfo
 * child per entry, reading replaces the list, and destroying the role clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Legal.Guardian.Model.Externalization;

namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	/// LinkFileを保持するためのロール
	/// </summary>
	public class SDMLinkFileRole : SDMEntityRole, ISDMLinkFileRole
	{
		#region private
		const string STREAM_ELEMENT_NAME_LinkFiles = "LinkFiles";
		class LinkFileInfoContainer
		{
			const string STREAM_ELEMENT_NAME_LinkFileInfo = "LinkFileInfo";
			List<LinkFileInfoValue> infos = new List<LinkFileInfoValue>();
			//
			/// <summary>
			/// リンクされたファイルを登録する
			/// </summary>
			public LinkFileInfoValue SetLinkFileInfo(SDMStringValue key, SDMStringValue path, SDMStringValue ext)
			{
				// Example: after key "a" is set with path p1, setting "A" with path p2 finds the
				// same entry. The list still holds one entry, its Path is now p2 and its Key stays
				// "a".
				LinkFileInfoValue retLinkFileInfoValue = this.GetLinkFileInfoByKey(key);
				if (retLinkFileInfoValue != null)
				{
					retLinkFileInfoValue.Path = path;
					retLinkFileInfoValue.Ext = ext;
				}
				else
				{
					retLinkFileInfoValue = new LinkFileInfoValue(key, path, ext);
					this.infos.Add(retLinkFileInfoValue);
				}

				return retLinkFileInfoValue;
			}

			public LinkFileInfoValue GetLinkFileInfoByKey(SDMStringValue key)
			{
				foreach (LinkFileInfoValue val in infos)
				{
					// Returns the first match in insertion order.
					if (val.Key.Equals(key, StringComparison.OrdinalIgnoreCase))
					{
						return val;
					}
				}
				return null;
			}

			public LinkFileInfoValue[] GetAllLinkFileInfo()
			{
				// Returns a new array that holds the stored instances. Changing an entry's
				// properties therefore changes the role.
				return this.infos.ToArray();
			}

			public LinkFileInfoValue RemoveLinkFileInfoByKey(SDMStringValue key)
			{
				// Returns the removed entry, or null when no entry had the key.
				LinkFileInfoValue retLinkFileInfoValue = this.GetLinkFileInfoByKey(key);
				if (retLinkFileInfoValue != null)
				{
					this.infos.Remove(retLinkFileInfoValue);
				}
				return retLinkFileInfoValue;
			}

			public void ClearAll()
			{
				this.infos.Clear();
			}

			public void OnExternalizeTo(IXExternalizeStreamElement target)
			{
				foreach (LinkFileInfoValue lVal in this.infos)
				{
					using (IXExternalizeStreamElement elm = target.CreateElement(STREAM_ELEMENT_NAME_LinkFileInfo))
					{
						lVal.ExternalizeTo(elm);
					}
				}
			}

			public void OnInternalizeFrom(IXInternalizeStreamElement source)
			{
				// Existing entries are cleared first, so reading replaces the list. Children not
				// named LinkFileInfo are skipped, and duplicate keys in the stream are all kept
				// because no key check runs here.
				this.ClearAll();
				for (; ; )
				{
					using (IXInternalizeStreamElement elm = source.ReadElement())
					{
						if (elm == null) break;
						if (elm.ElementName.Equals(STREAM_ELEMENT_NAME_LinkFileInfo, StringComparison.OrdinalIgnoreCase))
						{
							LinkFileInfoValue lVal = new LinkFileInfoValue();
							lVal.InternalizeFrom(elm);
							this.infos.Add(lVal);
						}
					}
				}
			}
		}
		//
		LinkFileInfoContainer _lfs = null;

		#endregion
		/// <summary>
		/// このアプリケーションの中で定義されている、ロールの静的UIDを取得するプロパティ。
		/// </summary>
		public static ISDMEntityRoleDef LinkFileRoleDef = new SDMEntityRoleDef(typeof(SDMLinkFileRole), "LinkFileRole");
		//
		public static void Regist()
		{
			// Registers the shared LinkFileRoleDef with SDMEntityRepository.
			SDMEntityRepository.RegisterRoleDef(LinkFileRoleDef);
		}
		//
		//
		//
		private LinkFileInfoContainer LinkFiles
		{
			get
			{
				if (_lfs == null)
				{
					_lfs = new LinkFileInfoContainer();
				}
				return _lfs;
			}
		}
		//
		// constructor
		//
		public SDMLinkFileRole()
			:base(LinkFileRoleDef)
		{
		}
		//
		protected override void OnExternalizeTo(IXExternalizeStreamElement target)
		{
			base.OnExternalizeTo(target);
			using (IXExternalizeStreamElement elm = target.CreateElement(SDMLinkFileRole.STREAM_ELEMENT_NAME_LinkFiles))
			{
				this.LinkFiles.OnExternalizeTo(elm);
			}
		}

		protected override void OnInternalizeFrom(IXInternalizeStreamElement source)
		{
			// Only the LinkFiles element is read here, and other element names go to the base
			// role.
			if (source.ElementName.Equals(STREAM_ELEMENT_NAME_LinkFiles, StringComparison.OrdinalIgnoreCase))
			{
				this.LinkFiles.OnInternalizeFrom(source);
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
			this.LinkFiles.ClearAll();
			base.OnDestroy();
		}

		public LinkFileInfoValue SetLinkFileInfo(SDMStringValue key, SDMStringValue path, SDMStringValue ext)
		{
			return this.LinkFiles.SetLinkFileInfo(key, path, ext);
		}
		
		public LinkFileInfoValue GetLinkFileInfoByKey(string key)
		{
			// Wraps the plain string and uses the same case-insensitive lookup.
			return GetLinkFileInfoByKey(new SDMStringValue(key));
		}

		public LinkFileInfoValue GetLinkFileInfoByKey(SDMStringValue key)
		{
			return this.LinkFiles.GetLinkFileInfoByKey(key);
		}
		
		public SDMStringValue GetLinkFilePathByKey(SDMStringValue key)
		{
			LinkFileInfoValue refVal = this.GetLinkFileInfoByKey(key);
			if (refVal != null)
			{
				return refVal.Path;
			}
			// A missing key gives SDMStringValue.Empty, not null.
			return SDMStringValue.Empty;
		}


		public SDMStringValue GetLinkFileExtByKey(SDMStringValue key)
		{
			LinkFileInfoValue refVal = this.GetLinkFileInfoByKey(key);
			if (refVal != null)
			{
				return refVal.Ext;
			}
			return SDMStringValue.Empty;
		}

		public LinkFileInfoValue[] GetAllLinkFileInfo()
		{
			return this.LinkFiles.GetAllLinkFileInfo();
		}

		public LinkFileInfoValue RemoveLinkFileInfoByKey(SDMStringValue key)
		{
			return this.LinkFiles.RemoveLinkFileInfoByKey(key);
		}
	}
}
