namespace Legal.LibComWrapper.PKI
{
	public class PkiDataToken : WrapperBase
	{
		unsafe internal PkiDataToken( ILglPkiDataToken* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglPkiDataToken* GetILglPkiDataToken()
		{
			return (ILglPkiDataToken*) this.GetUnkPtr();
		}

		/// <summary>
		/// PkiKeySafeConstants.LglPKI_DataToken_Memo or LglPKI_DataToken_File.
		/// </summary>
		unsafe public uint getDataTokenType()
		{
			uint type;
			Check(GetILglPkiDataToken()->getDataTokenType(out type));
			return type;
		}

		/// <summary>
		/// The token's data: the memo text (UTF-8) or the file's bytes.
		/// </summary>
		unsafe public byte[] exportTo()
		{
			byte[] data;
			Check(GetILglPkiDataToken()->exportTo(out data));
			return data;
		}

		/// <summary>
		/// Removes the token from the safe.
		/// </summary>
		unsafe public void destroy()
		{
			Check(GetILglPkiDataToken()->destroy());
		}
	}
}
