/*
 * Passes a certificate, optional extra certificates and named string parameters to the COM viewer
 * object. showModal then displays the viewer modally over the given window handle.
 */
using System;

namespace Legal.LibComWrapper.PKI
{
	/// <summary>
	/// The kit's certificate viewer dialog.
	/// </summary>
	public class PkiX509CertView : WrapperBase
	{
		unsafe internal PkiX509CertView( ILglPkiX509CertView* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglPkiX509CertView* GetILglPkiX509CertView()
		{
			return (ILglPkiX509CertView*) this.GetUnkPtr();
		}

		unsafe public void setX509Cert(PkiX509Cert cert, PkiX509CertArray extraCerts)
		{
			// A null certificate or array is sent as a null pointer; it is not rejected here.
			Check(GetILglPkiX509CertView()->setX509Cert(cert != null ? cert.GetILglPkiX509Cert() : null,
				extraCerts != null ? extraCerts.GetILglPkiX509CertArray() : null));
		}

		unsafe public void setParamStr(string pwszName, string pwszValue)
		{
			Check(GetILglPkiX509CertView()->setParamStr(pwszName, pwszValue));
		}

		unsafe public void showModal(IntPtr hWnd)
		{
			Check(GetILglPkiX509CertView()->showModal(hWnd));
		}
	}
}
