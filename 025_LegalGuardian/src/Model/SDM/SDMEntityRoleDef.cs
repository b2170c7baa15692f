/*
 * Role definition that pairs a required role type with a required, non-empty name, fixed at
 * construction. It also has a settable alias name array that stays null until assigned.
 */
using System;

namespace Legal.Guardian.Model.SDM
{
	/// <summary>
	/// ロールの定義の基本実装
	/// </summary>
	public class SDMEntityRoleDef : ISDMEntityRoleDef
	{
		//
		// constructor
		//
		/// <summary>
		/// ロールの定義の基本実装のコンストラクタ
		/// </summary>
		/// <param name="entityRoleType">
		/// ロールの型（ISDMEntityRole派生クラスの型を指定する。Null指定は認めない）
		/// </param>
		/// <param name="name">ロール名（Null指定不可）</param>
		public SDMEntityRoleDef(
						  Type entityRoleType,
						  string name)
		{
			// Both checks throw ArgumentNullException, and an empty name is rejected the same way
			// as null.
			if (entityRoleType == null)
			{
				throw new ArgumentNullException("entityRoleType");
			}
			this.entityRoleType = entityRoleType;
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			this.name = name;
		}
		//
		//
		//
		private Type entityRoleType;
		//
		// プロパティ
		//
		/// <summary>
		/// ISDMEntityディフィニションが所有しているロールの型を取得するプロパティ。
		/// </summary>
		public Type EntityRoleType
		{
			get
			{
				return this.entityRoleType;
			}
		}
		//
		private string name = null;
		//
		/// <summary>
		/// ISDMEntityディフィニションの持つ、ロール名を取得するプロパティ。
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
		}


		//
		// エイリアスネーム
		//
		/// <summary>
		/// エイリアスネーム
		///  エイリアスネームを利用した取得は、SDMEntityRepositoryのBindableObjectプロパティから呼ばれる
		/// </summary>
		private string[] aliasNames = null;
		//
		// プロパティ
		//
		public string[] AliasNames
		{
			// Returns the stored array itself, which is null unless a value was assigned.
			get
			{
				return this.aliasNames;
			}
			set
			{
				this.aliasNames = value;
			}
		}
	}
}
