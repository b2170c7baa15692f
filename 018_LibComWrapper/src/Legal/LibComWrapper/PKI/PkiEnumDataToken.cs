namespace Legal.LibComWrapper.PKI
{
	/// <summary>
	/// Walks the data tokens of a folder.
	/// </summary>
	public class PkiEnumDataToken : WrapperBase
	{
		unsafe internal PkiEnumDataToken( ILglPkiEnumDataToken* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglPkiEnumDataToken* GetILglPkiEnumDataToken()
		{
			return (ILglPkiEnumDataToken*) this.GetUnkPtr();
		}

		unsafe public bool isEndData()
		{
			int hr = GetILglPkiEnumDataToken()->isEndData();
			Check(hr);
			return hr == 0;
		}

		unsafe public void nextData()
		{
			Check(GetILglPkiEnumDataToken()->nextData());
		}

		/// <summary>
		/// A field of the current token: PkiKeySafeConstants.KSDataTk_FN_Title, _Ext or _LastUpdate.
		/// </summary>
		unsafe public string getNVStr(string pwszName)
		{
			string value;
			Check(GetILglPkiEnumDataToken()->getNVStr(pwszName, out value));
			return value;
		}

		unsafe public PkiDataToken getData()
		{
			ILglPkiDataToken* p = null;
			Check(GetILglPkiEnumDataToken()->getData(&p));
			return new PkiDataToken(p);
		}
	}
}
