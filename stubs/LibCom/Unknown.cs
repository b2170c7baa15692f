// Stand-in for the maker's native COM library (LibCom): the COM base types the managed wrappers of
// Legal.LibComWrapper name (IUnknown, _GUID, CUnkHandle). An interface pointer here points to a small
// unmanaged block that holds a GCHandle of the managed object doing the library's work.
using System;
using System.Runtime.InteropServices;

public struct _GUID
{
	public uint Data1;
	public ushort Data2;
	public ushort Data3;
	public unsafe fixed byte Data4[8];
}

public unsafe struct IUnknown
{
	internal IntPtr obj;

	public int QueryInterface(_GUID* riid, void** ppv)
	{
		if (ppv == null) return HR.E_POINTER;
		*ppv = null;
		// The interface identifiers of the library were not kept, so only IUnknown itself answers.
		if (riid == null || riid->Data1 != 0 || riid->Data2 != 0 || riid->Data3 != 0) return HR.E_NOINTERFACE;
		AddRef();
		*ppv = LglObject.Of(obj).Ptr;
		return HR.S_OK;
	}

	public uint AddRef()
	{
		return LglObject.Of(obj).AddRef();
	}

	public uint Release()
	{
		return LglObject.Of(obj).Release();
	}
}

/// <summary>
/// The owning handle a wrapper keeps: one reference to one interface pointer.
/// </summary>
public unsafe struct CUnkHandle
{
	private IUnknown* p;

	/// <summary>Takes over the reference held by p.</summary>
	public static CUnkHandle* Attach(IUnknown* p)
	{
		CUnkHandle* h = (CUnkHandle*)Marshal.AllocHGlobal(sizeof(CUnkHandle));
		h->p = p;
		return h;
	}

	public static void Free(CUnkHandle* h)
	{
		if (h == null) return;
		if (h->p != null) h->p->Release();
		h->p = null;
		Marshal.FreeHGlobal((IntPtr)h);
	}

	public IUnknown* GetUnkPtr()
	{
		return p;
	}

	public int QueryInterface(_GUID* riid, void** ppv)
	{
		if (p == null) return HR.E_POINTER;
		return p->QueryInterface(riid, ppv);
	}
}

/// <summary>
/// A reference-counted object behind an interface pointer.
/// </summary>
public abstract unsafe class LglObject
{
	private int refs = 1;
	private GCHandle gch;
	internal void* Ptr;

	protected LglObject()
	{
		gch = GCHandle.Alloc(this);
		IntPtr* block = (IntPtr*)Marshal.AllocHGlobal(IntPtr.Size);
		*block = GCHandle.ToIntPtr(gch);
		Ptr = block;
	}

	internal static LglObject Of(IntPtr obj)
	{
		return (LglObject)GCHandle.FromIntPtr(obj).Target;
	}

	internal static T Of<T>(IntPtr obj) where T : class
	{
		return (T)GCHandle.FromIntPtr(obj).Target;
	}

	/// <summary>Hands out the object's pointer as the given interface, with the creation reference.</summary>
	internal T* As<T>() where T : unmanaged
	{
		return (T*)Ptr;
	}

	internal virtual void OnFinalRelease()
	{
	}

	internal uint AddRef()
	{
		return (uint)System.Threading.Interlocked.Increment(ref refs);
	}

	internal uint Release()
	{
		int n = System.Threading.Interlocked.Decrement(ref refs);
		if (n == 0)
		{
			OnFinalRelease();
			Marshal.FreeHGlobal((IntPtr)Ptr);
			Ptr = null;
			gch.Free();
		}
		return (uint)n;
	}
}

internal static class HR
{
	public const int S_OK = 0;
	public const int S_FALSE = 1;
	public const int E_NOINTERFACE = unchecked((int)0x80004002);
	public const int E_POINTER = unchecked((int)0x80004003);
	public const int E_FAIL = unchecked((int)0x80004005);
	public const int E_INVALIDARG = unchecked((int)0x80070057);
	public const int E_ACCESSDENIED = unchecked((int)0x80070005);
	/// <summary>HRESULT of ERROR_NOT_READY: the PKI kit device is not present.</summary>
	public const int E_DEVICE_NOT_READY = unchecked((int)0x80070015);

	public static int Of(Exception ex)
	{
		if (ex is UnauthorizedAccessException || ex is System.Security.Cryptography.CryptographicException) return E_ACCESSDENIED;
		if (ex is ArgumentException) return E_INVALIDARG;
		return ex.HResult < 0 ? ex.HResult : E_FAIL;
	}
}
