/*
 * A list of user accounts tied to an owner ID, with lookups by account ID or Uid, XML conversion,
 * position-by-position equality and deep copying. ToXml wraps each account in a "useraccount"
 * element, and FromXml rebuilds the list from those elements in document order, so a write
 * followed by a read keeps the order. CopyFrom fills the list with new UserAccount objects copied
 * from the source, so the two lists share no account objects. Create passes the work to AccountDA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using JalsaLia.Util;
using JalsaLia.Util.Xml;
using JalsaLia.DataAccess.UserAccount;

namespace JalsaLia.Model.UserAccount
{
	public class UserAccountList: List<IUserAccount>, IUserAccountList
	{
		public string OwnerID
		{
			get;
			set;
		}

		/// <summary>
		/// データ作成
		/// </summary>
		/// <returns></returns>
		public UserAccount Create()
		{
			AccountDA da = new AccountDA();

			return da.Create();
		}

		/// <summary>
		/// 指定したアカウント名を持つアイテムを返す
		/// </summary>
		/// <param name="account_id">アカウント名</param>
		/// <returns>指定したアカウント名を持つアイテム、存在しないときはnull</returns>
		public IUserAccount GetAt(string account_id)
		{
			// Linear search returning the first match in list order; == compares strings by
			// ordinal value, and a null account_id matches an item whose ID is null.
			foreach (IUserAccount item in this)
			{
				if (item.ID == account_id)
				{
					return item;
				}
			}
			return null;
		}
		
		/// <summary>
		/// 指定した一意ID(UID)値を持つアイテムを返す
		/// </summary>
		/// <param name="uid">一意ID</param>
		/// <returns>指定した一意IDを持つアイテム、存在しないときはnull</returns>
		public IUserAccount GetAt(Guid uid)
		{
			// Returns the first account with an equal Uid, or null when none matches.
			foreach (IUserAccount item in this)
			{
				if (item.Uid == uid)
				{
					return item;
				}
			}
			return null;
		}

		#region IXmlConvert メンバ

		public void ToXml(XmlNode nd)
		{
			if (nd == null)
			{
				throw new ArgumentNullException("XmlNode nd");
			}

			XmlNode childNode;
			foreach (IUserAccount item in this)
			{
				childNode = XmlCvtUtility.AddElement(nd, "useraccount");
				item.ToXml(childNode);
			}
		}

		public void FromXml(XmlNode nd)
		{
			if (nd == null)
			{
				throw new ArgumentNullException("XmlNode nd");
			}

			IUserAccount item;
			// Only the useraccount elements under nd are read. The list is cleared first.
			this.Clear();
			XmlNodeList nodes = nd.SelectNodes(".//useraccount");

			foreach (XmlNode node in nodes)
			{
				item = new UserAccount();
				item.FromXml(node);
				this.Add(item);
			}
		}

		#endregion

		#region IEquatable メンバ

		public bool Equals(IEntityList<IUserAccount> other)
		{
			if (other == null)
			{
				return false;
			}
			
			if (this.Count != other.Count)
			{
				return false;
			}

			for (int i = 0; i < this.Count; i++)
			{
				// Compares accounts position by position, so two lists holding the same accounts
				// in a different order are unequal.
				if (!this[i].Equals(other[i]))
				{
					return false;
				}
			}

			return true;
		}

		#endregion

		#region ICloneable メンバ

		/// <summary>
		/// 複製元からデータを複写
		/// </summary>
		/// <param name="other">複製元</param>
		public void CopyFrom(IEntityList<IUserAccount> other)
		{
			if (other == null)
			{
				throw new ArgumentNullException("IEntityList<IEvent> other");
			}
			
			this.Clear();
			for (int i = 0; i < other.Count; i++)
			{ 
				// Each source account is copied into a new UserAccount through its CopyFrom, which
				// throws if the source entry is null.
				IUserAccount item = new UserAccount();
				item.CopyFrom(other[i]);
				this.Add(item);
			}
		}

		#endregion
	}
}
