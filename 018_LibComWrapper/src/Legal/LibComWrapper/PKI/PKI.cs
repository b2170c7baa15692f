/*
 * Wraps the native PKI objects: X.509 certificates and certificate arrays, key pair and key safe
 * tokens, and three singletons (certificate factory, key safe manager and kit) fetched once from
 * LCMgr. Each method calls the typed native pointer, passes its HRESULT to Check and wraps any
 * returned interface pointer in a new managed object. Most getters return null when the native
 * side gives no pointer. Each singleton clears its static field in OnDispose, so the next Instance
 * read fetches a fresh one.
 */
using System;
using System.Runtime.InteropServices;

namespace Legal.LibComWrapper.PKI
{
	public class PkiX509Cert : PkiDEREncoder
	{
		/// <summary>
		/// Passes the pointer up as its DER encoder interface; GetILglPkiX509Cert casts the stored
		/// pointer back.
		/// </summary>
		unsafe internal PkiX509Cert( ILglPkiX509Cert* p)
			:
			base( (ILglPkiDEREncoder*) p)
		{
		}

		unsafe public ILglPkiX509Cert* GetILglPkiX509Cert()
		{
			return (ILglPkiX509Cert*) this.GetUnkPtr();
		}

		unsafe public PkiRSAPublicKey getPublicKeyObject()
		{
			ILglPkiRSAPublicKey* p = null;
			Check(GetILglPkiX509Cert()->getPublicKeyObject(&p));
			// A null pointer after Check gives null rather than a wrapper around nothing.
			return p != null ? new PkiRSAPublicKey(p) : null;
		}

		/// <summary>
		/// Adds the certificate's fields to the bag as display text, one name each.
		/// </summary>
		unsafe public void getFieldTextValue(int flags, ILCNVStrBag bag)
		{
			// A null bag throws NullReferenceException here, unlike doPkiKitCmd, which accepts
			// null.
			Check(GetILglPkiX509Cert()->getFieldTextValue(flags, bag.GetILglNVStrSeqPtr()));
		}
	}

	public class PkiX509CertArray : WrapperBase
	{
		/// <summary>
		/// Attach wraps the raw pointer in the CUnkHandle that WrapperBase keeps.
		/// </summary>
		unsafe internal PkiX509CertArray( ILglPkiX509CertArray* p)
			: base( Attach( p))
		{
		}

		unsafe public int getCount()
		{
			int count;
			Check(GetILglPkiX509CertArray()->getCount(out count));
			return count;
		}

		unsafe public PkiX509Cert getX509CertAt(int index)
		{
			ILglPkiX509Cert* p = null;
			Check(GetILglPkiX509CertArray()->getX509CertAt(index, &p));
			return p != null ? new PkiX509Cert(p) : null;
		}

		unsafe public ILglPkiX509CertArray* GetILglPkiX509CertArray()
		{
			return (ILglPkiX509CertArray*) this.GetUnkPtr();
		}
	};

	public class PkiKeyPairToken : WrapperBase, ILCPkiKeyPairToken
	{
		unsafe internal PkiKeyPairToken( ILglPkiKeyPairToken* p)
			: base( Attach( p))
		{
		}

		unsafe public PkiX509Cert getX509Cert()
		{
			ILglPkiX509Cert* p = null;
			Check(GetILglPkiKeyPairToken()->getX509Cert(&p));
			return p != null ? new PkiX509Cert(p) : null;
		}

		unsafe public PkiRSAPrivateKey getRSAPrivateKey()
		{
			ILglPkiRSAPrivateKey* p = null;
			Check(GetILglPkiKeyPairToken()->getRSAPrivateKey(&p));
			return p != null ? new PkiRSAPrivateKey(p) : null;
		}

		unsafe public PkiX509CertArray getExtraX509Cert()
		{
			ILglPkiX509CertArray* p = null;
			Check(GetILglPkiKeyPairToken()->getExtraX509Cert(&p));
			// Returns null, not an empty array, when the native call gives no pointer.
			return p != null ? new PkiX509CertArray(p) : null;
		}

		/// <summary>
		/// PkiKeySafeToken does not override this, so its calls go through the key pair interface
		/// cast.
		/// </summary>
		unsafe public virtual ILglPkiKeyPairToken* GetILglPkiKeyPairToken()
		{
			return (ILglPkiKeyPairToken*) this.GetUnkPtr();
		}
	}

	public class PkiX509CertFactory : WrapperBase
	{
		static PkiX509CertFactory s_instance = null;

		unsafe PkiX509CertFactory( ILglPkiX509CertFactory* p)
			: base( Attach( p))
		{
		}

		/// <summary>
		/// Fetched from LCMgr on first read and cached; after Dispose, OnDispose clears the field
		/// and the next read fetches again.
		/// </summary>
		public static unsafe PkiX509CertFactory Instance
		{
			get
			{
				if( s_instance == null)
				{
					ILglPkiX509CertFactory* p = null;
					Check(LCMgr.GetPkiX509CertFactory(&p));
					s_instance = new PkiX509CertFactory(p);
				}
				return s_instance;
			}
		}

		unsafe public ILglPkiX509CertFactory* GetILglPkiX509CertFactory()
		{
			return (ILglPkiX509CertFactory*) this.GetUnkPtr();
		}

		unsafe public PkiX509Cert createX509CertFromDER(byte[] der)
		{
			ILglPkiX509Cert* p = null;
			Check(GetILglPkiX509CertFactory()->createX509CertFromDER(der, &p));
			// Wraps the result without testing it for null, unlike the getters.
			return new PkiX509Cert(p);
		}

		protected override void OnDispose( [MarshalAs( UnmanagedType.U1)] bool finalize)
		{
			s_instance = null;
		}
	}

	public class PkiKeySafeConstants
	{
		/// <summary>
		/// Data token kinds: a memo or a file.
		/// </summary>
		public const uint LglPKI_DataToken_Memo = 1u;
		public const uint LglPKI_DataToken_File = 2u;
		/// <summary>
		/// Field names used as keys for a data token's title, extension and last update.
		/// </summary>
		public const string KSDataTk_FN_Title = "Title";
		public const string KSDataTk_FN_Ext = "Ext";
		public const string KSDataTk_FN_LastUpdate = "Updt";
		}
	public class PkiKeySafeToken : PkiKeyPairToken
	{
		/// <summary>
		/// Passes itself up as a key pair token, so every inherited method works on it.
		/// </summary>
		unsafe internal PkiKeySafeToken( ILglPkiKeySafeToken* p)
			: base( (ILglPkiKeyPairToken*) p)
		{
		}
	}
	public class PkiKeySafeMgr : WrapperBase
	{
		static PkiKeySafeMgr s_instance = null;

		unsafe PkiKeySafeMgr( ILglPkiKeySafeMgr* p)
			: base( Attach( p))
		{
		}

		public static unsafe PkiKeySafeMgr Instance
		{
			get
			{
				if( s_instance == null)
				{
					ILglPkiKeySafeMgr* p = null;
					Check(LCMgr.GetPkiKeySafeMgr(&p));
					s_instance = new PkiKeySafeMgr(p);
				}
				return s_instance;
			}
		}

		unsafe public ILglPkiKeySafeMgr* GetILglPkiKeySafeMgr()
		{
			return (ILglPkiKeySafeMgr*) this.GetUnkPtr();
		}

		/// <summary>
		/// Opens the safe file with its user name and password, without a dialog. With fAutoCreate a
		/// missing file is created; a wrong user name or password is refused.
		/// </summary>
		unsafe public PkiKeySafe openKeySafeEz([MarshalAs( UnmanagedType.U1)] bool fAutoCreate, string pwszFilePath, string pwszUsrName, string pwszPwd, IntPtr hWnd)
		{
			ILglPkiKeySafe* p = null;
			Check(GetILglPkiKeySafeMgr()->openKeySafeEz(fAutoCreate, pwszFilePath, pwszUsrName, pwszPwd, hWnd, &p));
			return new PkiKeySafe(p);
		}

		protected override void OnDispose( [MarshalAs( UnmanagedType.U1)] bool finalize)
		{
			s_instance = null;
		}
	}
	public class PkiKit : WrapperBase
	{
		static PkiKit s_instance = null;

		unsafe PkiKit( ILglPkiKit* p)
			: base( Attach( p))
		{
		}

		public static unsafe PkiKit Instance
		{
			get
			{
				if( s_instance == null)
				{
					ILglPkiKit* p = null;
					Check(LCMgr.GetPkiKit(&p));
					s_instance = new PkiKit(p);
				}
				return s_instance;
			}
		}

		unsafe public ILglPkiKit* GetILglPkiKit()
		{
			return (ILglPkiKit*) this.GetUnkPtr();
		}

		/// <summary>
		/// Null when no key pair token is chosen.
		/// </summary>
		unsafe public PkiKeyPairToken selectKeyPairToken(string pwszFilter, IntPtr hWnd)
		{
			ILglPkiKeyPairToken* p = null;
			Check(GetILglPkiKit()->selectKeyPairToken(pwszFilter, hWnd, &p));
			return p != null ? new PkiKeyPairToken(p) : null;
		}

		/// <summary>
		/// Runs a kit command by name; the bag carries its parameters and results. Returns the
		/// command's code, 0 on success.
		/// </summary>
		unsafe public uint doPkiKitCmd(string cmdName, NVStrBagSeq bag, IntPtr hWnd)
		{
			// The HRESULT is cast to uint and not checked, so failures come back as values above
			// 0x7FFFFFFF rather than as exceptions; a null bag sends a null sequence pointer.
			return (uint)GetILglPkiKit()->doPkiKitCmd(cmdName, bag != null ? bag.GetILglNVStrSeqPtr() : null, hWnd);
		}

		unsafe public PkiX509CertView createCertViewDialog()
		{
			ILglPkiX509CertView* p = null;
			Check(GetILglPkiKit()->createCertViewDialog(&p));
			// Returns a new dialog wrapper on each call; the kit does not cache it.
			return new PkiX509CertView(p);
		}

		protected override void OnDispose( [MarshalAs( UnmanagedType.U1)] bool finalize)
		{
			s_instance = null;
		}
	}
}
