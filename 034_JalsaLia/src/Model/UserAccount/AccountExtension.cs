/*
 * Holds an account's name, description and staff ID and converts them to and from a key/value bag.
 * The constructor sets the account ID once. ToKVBag writes it under account_id, but FromKVBag
 * skips that key, so loading a bag never changes the ID.
 */
using System;
using JalsaLia.Util;
using JalsaLia.Util.Xml;

namespace JalsaLia.Model.UserAccount
{
	public class AccountExtension : IAccountExtension
	{
		public AccountExtension(string accountID)
		{
			this.AccountID = accountID;
		}

		public string AccountID
		{
			get;
			private set;
		}

		public string Name
		{
			get;
			set;
		}

		public string Description
		{
			get;
			set;
		}

		public string StaffID
		{
			get;
			set;
		}

		#region IKVBagConvert
		private static class KEY
		{
			public const string ID = "account_id";
			public const string NAME = "name";
			public const string DESCRIPTION = "description";
			public const string STAFFID = "staff_id";
		}

		public void FromKVBag(IKVBag kvb)
		{
			// A null bag is ignored rather than rejected, and every field stays as it was.
			if (kvb == null) { return; }

			foreach (var kvp in kvb) {
				switch(kvp.Key.ToLower()) {
					case KEY.ID: break;
					case KEY.NAME: this.Name = kvp.Value; break;
					case KEY.DESCRIPTION: this.Description = kvp.Value; break;
					case KEY.STAFFID: this.StaffID = kvp.Value; break;
				}
			}
		}

		/// <summary>
		/// この情報を KVBag へ出力する
		/// </summary>
		public IKVBag ToKVBag()
		{
			IKVBag kvb = new KVBag();

			kvb.SetValue(KEY.ID, this.AccountID);
			kvb.SetValue(KEY.NAME, this.Name);
			kvb.SetValue(KEY.DESCRIPTION, this.Description);
			kvb.SetValue(KEY.STAFFID, this.StaffID);

			return (kvb);
		}
		#endregion
	}
}
