namespace Legal.LibComWrapper.PKI
{
	public class PkiRSAPrivateKey : WrapperBase
	{
		unsafe internal PkiRSAPrivateKey( ILglPkiRSAPrivateKey* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglPkiRSAPrivateKey* GetILglPkiRSAPrivateKey()
		{
			return (ILglPkiRSAPrivateKey*) this.GetUnkPtr();
		}

		/// <summary>
		/// The engine that signs hashes of the named algorithm ("SHA1", "SHA256") with this key.
		/// </summary>
		unsafe public PkiSignHashEngine getSignHashEngine(string pwszHashAlgorithm)
		{
			ILglPkiSignHashEngine* p = null;
			Check(GetILglPkiRSAPrivateKey()->getSignHashEngine(pwszHashAlgorithm, &p));
			return new PkiSignHashEngine(p);
		}
	}
}
