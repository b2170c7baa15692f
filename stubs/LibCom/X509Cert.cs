// Stand-in for the maker's native COM library (LibCom): certificates read from DER bytes, on the
// framework's X509Certificate2.
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

public unsafe struct ILglPkiX509CertFactory
{
	internal IntPtr obj;

	public int createX509CertFromDER(byte[] der, ILglPkiX509Cert** pp)
	{
		*pp = null;
		if (der == null || der.Length == 0) return HR.E_INVALIDARG;
		try
		{
			*pp = new LglPkiX509Cert(new X509Certificate2(der)).As<ILglPkiX509Cert>();
			return HR.S_OK;
		}
		catch (Exception ex)
		{
			return HR.Of(ex);
		}
	}
}

public struct ILglPkiDEREncoder
{
	internal IntPtr obj;

	public int getDEREncoded(out byte[] der)
	{
		der = LglObject.Of<LglPkiX509Cert>(obj).Cert.RawData;
		return HR.S_OK;
	}
}

public unsafe struct ILglPkiX509Cert
{
	internal IntPtr obj;
	private LglPkiX509Cert Impl { get { return LglObject.Of<LglPkiX509Cert>(obj); } }

	public int getPublicKeyObject(ILglPkiRSAPublicKey** pp)
	{
		*pp = new LglPkiRSAPublicKey(Impl.Cert.PublicKey.Key.KeySize).As<ILglPkiRSAPublicKey>();
		return HR.S_OK;
	}

	/// <summary>
	/// Writes the certificate's fields as display text into the bag, one name each, in the
	/// certificate's order. Extensions are named as the kit names them.
	/// </summary>
	public int getFieldTextValue(int flags, ILglNVStrSeq* bag)
	{
		if (bag == null) return HR.E_POINTER;
		X509Certificate2 c = Impl.Cert;
		var fields = new List<KeyValuePair<string, string>>
		{
			new KeyValuePair<string, string>("バージョン", "V" + c.Version),
			new KeyValuePair<string, string>("シリアル番号", c.SerialNumber),
			new KeyValuePair<string, string>("署名アルゴリズム", c.SignatureAlgorithm.FriendlyName ?? c.SignatureAlgorithm.Value),
			new KeyValuePair<string, string>("発行者", c.Issuer),
			new KeyValuePair<string, string>("有効期間の開始", c.NotBefore.ToString("yyyy/MM/dd HH:mm:ss")),
			new KeyValuePair<string, string>("有効期間の終了", c.NotAfter.ToString("yyyy/MM/dd HH:mm:ss")),
			new KeyValuePair<string, string>("サブジェクト", c.Subject),
			new KeyValuePair<string, string>("公開鍵", c.PublicKey.EncodedKeyValue.Format(false)),
		};
		foreach (X509Extension ext in c.Extensions)
		{
			string name;
			switch (ext.Oid.Value)
			{
				case "2.5.29.35": name = "機関鍵識別子"; break;
				case "2.5.29.14": name = "サブジェクト鍵識別子"; break;
				case "2.5.29.15": name = "鍵用途"; break;
				case "2.5.29.32": name = "証明書ポリシー(英文)"; break;
				case "2.5.29.31":
					fields.Add(new KeyValuePair<string, string>("CRL配布ポイント", string.Join("\r\n", Uris(ext.RawData, 0, ext.RawData.Length).ToArray())));
					continue;
				case "2.5.29.18": name = "発行人代替名称"; break;
				case "2.5.29.17": name = "サブジェクト代替名称"; break;
				case "2.5.29.19": name = "基本制約"; break;
				default: name = ext.Oid.FriendlyName ?? ext.Oid.Value; break;
			}
			fields.Add(new KeyValuePair<string, string>(name, ext.Format(false)));
		}
		foreach (var f in fields)
		{
			int hr = bag->setNVStr(f.Key, f.Value);
			if (hr < 0) return hr;
		}
		return HR.S_OK;
	}

	/// <summary>
	/// The URLs (GeneralName uniformResourceIdentifier, [6] IA5String) inside a DER structure.
	/// </summary>
	private static List<string> Uris(byte[] der, int at, int end)
	{
		var uris = new List<string>();
		while (at + 2 <= end)
		{
			byte tag = der[at++];
			int len = der[at++];
			if ((len & 0x80) != 0)
			{
				int n = len & 0x7f;
				len = 0;
				while (n-- > 0 && at < end) len = (len << 8) | der[at++];
			}
			if (len < 0 || at + len > end) break;
			if (tag == 0x86) uris.Add("URL=" + System.Text.Encoding.ASCII.GetString(der, at, len));
			else if ((tag & 0x20) != 0) uris.AddRange(Uris(der, at, at + len));
			at += len;
		}
		return uris;
	}
}

public struct ILglPkiRSAPublicKey
{
	internal IntPtr obj;

	public int getBits(out uint bits)
	{
		bits = (uint)LglObject.Of<LglPkiRSAPublicKey>(obj).Bits;
		return HR.S_OK;
	}
}

public unsafe struct ILglPkiX509CertArray
{
	internal IntPtr obj;
	private LglPkiX509CertArray Impl { get { return LglObject.Of<LglPkiX509CertArray>(obj); } }

	public int getCount(out int count)
	{
		count = Impl.Certs.Count;
		return HR.S_OK;
	}

	public int getX509CertAt(int index, ILglPkiX509Cert** pp)
	{
		*pp = null;
		List<X509Certificate2> certs = Impl.Certs;
		if (index < 0 || index >= certs.Count) return HR.E_INVALIDARG;
		*pp = new LglPkiX509Cert(certs[index]).As<ILglPkiX509Cert>();
		return HR.S_OK;
	}
}

internal sealed class LglPkiX509CertFactory : LglObject
{
}

internal sealed class LglPkiX509Cert : LglObject
{
	internal readonly X509Certificate2 Cert;

	internal LglPkiX509Cert(X509Certificate2 cert)
	{
		Cert = cert;
	}
}

internal sealed class LglPkiX509CertArray : LglObject
{
	internal readonly List<X509Certificate2> Certs = new List<X509Certificate2>();
}

internal sealed class LglPkiRSAPublicKey : LglObject
{
	internal readonly int Bits;

	internal LglPkiRSAPublicKey(int bits)
	{
		Bits = bits;
	}
}
