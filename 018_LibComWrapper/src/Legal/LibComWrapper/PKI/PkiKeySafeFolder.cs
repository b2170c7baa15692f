using System;

namespace Legal.LibComWrapper.PKI
{
	public class PkiKeySafeFolder : WrapperBase
	{
		unsafe internal PkiKeySafeFolder( ILglPkiKeySafeFolder* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglPkiKeySafeFolder* GetILglPkiKeySafeFolder()
		{
			return (ILglPkiKeySafeFolder*) this.GetUnkPtr();
		}

		public unsafe uint FolderID
		{
			get
			{
				uint id;
				Check(GetILglPkiKeySafeFolder()->getFolderID(out id));
				return id;
			}
		}

		unsafe public PkiEnumDataToken getEnumDataToken()
		{
			ILglPkiEnumDataToken* p = null;
			Check(GetILglPkiKeySafeFolder()->getEnumDataToken(&p));
			return p != null ? new PkiEnumDataToken(p) : null;
		}

		/// <summary>
		/// Adds a memo token (PkiKeySafeConstants.LglPKI_DataToken_Memo) titled pwszTitle.
		/// </summary>
		unsafe public void addMemoDataToken(string pwszTitle, string pwszMemo, IntPtr hWnd)
		{
			Check(GetILglPkiKeySafeFolder()->addMemoDataToken(pwszTitle, pwszMemo, hWnd));
		}

		/// <summary>
		/// Adds a file token (PkiKeySafeConstants.LglPKI_DataToken_File) holding the file's bytes,
		/// titled by its name and extension.
		/// </summary>
		unsafe public void addFileDataToken(string pwszFilePath, IntPtr hWnd)
		{
			Check(GetILglPkiKeySafeFolder()->addFileDataToken(pwszFilePath, hWnd));
		}
	}
}
