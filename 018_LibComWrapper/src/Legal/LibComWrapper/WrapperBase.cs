using System;
using System.Runtime.InteropServices;

namespace Legal.LibComWrapper
{
	/// <summary>
	/// The handle side of WrapperBase: a wrapper owns one reference to its native object, given up
	/// on Dispose or by the finalizer.
	/// </summary>
	public partial class WrapperBase
	{
		protected WrapperBase()
		{
		}

		~WrapperBase()
		{
			Dispose(false);
		}

		unsafe void ReleaseHandle()
		{
			CUnkHandle* p = this.pHandle;
			this.pHandle = null;
			CUnkHandle.Free(p);
		}

		/// <summary>
		/// Takes over the reference held by an interface pointer the library handed out.
		/// </summary>
		unsafe protected static CUnkHandle* Attach(void* p)
		{
			return p != null ? CUnkHandle.Attach((IUnknown*)p) : null;
		}

		/// <summary>
		/// A failed HRESULT becomes the matching exception.
		/// </summary>
		protected static void Check(int hr)
		{
			if (hr < 0)
			{
				Marshal.ThrowExceptionForHR(hr);
			}
		}
	}
}
