/*
 * Wraps an ILglPkiRSAPublicKey pointer. getBits returns the key length in bits that the COM object
 * reports, after Check on the HRESULT.
 */
namespace Legal.LibComWrapper.PKI
{
	public class PkiRSAPublicKey : WrapperBase
	{
		unsafe internal PkiRSAPublicKey( ILglPkiRSAPublicKey* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglPkiRSAPublicKey* GetILglPkiRSAPublicKey()
		{
			return (ILglPkiRSAPublicKey*) this.GetUnkPtr();
		}

		unsafe public uint getBits()
		{
			uint bits;
			Check(GetILglPkiRSAPublicKey()->getBits(out bits));
			return bits;
		}
	}
}
