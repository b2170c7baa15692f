/*
 * Wraps an ILglPkiSignHashEngine pointer. signHash passes an already computed hash to the COM
 * engine and returns the signature bytes, after Check on the HRESULT.
 */
namespace Legal.LibComWrapper.PKI
{
	public class PkiSignHashEngine : WrapperBase
	{
		unsafe internal PkiSignHashEngine( ILglPkiSignHashEngine* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglPkiSignHashEngine* GetILglPkiSignHashEngine()
		{
			return (ILglPkiSignHashEngine*) this.GetUnkPtr();
		}

		unsafe public byte[] signHash(byte[] hash)
		{
			byte[] signature;
			Check(GetILglPkiSignHashEngine()->signHash(hash, out signature));
			return signature;
		}
	}
}
