// Stand-in for the maker's native COM library (LibCom): the key safe. A safe is one file at the path
// the caller gives, holding named folders of data tokens (memo and file kinds, with the Title, Ext
// and Updt fields). The contents are encrypted with AES under a key derived from the safe's user
// name and password and sealed with an HMAC, so a wrong password is refused. Every change is written
// to the file at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public unsafe struct ILglPkiKeySafeMgr
{
	internal IntPtr obj;

	/// <summary>
	/// Opens the safe file; with fAutoCreate a missing file is created as an empty safe.
	/// </summary>
	public int openKeySafeEz(bool fAutoCreate, string path, string userName, string password, IntPtr hWnd, ILglPkiKeySafe** pp)
	{
		*pp = null;
		try
		{
			*pp = LglPkiKeySafe.Open(fAutoCreate, path, userName, password).As<ILglPkiKeySafe>();
			return HR.S_OK;
		}
		catch (Exception ex)
		{
			return HR.Of(ex);
		}
	}
}

public unsafe struct ILglPkiKeySafe
{
	internal IntPtr obj;
	private LglPkiKeySafe Impl { get { return LglObject.Of<LglPkiKeySafe>(obj); } }

	/// <summary>S_FALSE and a null folder when no folder has that name.</summary>
	public int findKeySafeFolderByName(string name, ILglPkiKeySafeFolder** pp)
	{
		*pp = null;
		LglPkiKeySafe.Folder f = Impl.Folders.Find(x => x.Name == name);
		if (f == null) return HR.S_FALSE;
		*pp = new LglPkiKeySafeFolder(Impl, f).As<ILglPkiKeySafeFolder>();
		return HR.S_OK;
	}

	/// <summary>Opens the named folder, creating it when the safe has none of that name.</summary>
	public int openKeySafeFolder(string name, ILglPkiKeySafeFolder** pp)
	{
		*pp = null;
		if (string.IsNullOrEmpty(name)) return HR.E_INVALIDARG;
		LglPkiKeySafe safe = Impl;
		LglPkiKeySafe.Folder f = safe.Folders.Find(x => x.Name == name);
		try
		{
			if (f == null)
			{
				f = new LglPkiKeySafe.Folder { ID = safe.NextFolderID++, Name = name };
				safe.Folders.Add(f);
				safe.Save();
			}
		}
		catch (Exception ex)
		{
			return HR.Of(ex);
		}
		*pp = new LglPkiKeySafeFolder(safe, f).As<ILglPkiKeySafeFolder>();
		return HR.S_OK;
	}

	/// <summary>Deletes the folder with every token in it.</summary>
	public int deleteFolder(uint folderID)
	{
		LglPkiKeySafe safe = Impl;
		if (safe.Folders.RemoveAll(x => x.ID == folderID) == 0) return HR.S_FALSE;
		try { safe.Save(); } catch (Exception ex) { return HR.Of(ex); }
		return HR.S_OK;
	}
}

public unsafe struct ILglPkiKeySafeFolder
{
	internal IntPtr obj;
	private LglPkiKeySafeFolder Impl { get { return LglObject.Of<LglPkiKeySafeFolder>(obj); } }

	public int getFolderID(out uint id)
	{
		id = Impl.F.ID;
		return HR.S_OK;
	}

	public int getEnumDataToken(ILglPkiEnumDataToken** pp)
	{
		LglPkiKeySafeFolder f = Impl;
		*pp = new LglPkiEnumDataToken(f.Safe, f.F).As<ILglPkiEnumDataToken>();
		return HR.S_OK;
	}

	/// <summary>Adds a memo token: the title and the memo text (UTF-8).</summary>
	public int addMemoDataToken(string title, string memo, IntPtr hWnd)
	{
		if (title == null) return HR.E_INVALIDARG;
		return Impl.Add(new LglPkiKeySafe.Token
		{
			Type = LglPkiKeySafe.DataToken_Memo, Title = title, Ext = string.Empty,
			Data = Encoding.UTF8.GetBytes(memo ?? string.Empty)
		});
	}

	/// <summary>Adds a file token: the file's bytes, titled by its name and extension.</summary>
	public int addFileDataToken(string filePath, IntPtr hWnd)
	{
		byte[] data;
		try { data = File.ReadAllBytes(filePath); } catch (Exception ex) { return HR.Of(ex); }
		return Impl.Add(new LglPkiKeySafe.Token
		{
			Type = LglPkiKeySafe.DataToken_File,
			Title = Path.GetFileNameWithoutExtension(filePath),
			Ext = Path.GetExtension(filePath).TrimStart('.'),
			Data = data
		});
	}
}

public unsafe struct ILglPkiEnumDataToken
{
	internal IntPtr obj;
	private LglPkiEnumDataToken Impl { get { return LglObject.Of<LglPkiEnumDataToken>(obj); } }

	/// <summary>S_OK at the end of the folder, S_FALSE while a token is current.</summary>
	public int isEndData()
	{
		return Impl.Current == null ? HR.S_OK : HR.S_FALSE;
	}

	public int nextData()
	{
		LglPkiEnumDataToken e = Impl;
		if (e.Current == null) return HR.S_FALSE;
		e.Index++;
		return HR.S_OK;
	}

	/// <summary>The current token's field: Title, Ext or Updt.</summary>
	public int getNVStr(string name, out string value)
	{
		value = null;
		LglPkiKeySafe.Token t = Impl.Current;
		if (t == null) return HR.E_FAIL;
		switch (name)
		{
			case "Title": value = t.Title; break;
			case "Ext": value = t.Ext; break;
			case "Updt": value = t.Updt; break;
			default: return HR.S_FALSE;
		}
		return HR.S_OK;
	}

	public int getData(ILglPkiDataToken** pp)
	{
		*pp = null;
		LglPkiEnumDataToken e = Impl;
		if (e.Current == null) return HR.E_FAIL;
		*pp = new LglPkiDataToken(e.Safe, e.F, e.Current).As<ILglPkiDataToken>();
		return HR.S_OK;
	}
}

public unsafe struct ILglPkiDataToken
{
	internal IntPtr obj;
	private LglPkiDataToken Impl { get { return LglObject.Of<LglPkiDataToken>(obj); } }

	public int getDataTokenType(out uint type)
	{
		type = Impl.T.Type;
		return HR.S_OK;
	}

	public int exportTo(out byte[] data)
	{
		data = (byte[])Impl.T.Data.Clone();
		return HR.S_OK;
	}

	/// <summary>Removes the token from its folder.</summary>
	public int destroy()
	{
		LglPkiDataToken d = Impl;
		if (!d.F.Tokens.Remove(d.T)) return HR.S_FALSE;
		try { d.Safe.Save(); } catch (Exception ex) { return HR.Of(ex); }
		return HR.S_OK;
	}
}

public struct ILglPkiKeySafeToken
{
	internal IntPtr obj;
}

internal sealed class LglPkiKeySafeMgr : LglObject
{
}

internal sealed class LglPkiKeySafe : LglObject
{
	public const uint DataToken_Memo = 1u;
	public const uint DataToken_File = 2u;
	private static readonly byte[] Magic = Encoding.ASCII.GetBytes("LGKSAFE1");

	internal sealed class Token
	{
		public uint Type;
		public string Title;
		public string Ext;
		public string Updt = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
		public byte[] Data;
	}

	internal sealed class Folder
	{
		public uint ID;
		public string Name;
		public List<Token> Tokens = new List<Token>();
	}

	internal readonly List<Folder> Folders = new List<Folder>();
	internal uint NextFolderID = 1;
	private string path;
	private string userName;
	private string password;
	private byte[] salt;

	internal static LglPkiKeySafe Open(bool fAutoCreate, string path, string userName, string password)
	{
		var safe = new LglPkiKeySafe { path = path, userName = userName ?? string.Empty, password = password ?? string.Empty };
		try
		{
			if (File.Exists(path))
			{
				safe.Load();
			}
			else if (fAutoCreate)
			{
				safe.salt = new byte[16];
				using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(safe.salt);
				safe.Save();
			}
			else
			{
				throw new FileNotFoundException("電子金庫が見つかりません", path);
			}
		}
		catch
		{
			safe.Release();
			throw;
		}
		return safe;
	}

	private void Keys(out byte[] encKey, out byte[] macKey)
	{
		using (var kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(userName + "\n" + password), salt, 10000))
		{
			encKey = kdf.GetBytes(32);
			macKey = kdf.GetBytes(32);
		}
	}

	private void Load()
	{
		byte[] file = File.ReadAllBytes(path);
		int head = Magic.Length;
		if (file.Length < head + 16 + 16 + 32) throw new InvalidDataException("電子金庫の形式が違います");
		for (int i = 0; i < head; i++)
		{
			if (file[i] != Magic[i]) throw new InvalidDataException("電子金庫の形式が違います");
		}
		salt = new byte[16];
		Buffer.BlockCopy(file, head, salt, 0, 16);
		byte[] encKey, macKey;
		Keys(out encKey, out macKey);
		byte[] mac;
		using (var hmac = new HMACSHA256(macKey))
		{
			mac = hmac.ComputeHash(file, head + 16 + 32, file.Length - head - 16 - 32);
		}
		int diff = 0;
		for (int i = 0; i < 32; i++) diff |= mac[i] ^ file[head + 16 + i];
		if (diff != 0) throw new UnauthorizedAccessException("電子金庫のIDまたはパスワードが違います");

		int ivAt = head + 16 + 32;
		byte[] iv = new byte[16];
		Buffer.BlockCopy(file, ivAt, iv, 0, 16);
		byte[] plain;
		using (var aes = Aes.Create())
		using (var dec = aes.CreateDecryptor(encKey, iv))
		{
			plain = dec.TransformFinalBlock(file, ivAt + 16, file.Length - ivAt - 16);
		}
		using (var r = new BinaryReader(new MemoryStream(plain), Encoding.UTF8))
		{
			NextFolderID = r.ReadUInt32();
			int folders = r.ReadInt32();
			for (int i = 0; i < folders; i++)
			{
				var f = new Folder { ID = r.ReadUInt32(), Name = r.ReadString() };
				int tokens = r.ReadInt32();
				for (int j = 0; j < tokens; j++)
				{
					var t = new Token { Type = r.ReadUInt32(), Title = r.ReadString(), Ext = r.ReadString(), Updt = r.ReadString() };
					t.Data = r.ReadBytes(r.ReadInt32());
					f.Tokens.Add(t);
				}
				Folders.Add(f);
			}
		}
	}

	internal void Save()
	{
		var ms = new MemoryStream();
		using (var w = new BinaryWriter(ms, Encoding.UTF8))
		{
			w.Write(NextFolderID);
			w.Write(Folders.Count);
			foreach (Folder f in Folders)
			{
				w.Write(f.ID);
				w.Write(f.Name);
				w.Write(f.Tokens.Count);
				foreach (Token t in f.Tokens)
				{
					w.Write(t.Type);
					w.Write(t.Title);
					w.Write(t.Ext);
					w.Write(t.Updt);
					w.Write(t.Data.Length);
					w.Write(t.Data);
				}
			}
		}
		byte[] encKey, macKey;
		Keys(out encKey, out macKey);
		byte[] body;
		using (var aes = Aes.Create())
		{
			aes.GenerateIV();
			using (var enc = aes.CreateEncryptor(encKey, aes.IV))
			{
				byte[] plain = ms.ToArray();
				byte[] cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
				body = new byte[16 + cipher.Length];
				Buffer.BlockCopy(aes.IV, 0, body, 0, 16);
				Buffer.BlockCopy(cipher, 0, body, 16, cipher.Length);
			}
		}
		byte[] mac;
		using (var hmac = new HMACSHA256(macKey)) mac = hmac.ComputeHash(body);

		string dir = Path.GetDirectoryName(Path.GetFullPath(path));
		Directory.CreateDirectory(dir);
		using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
		{
			fs.Write(Magic, 0, Magic.Length);
			fs.Write(salt, 0, salt.Length);
			fs.Write(mac, 0, mac.Length);
			fs.Write(body, 0, body.Length);
		}
	}
}

internal sealed class LglPkiKeySafeFolder : LglObject
{
	internal readonly LglPkiKeySafe Safe;
	internal readonly LglPkiKeySafe.Folder F;

	internal LglPkiKeySafeFolder(LglPkiKeySafe safe, LglPkiKeySafe.Folder f)
	{
		Safe = safe;
		F = f;
		safe.AddRef();
	}

	internal int Add(LglPkiKeySafe.Token t)
	{
		F.Tokens.Add(t);
		try { Safe.Save(); } catch (Exception ex) { F.Tokens.Remove(t); return HR.Of(ex); }
		return HR.S_OK;
	}

	internal override void OnFinalRelease()
	{
		Safe.Release();
	}
}

/// <summary>
/// Walks the tokens the folder held when the walk began.
/// </summary>
internal sealed class LglPkiEnumDataToken : LglObject
{
	internal readonly LglPkiKeySafe Safe;
	internal readonly LglPkiKeySafe.Folder F;
	private readonly LglPkiKeySafe.Token[] tokens;
	internal int Index;

	internal LglPkiEnumDataToken(LglPkiKeySafe safe, LglPkiKeySafe.Folder f)
	{
		Safe = safe;
		F = f;
		tokens = f.Tokens.ToArray();
		safe.AddRef();
	}

	internal LglPkiKeySafe.Token Current
	{
		get { return Index < tokens.Length ? tokens[Index] : null; }
	}

	internal override void OnFinalRelease()
	{
		Safe.Release();
	}
}

internal sealed class LglPkiDataToken : LglObject
{
	internal readonly LglPkiKeySafe Safe;
	internal readonly LglPkiKeySafe.Folder F;
	internal readonly LglPkiKeySafe.Token T;

	internal LglPkiDataToken(LglPkiKeySafe safe, LglPkiKeySafe.Folder f, LglPkiKeySafe.Token t)
	{
		Safe = safe;
		F = f;
		T = t;
		safe.AddRef();
	}

	internal override void OnFinalRelease()
	{
		Safe.Release();
	}
}
