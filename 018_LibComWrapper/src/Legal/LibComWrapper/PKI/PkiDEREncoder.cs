/*
 * Wraps an ILglPkiDEREncoder pointer. getDEREncoded returns the DER bytes the COM object produces,
 * after passing its HRESULT to Check.
 */
namespace Legal.LibComWrapper.PKI
{
	public class PkiDEREncoder : WrapperBase
	{
		unsafe internal PkiDEREncoder( ILglPkiDEREncoder* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglPkiDEREncoder* GetILglPkiDEREncoder()
		{
			return (ILglPkiDEREncoder*) this.GetUnkPtr();
		}

		unsafe public byte[] getDEREncoded()
		{
			byte[] der;
			Check(GetILglPkiDEREncoder()->getDEREncoded(out der));
			return der;
		}
	}
}
