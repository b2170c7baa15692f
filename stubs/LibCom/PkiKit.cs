// Stand-in for the maker's native COM library (LibCom): the PKI kit with its IC card. The kit is a
// device that is not present here: token selection finds no token, and every kit command and the
// certificate viewer report that the kit is not ready (HRESULT_FROM_WIN32(ERROR_NOT_READY)).
using System;

public unsafe struct ILglPkiKit
{
	internal IntPtr obj;

	/// <summary>S_FALSE and no token: no IC card or key pair token is present.</summary>
	public int selectKeyPairToken(string filter, IntPtr hWnd, ILglPkiKeyPairToken** pp)
	{
		*pp = null;
		return HR.S_FALSE;
	}

	public int doPkiKitCmd(string cmdName, ILglNVStrSeq* param, IntPtr hWnd)
	{
		return HR.E_DEVICE_NOT_READY;
	}

	public int createCertViewDialog(ILglPkiX509CertView** pp)
	{
		*pp = null;
		return HR.E_DEVICE_NOT_READY;
	}
}

/// <summary>A key pair token of the kit; none is ever present here.</summary>
public unsafe struct ILglPkiKeyPairToken
{
	internal IntPtr obj;

	public int getX509Cert(ILglPkiX509Cert** pp)
	{
		*pp = null;
		return HR.E_DEVICE_NOT_READY;
	}

	public int getRSAPrivateKey(ILglPkiRSAPrivateKey** pp)
	{
		*pp = null;
		return HR.E_DEVICE_NOT_READY;
	}

	public int getExtraX509Cert(ILglPkiX509CertArray** pp)
	{
		*pp = null;
		return HR.E_DEVICE_NOT_READY;
	}
}

/// <summary>The private key on a token; reached only through a token.</summary>
public unsafe struct ILglPkiRSAPrivateKey
{
	internal IntPtr obj;

	public int getSignHashEngine(string hashAlgorithm, ILglPkiSignHashEngine** pp)
	{
		*pp = null;
		return HR.E_DEVICE_NOT_READY;
	}
}

public struct ILglPkiSignHashEngine
{
	internal IntPtr obj;

	public int signHash(byte[] hash, out byte[] signature)
	{
		signature = null;
		return HR.E_DEVICE_NOT_READY;
	}
}

/// <summary>The kit's certificate viewer dialog.</summary>
public unsafe struct ILglPkiX509CertView
{
	internal IntPtr obj;

	public int setX509Cert(ILglPkiX509Cert* cert, ILglPkiX509CertArray* extra)
	{
		return HR.E_DEVICE_NOT_READY;
	}

	public int setParamStr(string name, string value)
	{
		return HR.E_DEVICE_NOT_READY;
	}

	public int showModal(IntPtr hWnd)
	{
		return HR.E_DEVICE_NOT_READY;
	}
}

internal sealed class LglPkiKit : LglObject
{
}
