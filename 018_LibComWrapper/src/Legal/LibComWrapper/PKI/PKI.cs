using System.Runtime.InteropServices;

namespace Legal.LibComWrapper.PKI
{
	public class PkiX509Cert : PkiDEREncoder
	{
		/// <summary>
		/// The getter casts GetUnkPtr back to ILglPkiX509Cert, so only a certificate pointer may
		/// come in here.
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
	}

	public class PkiX509CertArray : WrapperBase
	{
		unsafe public ILglPkiX509CertArray* GetILglPkiX509CertArray()
		{
			return (ILglPkiX509CertArray*) this.GetUnkPtr();
		}
	};

	public class PkiKeyPairToken : WrapperBase, ILCPkiKeyPairToken
	{
		unsafe public virtual ILglPkiKeyPairToken* GetILglPkiKeyPairToken()
		{
			return (ILglPkiKeyPairToken*) this.GetUnkPtr();
		}
	}

	public class PkiX509CertFactory : WrapperBase
	{
		static PkiX509CertFactory s_instance = null;

		/// <summary>
		/// Cleared on either dispose path, so the static field never keeps a disposed factory.
		/// </summary>
		protected override void OnDispose( [MarshalAs( UnmanagedType.U1)] bool finalize)
		{
			s_instance = null;
		}
	}

	public class PkiKeySafeConstants
	{
		/// <summary>
		/// Token kinds: 1 is memo, 2 is file. The last-update field is keyed "Updt".
		/// </summary>
		public const uint LglPKI_DataToken_Memo = 1u;
		public const uint LglPKI_DataToken_File = 2u;
		public const string KSDataTk_FN_Title = "Title";
		public const string KSDataTk_FN_Ext = "Ext";
		public const string KSDataTk_FN_LastUpdate = "Updt";
		}
	public class PkiKeySafeToken : PkiKeyPairToken
	{
		unsafe internal PkiKeySafeToken( ILglPkiKeySafeToken* p)
			: base( (ILglPkiKeyPairToken*) p)
		{
		}
	}
	public class PkiKeySafeMgr : WrapperBase
	{
		static PkiKeySafeMgr s_instance = null;

		protected override void OnDispose( [MarshalAs( UnmanagedType.U1)] bool finalize)
		{
			s_instance = null;
		}
	}
	public class PkiKit : WrapperBase
	{
		static PkiKit s_instance = null;

		protected override void OnDispose( [MarshalAs( UnmanagedType.U1)] bool finalize)
		{
			s_instance = null;
		}
	}
}
