namespace Legal.LibComWrapper.PKI
{
	/// <summary>
	/// An open key safe: named folders of data tokens.
	/// </summary>
	public class PkiKeySafe : WrapperBase
	{
		unsafe internal PkiKeySafe( ILglPkiKeySafe* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglPkiKeySafe* GetILglPkiKeySafe()
		{
			return (ILglPkiKeySafe*) this.GetUnkPtr();
		}

		/// <summary>
		/// Null when the safe holds no folder of that name.
		/// </summary>
		unsafe public PkiKeySafeFolder findKeySafeFolderByName(string pwszName)
		{
			ILglPkiKeySafeFolder* p = null;
			Check(GetILglPkiKeySafe()->findKeySafeFolderByName(pwszName, &p));
			return p != null ? new PkiKeySafeFolder(p) : null;
		}

		/// <summary>
		/// Opens the named folder, creating it when it does not exist yet.
		/// </summary>
		unsafe public PkiKeySafeFolder openKeySafeFolder(string pwszName)
		{
			ILglPkiKeySafeFolder* p = null;
			Check(GetILglPkiKeySafe()->openKeySafeFolder(pwszName, &p));
			return new PkiKeySafeFolder(p);
		}

		/// <summary>
		/// Deletes the folder and every data token in it.
		/// </summary>
		unsafe public void deleteFolder(uint folderID)
		{
			Check(GetILglPkiKeySafe()->deleteFolder(folderID));
		}
	}
}
