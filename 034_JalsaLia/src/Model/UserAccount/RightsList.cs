/*
 * Keeps an account's current rights together with a separate list of removed ones, so ToKVBagList
 * can send both: current rights carry delete flag "0" and removed rights carry "1". AddRights and
 * RemoveRights keep the two lists consistent, so a type re-added after removal no longer appears
 * as removed. Rights are matched by Type alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JalsaLia.Util;

namespace JalsaLia.Model.UserAccount
{
	public class Rights : IRights
	{
		public RightsMember Type
		{
			get;
			set;
		}
	}

	public class RightsList : List<IRights>, IRightsList
	{

		/// <summary>
		/// Holds at most one entry per removed type until that type is added again; List.Clear, as
		/// used by FromKVBagList, does not empty it.
		/// </summary>
		private List<IRights> removeList = new List<IRights>();

		public RightsList(string accountID)
		{
			this.AccountID = accountID;
		}
		
		public string AccountID
		{
			get;
			private set;
		}

		/// <summary>
		/// 使用権の追加
		/// </summary>
		/// <param name="rights">使用権</param>
		public void AddRights(IRights rights)
		{
			if (removeList.Exists(r => r.Type == rights.Type))
			{
				removeList.RemoveAll(r => r.Type == rights.Type);
			}

			// No duplicate check is made, so adding the same type twice leaves two entries.
			this.Add(rights);
		}

		/// <summary>
		/// 使用権の削除
		/// </summary>
		/// <param name="rights">使用権</param>
		public void RemoveRights(IRights rights)
		{
			if (!removeList.Exists(r => r.Type == rights.Type))
			{
				removeList.Add(rights);
			}

			// Removes every entry of that type, not just the first.
			this.RemoveAll(r => r.Type == rights.Type);
		}

		public void FromKVBagList(IKVBagList kvbList)
		{
			this.Clear();
			foreach (IKVBag bag in kvbList)
			{
				this.FromKVBag(bag);
			}
		}

		/// <summary>
		/// IKVBagから使用権情報を追加する
		/// </summary>
		/// <param name="kvb">原型となるIKVBag</param>
		private void FromKVBag(IKVBag kvb)
		{
			if (kvb == null)
			{
				throw new ArgumentNullException("IKVBag kvb");
			}

			IRights rights = new Rights();
			foreach (KeyValuePair<string, string> kvp in kvb)
			{
				// The key is lower-cased first because the KEY constants are lower case.
				switch (kvp.Key.ToLower())
				{
					case KEY.TYPE:
						// Enum.Parse is case-sensitive here and throws on an unknown name; a bag
						// without this key adds a rights entry with the default Type.
						rights.Type = (RightsMember)Enum.Parse(typeof(RightsMember), kvp.Value);
						break;
					default:
						break;
				}
			}

			this.Add(rights);
		}

		public IKVBagList ToKVBagList()
		{
			KVBagList list = new KVBagList();
			
			// データ送信用のリスト(追加分)
			IKVBag bag;
			foreach (IRights item in this)
			{
				bag = new KVBag();
				bag.SetValue(KEY.ID, this.AccountID);
				bag.SetValue(KEY.TYPE, item.Type.ToString());
				bag.SetValue(KEY.DISPOSED, "0");
				list.Add(bag);
			}

			// データ送信用のリスト(削除分)
			IKVBag bag2;
			foreach (IRights item2 in this.removeList)
			{
				bag2 = new KVBag();
				bag2.SetValue(KEY.ID, this.AccountID);
				bag2.SetValue(KEY.TYPE, item2.Type.ToString());
				bag2.SetValue(KEY.DISPOSED, "1");
				list.Add(bag2);
			}
			
			return list;
		}
		
		#region キー/値

		private static class KEY
		{
			public const string ID = "account_id";
			public const string TYPE = "rights_type";
			public const string DISPOSED = "delete_flag";
		}

		#endregion

	}
}
