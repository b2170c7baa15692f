/*
 * Keeps credential records (owner name, user name, password, description) in a key safe file, one
 * folder per key and one titled memo token per field. The constructors choose the directory and
 * file name, check that the directory is writable, and seed an owner record when the file does not
 * exist yet. Save replaces the four tokens of a folder, and Load reads them back into a new
 * context. Both go through the lazily created Safe, which Save drops after each write and Dispose
 * releases.
 */
using System;
using System.IO;
using Legal.LibComWrapper;
using Legal.LibComWrapper.PKI;
using JalsaLia.Util.IO;
using Legal.G2Bridge.G2ENV;

namespace JalsaLia.SecuredStorage.Auth
{
	public class SecuredAuth : IDisposable
	{
		private const string KS_USER = "legal";
		private const string KS_PWD = "<keysafe-password>";
		private const string KS_OWNERKEY = "syncapi";
		private const string KS_ACCOUNTKEY_BASE = "account_";
		/// <summary>
		/// Created on first use of Safe. Load leaves it cached, while Save clears it, so it lives
		/// until the next Save or Dispose.
		/// </summary>
		private LocalCopyPkiKeySafe _safe = null;
		protected bool disposed = false;
		private string _basePath = FileUtility.GetAppStartupPath();
		/// <summary>
		/// Both constructors run init, which replaces this default and _basePath.
		/// </summary>
		private string _targetFile = Path.Combine(FileUtility.GetAppStartupPath(), "securedauth");
		public SecuredAuth()
		{
			string path = SymbolMap.Instance.GetEvalString("$(UsrDataDir)Safe");
			string category = "lcloud";						// ファイル名は固定値
			init(path, category, true);						// StorageOwnerAuthCtxには{"syncapi",null,null}を初期値として設定
		}
		public SecuredAuth(string path, string category)
		{
			init(path, category, true);						// StorageOwnerAuthCtxには{"syncapi",null,null}を初期値として設定
		}
		~SecuredAuth()
		{
			// ファイナライザが呼び出されたということは
			// Disposeが呼び出されていないということ
			// リソースの解放処理をしてあげる
			Dispose(false);
		}

		/// <summary>
		/// Throws ArgumentException when the directory cannot be written. Otherwise it sets the
		/// target file and, if asked, writes a default-constructed owner record when the file is
		/// missing, so existing credentials are never overwritten here.
		/// </summary>
		private void init(string path, string category, bool defaultValue)
		{
			if(!FileUtility.ProveDirectoryAccess(path))
			{
				throw new ArgumentException("フォルダに書き込めません\n" + path);
			}
			_basePath = path;
			_targetFile = Path.Combine(path,category);
			if(defaultValue)
			{
				if(!FileUtility.FileExists(_targetFile))
				{

					StorageOwnerAuthCtx sac = new StorageOwnerAuthCtx(); // {"syncapi",null,null}
					Save(KS_OWNERKEY, sac);
				}
			}
		}
		private LocalCopyPkiKeySafe Safe
		{
			get
			{
				if(_safe == null)
				{
					_safe = new LocalCopyPkiKeySafe(_targetFile);
				}
				return _safe;
			}
		}

		/// <summary>
		/// ST共通認証情報を保存
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		public bool SaveOwner(IStorageOwnerAuthCtx ctx)
		{
			return Save(KS_OWNERKEY, ctx);
		}
		/// <summary>
		/// STアカウント認証情報を保存
		/// </summary>
		/// <param name="id"></param>
		/// <param name="ctx"></param>
		/// <returns></returns>
		public bool SaveAccount(string id, IStorageOwnerAuthCtx ctx)
		{
			// For example, id "42" gives folder "account_42", and a null id gives just "account_".
			return Save(KS_ACCOUNTKEY_BASE + id, ctx);
		}
		public bool Save(string key, IStorageOwnerAuthCtx ctx)
		{
			try
			{
				// Opened with the first argument true, while Load passes false.
				using(PkiKeySafe ks = Safe.Open(true, KS_USER, KS_PWD, IntPtr.Zero))
				using(PkiKeySafeFolder ksFolder = ks.openKeySafeFolder(key))
				{
					// Old tokens are removed first because Load assigns every token it meets, so a
					// later token with the same title would win.
					DeleteFolderData(ksFolder, "owner");
					DeleteFolderData(ksFolder, "user");
					DeleteFolderData(ksFolder, "password");
					DeleteFolderData(ksFolder, "description");

					ksFolder.addMemoDataToken("owner", ctx.OwnerName, IntPtr.Zero);
					ksFolder.addMemoDataToken("user", ctx.UserName, IntPtr.Zero);
					ksFolder.addMemoDataToken("password", ctx.Password, IntPtr.Zero);
					ksFolder.addMemoDataToken("description", ctx.Description, IntPtr.Zero);
				}
			}
			catch(Exception e)
			{
				// キーセーフの更新に失敗した.
				Console.WriteLine(e.Message);
				// Errors are not rethrown: the cached safe is discarded and the caller gets false.
				if(_safe != null)
				{
					_safe.Discard();
					_safe = null;
				}
				return false;
			}
			// After a successful write the cached safe is closed and dropped, so the next access
			// reopens the file and sees the new data. On failure its copy is discarded unwritten.
			if(_safe != null)
			{
				_safe.Close();
				_safe = null;
			}
			return true;
		}
		/// <summary>
		/// Destroys the first token whose Title matches the key, ignoring case. It does nothing if
		/// there is no enumerator or no match.
		/// </summary>
		private void DeleteFolderData(PkiKeySafeFolder ksfolder, string key)
		{
			using(PkiEnumDataToken enumDataToken = ksfolder.getEnumDataToken())
			{
				if(enumDataToken != null)
				{
					while( !enumDataToken.isEndData())
					{
						if(key.Equals(enumDataToken.getNVStr("Title"), StringComparison.OrdinalIgnoreCase))
						{
							using (PkiDataToken dataId = enumDataToken.getData())
							{
								if (dataId != null)
								{
									dataId.destroy();
								}
								// Enumeration stops after one destroy, so only a single token per
								// title is removed on each call.
								break;
							}
						}
						enumDataToken.nextData();
					}
				}
			}
		}
		/// <summary>
		/// ST共通認証情報を取得
		/// </summary>
		/// <returns></returns>
		public IStorageOwnerAuthCtx LoadOwner()
		{
			return Load(KS_OWNERKEY);
		}
		/// <summary>
		/// STアカウント認証情報を取得
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public IStorageOwnerAuthCtx LoadAccount(string id)
		{
			return Load(KS_ACCOUNTKEY_BASE + id);
		}
		/// <summary>
		/// Token titles are lowercased, so "Password" fills Password, and unknown titles are
		/// skipped. Absent fields keep the context's defaults. Any exception returns null, which
		/// lets callers tell a failed read from a folder without tokens.
		/// </summary>
		public IStorageOwnerAuthCtx Load(string key)
		{
			StorageOwnerAuthCtx sac = new StorageOwnerAuthCtx();

			try
			{
				using(PkiKeySafe ks = Safe.Open(false, KS_USER, KS_PWD, IntPtr.Zero))
				using(PkiKeySafeFolder ksFolder = ks.findKeySafeFolderByName(key))
				using(PkiEnumDataToken enumDataToken = ksFolder.getEnumDataToken())
				{
					while( !enumDataToken.isEndData())
					{
						string name = enumDataToken.getNVStr("Title");
						string value = String.Empty;

						using(PkiDataToken dataId = enumDataToken.getData())
						using(MemoryStream ms = new MemoryStream(dataId.exportTo()))
						using(StreamReader sr = new StreamReader(ms))
						{
							value = sr.ReadToEnd();
						}
						switch(name.ToLower())
						{
							case "owner":
								sac.OwnerName = value;
								break;
							case "user":
								sac.UserName = value;
								break;
							case "password":
								sac.Password = value;
								break;
							case "description":
								sac.Description = value;
								break;
						}
						enumDataToken.nextData();
					}
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				// キーセーフの読み込みに失敗した.
				return null;
			}
			return sac;
		}
		/// <summary>
		/// When disposing is false (finalizer), _safe is left alone. The disposed flag makes
		/// repeated calls do nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (_safe != null)
					{
						_safe.Dispose();
						_safe = null;
					}
				}

				disposed = true;
			}
		}
		public void Close()
		{
			Dispose();
		}
		public void Dispose()
		{
			Dispose(true);
			// Dispose(true) has already run, so the finalizer is no longer needed.
			System.GC.SuppressFinalize(this);
		}
	}
}
