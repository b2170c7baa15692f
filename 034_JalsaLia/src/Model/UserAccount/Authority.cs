/*
 * Keeps an account's current roles together with a list of removed roles, and turns both into a
 * list of key/value bags. AddRole moves a role out of the removed list and into the current list,
 * and RemoveRole moves it back. ToKVBagList then emits one bag per current role with delete_flag
 * "0" and one per removed role with "1". Loading from a bag list replaces the current roles but
 * leaves the removed list as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalsaLia.Util;

namespace JalsaLia.Model.UserAccount
{
	public class Authority : IAuthority
	{
		public Authority(string accountID)
		{
			this.AccountID = accountID;
		}

		public string AccountID
		{
			get;
			private set;
		}

		private List<AuthorityMember> role = new List<AuthorityMember>();

		private List<AuthorityMember> removeList = new List<AuthorityMember>();

		/// <summary>
		/// 役割群
		/// </summary>
		public AuthorityMember[] Role
		{
			get { return (role.ToArray()); }
			set
			{
				// Replaces the role list with a copy of the array; removeList is not touched.
				role = value.ToList<AuthorityMember>();
			}
		}

		/// <summary>
		/// 役割を追加
		/// </summary>
		/// <param name="member">役割</param>
		public bool AddRole(AuthorityMember member)
		{
			// すでにあるなら、無視
			if (!role.Contains(member)) {
				// 削除リストに存在すべきリストがあるなら、除外
				if (removeList.Contains(member)) {
					removeList.Remove(member);
				}
				// 新規リストに取り込み
				role.Add(member);
			}

			// 結果は常にTrue
			return (true);
		}

		/// <summary>
		/// 役割を削除
		/// </summary>
		/// <param name="member">役割</param>
		/// <returns>true=対象リストから削除成功、false=そもそも対象リストになし</returns>
		public bool RemoveRole(AuthorityMember member)
		{
			// もし登録してあったら、そのリストからは削除し削除情報を登録
			if (role.Contains(member)) {
				// For example, after AddRole(A) and RemoveRole(A), Role is empty and ToKVBagList
				// emits A once with delete_flag "1". A second RemoveRole(A) returns false.
				removeList.Add(member);
				role.Remove(member);
				return (true);
			}
			return (false);
		}

		#region IKVBagConvert
		private static class KEY
		{
			public const string ID = "account_id";
			public const string ROLE = "auth_role";
			public const string DISPOSED = "delete_flag";
		}

		/// <summary>
		/// Authorityリストオブジェクトを構成
		/// </summary>
		/// <param name="kvbList">KVBagListインスタンスの参照</param>
		public void FromKVBagList(IKVBagList kvbList)
		{
			// まずは要素を全て削除
			role.Clear();

			foreach (IKVBag kvb in kvbList) {
				FromKVBag(kvb);
			}
		}

		private void FromKVBag(IKVBag kvb)
		{
			if (kvb == null) { throw new ArgumentNullException("IKVBag kvb"); }

			foreach (var kvp in kvb) {
				switch (kvp.Key.ToLower()) {
					// Only auth_role is read. Its text must be an AuthorityMember name or number,
					// because Enum.Parse throws ArgumentException otherwise.
					case KEY.ROLE: role.Add((AuthorityMember)Enum.Parse(typeof(AuthorityMember), kvp.Value)); break;
				}
			}
		}

		/// <summary>
		/// この情報を KVBagLis へ出力する
		/// </summary>
		public IKVBagList ToKVBagList()
		{
			IKVBagList kvbList = new KVBagList();

			foreach (var item in this.Role) {
				IKVBag kvb = new KVBag();
				kvb.SetValue(KEY.ID, this.AccountID);
				kvb.SetValue(KEY.ROLE, item.ToString());
				kvb.SetValue(KEY.DISPOSED, "0");
				kvbList.Add(kvb);
			}

			foreach (var item in removeList) {
				IKVBag kvb = new KVBag();
				kvb.SetValue(KEY.ID, this.AccountID);
				kvb.SetValue(KEY.ROLE, item.ToString());
				kvb.SetValue(KEY.DISPOSED, "1");
				kvbList.Add(kvb);
			}

			return (kvbList);
		}
		#endregion
	}
}
