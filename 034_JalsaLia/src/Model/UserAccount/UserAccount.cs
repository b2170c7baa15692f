/*
 * An account entity with ID, password, enabled flag, extension, authority roles, rights list and a
 * server-provided hash, converted to and from XML and key-value bags. FromXml reads the account
 * fields and fills in, or first creates, Extension, Authority and Licensee, clearing the rights
 * when no "licensee" element exists. FromKVBag sets only the ID, flags and timestamps and then
 * loads the password from secured storage by that ID. ToPasswordHash derives a SHA-256 hex string
 * from the password and ID. CopyFrom builds new Extension, Authority and RightsList objects
 * instead of sharing the source's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using JalsaLia.Util;
using JalsaLia.Util.Xml;
using JalsaLia.SecuredStorage.Auth;

namespace JalsaLia.Model.UserAccount
{
    public class UserAccount : EntityBase, IUserAccount, IComparable<IUserAccount>
    {
		#region キー/値

		/// <summary>
		/// Bag keys are lower-cased before comparison, so these constants must stay lower case.
		/// </summary>
		private static class KEY
		{
			public const string ID = "account_id";
			public const string X_ENABLED = "enable_flag";
			public const string MODIFIED = "update_date";
			public const string CREATED = "create_date";
			public const string X_DISPOSED = "delete_flag";
		}

		#endregion

        #region プロパティ

        public string ID
        {
            get;
            private set;
        }

		/// <summary>
		/// パスワード
		/// </summary>
		/// <remarks>
		/// アカウントの状態により有効/無効が変わるパスワード
		/// 
		///	無効： ダイアログで、ユーザが入力した文字列
		///	有効： PasswordHashに格納した認可キーから、サーバに問い合わせた真のパスワード
		///	
		/// </remarks>
		public string Password
		{
			get;
			set;
		}

		/// <summary>
		/// 有効フラグ
		/// </summary>
        public bool Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// アカウントの拡張情報
        /// </summary>
        public IAccountExtension Extension
        {
            get;
            set;
        }
        
        /// <summary>
        /// アカウントに対する認可情報
        /// </summary>
        public IAuthority Authority
        {
            get;
            set;
        }

		/// <summary>
		/// 使用権リスト
		/// </summary>
		public IRightsList Licensee
		{
			get;
			set;
		}

		/// <summary>
		/// サーバから取得したハッシュキー。認証用に保持しておく。
		/// </summary>
		public string PasswordHash
		{
			get;
			set;
		}

        #endregion

		/// <summary>
		/// パスワードの複合アルゴリズム(ハッシュ値の生成アルゴリズム)
		/// </summary>
		/// <returns>計算後のハッシュ値</returns>
		public string ToPasswordHash()
		{
			// For example, password "abc" and ID "u1" give "abc{u1}" before hashing; a null
			// Password concatenates as empty, giving "{u1}".
			string hashkey = this.Password + "{" + this.ID + "}";

			string hash = hashkey;

			// The loop runs exactly once; raising its bound would hash the previous hex output
			// again on each pass and change every stored hash.
			for (int i = 0; i < 1; i++)
			{
				hash = ToHash(hash);
			}

			return hash;

		}

		/// <summary>
		/// ハッシュ値の計算
		/// </summary>
		/// <param name="key"></param>
		/// <returns>SHA256でハッシュ化した値</returns>
		private string ToHash(string key)
		{
			// Null or empty input gives an empty string without hashing.
			if (!string.IsNullOrEmpty(key))
			{
				return SecureCrypto.ComputeHash(CryptoType.SHA256, key);
			}
			return string.Empty;
		}

        #region IKVBag メンバ

		/// <summary>
		/// IDの設定
		/// </summary>
		/// <remarks>
		/// ポータル側でmodule_info_keyへの登録に使用
		/// </remarks>
		/// <param name="account_id">一意なアカウントを特定するID</param>
		public void SetID(string account_id)
		{
			this.ID = account_id;
		}

        public override void FromXml(XmlNode nd)
        {
        	// アカウント情報
			ID = XmlCvtUtility.GetElementValue(nd, "id");

			// ハッシュ化された値が入っているとき、暗号化された状態のパスワード
			XmlNode pswdnode = XmlCvtUtility.GetElement(nd, "password");
			// PasswordHash is set only when a hashed attribute starting with "T" is present;
			// otherwise it keeps its earlier value. Password itself is never read from XML.
			if (pswdnode != null)
			{
				// 認証キー
				string hashstate = XmlCvtUtility.GetAttributeValue(pswdnode, "hashed");

				// ハッシュキーの生成状態 true/false とある
				if (!string.IsNullOrEmpty(hashstate))
				{
					// The password content is stored only when the attribute begins with "T", in
					// any case.
					if (hashstate.StartsWith("T", StringComparison.OrdinalIgnoreCase))
					{
						PasswordHash = pswdnode.InnerText;
					}
				}
			}

			// bool.Parse accepts only "true" or "false" in any case; any other text throws and
			// stops the rest of the read.
			Enabled = bool.Parse(XmlCvtUtility.GetElementValue(nd, "enabled"));
			Created = DateTimeUtility.FromIso8601(XmlCvtUtility.GetElementValue(nd, "created"));
			LastModified = DateTimeUtility.FromIso8601(XmlCvtUtility.GetElementValue(nd, "last-modified"));
			XDisposed = bool.Parse(XmlCvtUtility.GetElementValue(nd, "x-disposed"));
			// An existing Extension is reused and updated in place, so references to it stay
			// current.
			if (this.Extension == null)
			{
				this.Extension = new AccountExtension(this.ID);
			}
            // アカウント情報・拡張情報
            XmlNode exnode = XmlCvtUtility.GetElement(nd, "extension");
			if (exnode == null)
			{
				Extension.Name = string.Empty;
				Extension.Description = string.Empty;
				Extension.StaffID = string.Empty;
			}
			else
			{
				Extension.Name = XmlCvtUtility.GetElementValue(exnode, "name");
				Extension.Description = XmlCvtUtility.GetElementValue(exnode, "description");
				Extension.StaffID = XmlCvtUtility.GetElementValue(exnode, "staff");
			}
           
			// アカウント情報・認証情報
			XmlNode aunode = XmlCvtUtility.GetElement(nd, "authority");
			
			List<AuthorityMember> role = new List<AuthorityMember>();
            // 動作モードフラグ
			if (aunode != null)
			{
				// Each child's text is parsed as an AuthorityMember; entries that fail to parse
				// are skipped silently rather than stopping the read.
				foreach (XmlNode item in aunode.ChildNodes) 
				{
					try
					{
						role.Add((AuthorityMember)Enum.Parse(typeof(AuthorityMember), item.InnerText));
					}
					catch 
					{	
					}
				}
			}
			if (this.Authority == null)
			{
				this.Authority = new Authority(this.ID);
			}
			// Role is replaced with a new array on each read, so roles from an earlier read do not
			// carry over.
			this.Authority.Role = role.ToArray();

            // 使用権
			if (this.Licensee == null)
			{
				this.Licensee = new RightsList(ID);
			}
			XmlNode rgtnode = XmlCvtUtility.GetElement(nd, "licensee");
            if (rgtnode == null)
            {
				this.Licensee.Clear();
				return;
            }

			this.Licensee.Clear();
			foreach (XmlNode item in rgtnode.ChildNodes)
			{
				IRights right = new Rights();
				// Enum.Parse is case-sensitive here, so the text is upper-cased first; an unknown
				// name throws.
				right.Type = (RightsMember)Enum.Parse(typeof(RightsMember), XmlCvtUtility.GetElementValue(item, "type").ToUpper());
				// AddRights also removes this type from the list's pending removals; Clear above
				// does not empty those.
				this.Licensee.AddRights(right);
			}
        }

        public override void ToXml(XmlNode nd)
        {
			if (nd == null)
			{
				throw new ArgumentNullException("XmlNode nd");
			}
            
			// アカウント情報
			XmlCvtUtility.AddElementValue(nd, "id", this.ID);
			// Writes the plain Password without a hashed attribute, while FromXml reads this
			// element only into PasswordHash and only when that attribute starts with "T", so the
			// password does not round-trip through this XML.
			XmlCvtUtility.AddElementValue(nd, "password", this.Password);
            XmlCvtUtility.AddElementValue(nd, "enabled", this.Enabled.ToString().ToLower());
            XmlCvtUtility.AddElementValue(nd, "created", DateTimeUtility.ToIso8601(this.Created));
            XmlCvtUtility.AddElementValue(nd, "last-modified", DateTimeUtility.ToIso8601(this.LastModified));
            XmlCvtUtility.AddElementValue(nd, "x-disposed", this.XDisposed.ToString().ToLower()); 

            // アカウント情報・拡張情報
            XmlNode exnode = XmlCvtUtility.AddElement(nd, "extension");
			// Extension and Authority must be set before calling, or these accesses throw
			// NullReferenceException.
			XmlCvtUtility.AddElementValue(exnode, "name", this.Extension.Name);
			XmlCvtUtility.AddElementValue(exnode, "description", this.Extension.Description);
			XmlCvtUtility.AddElementValue(exnode, "staff", this.Extension.StaffID);

			// アカウント情報・認証情報
			XmlNode aunode = XmlCvtUtility.AddElement(nd, "authority");
            // 動作モードフラグ

			foreach (AuthorityMember item in Authority.Role)
			{
				XmlCvtUtility.AddElementValue(aunode, "role", item.ToString());
			}

            // 使用権
			XmlNode rgtnode = XmlCvtUtility.AddElement(nd, "licensee");
			foreach (IRights item in Licensee)
			{
				XmlNode node = XmlCvtUtility.AddElement(rgtnode, "rights");
				// Written in lower case; FromXml upper-cases the value before parsing.
				XmlCvtUtility.AddElementValue(node, "type", item.Type.ToString().ToLower());
			}
		}

		private void FromSecuredStorage()
        {
            using (SecuredAuth auth = new SecuredAuth())
            {
                IStorageOwnerAuthCtx ctx = auth.LoadAccount(this.ID);

                // When storage returns no context, Password keeps its previous value.
                if (ctx != null)
                {
                    this.Password = ctx.Password;
                }
            }
		}
        
        #endregion

        #region IComlarable メンバ

        public int CompareTo(IUserAccount other)
        {

			// Returns -1 for null and 0 for every other account, so all non-null accounts sort as
			// equal.
			if (other == null)
			{
				return -1;
			}
			
			return 0;
        }

        #endregion

        #region IEquatable メンバ

        public bool Equals(IUserAccount other)
        {
			// Equality rests entirely on the base class's Equals.
			if (!base.Equals(other))
			{
				return false;
			}

			return true;
        }
        #endregion

        #region ICloneable メンバ

        /// <summary>
        /// 複製元からデータを複写
        /// </summary>
        /// <param name="other">複製元</param>
        public void CopyFrom(IUserAccount other)
        {
            if (other == null)
            {
                throw new ArgumentNullException();
            }

            this.ID = other.ID;
			this.Password = other.Password;
			this.Enabled = other.Enabled;
			// Fresh objects make the copy independent, so later edits to its extension, roles or
			// rights do not touch the source.
			this.Extension = new AccountExtension(other.ID);
			this.Extension.Name = other.Extension.Name;
			this.Extension.Description = other.Extension.Description;

			this.Authority = new Authority(other.ID);
			List<AuthorityMember> role = new List<AuthorityMember>();
			foreach (AuthorityMember item in other.Authority.Role)
			{
				role.Add(item);
			}
			this.Authority.Role = role.ToArray();

			this.Licensee = new RightsList(other.ID);
            foreach (IRights item in other.Licensee)
            {
                IRights right = new Rights();
                right.Type = item.Type;
                // List.Add is used directly instead of AddRights, so the new list starts with no
                // pending removals.
                this.Licensee.Add(right);
            }
        }

		public void FromKVBag(IKVBag kvb)
		{
			if (kvb == null)
			{
				throw new ArgumentNullException("IKVBag kvb");
			}

			foreach (KeyValuePair<string, string> kvp in kvb)
			{
				switch (kvp.Key.ToLower())
				{
					case KEY.ID:
						this.ID = kvp.Value;
						break;
					case KEY.X_ENABLED:
						// Only the exact text "1" means true; "true" or any other value gives
						// false.
						this.Enabled = (kvp.Value == "1") ? true : false;
						break;
					case KEY.MODIFIED:
						this.LastModified = CastUtility.TimeFromDigit(CastUtility.ToLong(kvp.Value));
						break;
					case KEY.CREATED:
						this.Created = CastUtility.TimeFromDigit(CastUtility.ToLong(kvp.Value));
						break;
					case KEY.X_DISPOSED:
						this.XDisposed = (kvp.Value == "1") ? true : false;
						break;
					default:
						break;
				}
			}

			//アカウントのパスワードをセキュアストレージから取得
			this.FromSecuredStorage();
		}

		public IKVBag ToKVBag()
		{
			IKVBag list = new KVBag();
			// Holds only these five fields, matching the keys FromKVBag reads; password and rights
			// are not included.
			list.SetValue(KEY.ID, ID);
			list.SetValue(KEY.X_ENABLED, this.Enabled ? "1" : "0");
			list.SetValue(KEY.MODIFIED, CastUtility.TimeToDigit(this.LastModified).ToString());
			list.SetValue(KEY.CREATED, CastUtility.TimeToDigit(this.Created).ToString());
			list.SetValue(KEY.X_DISPOSED, this.XDisposed ? "1" : "0");

			return list;
		}

        #endregion

    }
}
