/*
 * Supplies module-level support for an assembly that mixes native and managed code and wraps COM
 * interfaces. It covers load and unload bookkeeping, a reference-counted lock, appdomain exit
 * lists, and helpers for raw native objects stored as 32-bit slots. At load,
 * ConstructLanguageSupport places a GCHandle in the support object. InitializeLanguageSupport then
 * counts the load in lu and keeps an error message in that handle for ThrowModuleLoadException;
 * DomainUnload and CleanupOnLoadFailure undo the count. BSTR, VARIANT and HGLOBAL holders keep
 * their pointer in the first four bytes and free it before reuse. Most of the file repeats one
 * pattern per interface: a one-slot pointer holder that starts at zero, is emptied before being
 * handed out as an out-parameter, and raises a failure HRESULT when read while empty.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1
{
  /// <summary>
  /// Set to 1 by DomainUnload through Interlocked.Exchange, so the unload work runs at most once
  /// until ResetUninitializeStarted puts it back to 0. FixedAddressValueType on this and the other
  /// statics keeps each field at one address for as long as it lives, so native code can hold that
  /// address.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static int uninitializeStarted;
  /// <summary>
  /// ResetVtablesState puts this back to state 0.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static b.Progress.State vtablesState;
  /// <summary>
  /// ResetDefaultDomainEntered clears this to false.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static bool defaultDomainEntered;
  /// <summary>
  /// ResetNativeState puts this back to state 0.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static b.Progress.State nativeState;
  /// <summary>
  /// DomainUnload does nothing while this is 0; ResetModuleInitialized writes 0 here.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static int moduleInitialized;
  /// <summary>
  /// ResetPerProcessState puts this back to state 0.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static b.Progress.State perProcessState;
  /// <summary>
  /// ResetPerAppDomainState puts this back to state 0.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static b.Progress.State perAppDomainState;
  /// <summary>
  /// Capacity, in entries, of the appdomain exit list. _initatexit_app_domain sets it to 32, which
  /// matches its 128-byte block at 4 bytes per entry.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static uint __exit_list_size_app_domain;
  /// <summary>
  /// Start of the appdomain exit list, stored in the encoded form returned by _encode_pointer
  /// rather than as a raw address.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static unsafe delegate*<void>* __onexitbegin_app_domain;
  /// <summary>
  /// End of the used part of the list. It is set equal to the start, so a freshly set-up list holds
  /// no entries.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static unsafe delegate*<void>* __onexitend_app_domain;
  /// <summary>
  /// When not null, GetLockHandle reads this as the integer form of a GCHandle. SetLockObject and
  /// AddLockReference set it to null before calling um.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static unsafe void* lockHandle;
  /// <summary>
  /// Number of references taken by AddLockReference and not yet given back by ReleaseLockReference
  /// or ReleaseLock. uo is called when it drops to exactly 0.
  /// </summary>
  [System.Runtime.CompilerServices.FixedAddressValueType]
  internal static int lockRefCount;

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), 
    System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void* _getFiberPtrId();

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void _amsg_exit(int p0);

  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), 
    System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void __security_init_cookie();

  /// <summary>
  /// Win32 Sleep with the standard calling convention; p0 is a delay in milliseconds.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void Sleep(uint p0);

  /// <summary>
  /// Takes the message text that InitializeLanguageSupport reads back from the support object's
  /// GCHandle, together with the exception that interrupted loading.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void ThrowModuleLoadException(string p0, System.Exception p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void ThrowModuleLoadException(string p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void ThrowModuleLoadFailure();

  /// <summary>
  /// CleanupOnLoadFailure passes the first load failure first and the exception raised by its own
  /// cleanup second.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void ThrowNestedModuleLoadException(System.Exception p0, System.Exception p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void RegisterModuleUninitializer(System.EventHandler p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void _cexit();

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void terminate();

  /// <summary>
  /// ThisCall imports pass the object pointer as the first argument (p0 here); the same holds for
  /// every ThisCall declaration below.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe std.locale.facet* DestroyFacet(std.locale.facet* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe std.ad* AssignString(std.ad* p0, std.ad* p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void DestroyString(std.ad* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe sbyte* GetStringChars(std.ad* p0);

  /// <summary>
  /// The byte count is 32-bit. _Fac_tidy_reg asks for 8 bytes, the size of one facet list node.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void* @new(uint p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void delete(void* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void FreeMemory(void* p0);

  /// <summary>
  /// _Fac_tidy_m passes lock number 0 here and pairs it with Unlock on the same number.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void Lock(int p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void Unlock(int p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe std.exception* CopyException(std.exception* p0, std.exception* p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void DestroyException(std.exception* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void abort();

  /// <summary>
  /// The exit-list start pointers are kept in this encoded form; _decode_pointer turns such a value
  /// back into an address.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void* _encode_pointer(void* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void* _decode_pointer(void* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void* _encoded_null();

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void DestroyWideString(std.ct* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe char* GetWideStringChars(std.ct* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe std.dv* AssignStdObject(std.dv* p0, std.dv* p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe sbyte* GetExceptionMessage(std.exception* p0);

  /// <summary>
  /// Allocates a BSTR of exactly p1 characters copied from p0. AssignLglBstr relies on this, so the
  /// explicit length, not a terminating null, decides how much is copied.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe char* SysAllocStringLen(char* p0, uint p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern int __CxxQueryExceptionSize();

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe int __CxxDetectRethrow(void* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, 
    int p2, void* p3);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void* LocalFree(void* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe int VariantClear(tagVARIANT* p0);

  /// <summary>
  /// Copies p1 into p0. CopyVariant checks its HRESULT, while ConstructLglVariant's copy overload
  /// discards it.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void VariantInit(tagVARIANT* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe void SysFreeString(char* p0);

  /// <summary>
  /// Reads the character count stored with a BSTR; GetLglBstrLength calls it only for a non-null
  /// string.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe uint SysStringLen(char* p0);

  /// <summary>
  /// Atomic increment, used on the reference count inside a _bstr_t data block.
  /// </summary>
  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe int InterlockedIncrement(int* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe char* SysAllocString(char* p0);

  /// <summary>
  /// Receives a failing HRESULT. CheckHResult and the null-checked GetX accessors below all send
  /// their errors here.
  /// </summary>
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig), 
    System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern void _com_issue_error(int p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe std.ct* ConstructWideString(std.ct* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe std.ct* ConstructWideString(std.ct* p0, char* p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe std.ct* ConstructWideString(std.ct* p0, std.ct* p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe std.ct* AssignWideString(std.ct* p0, std.ct* p1);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe int FreeLibrary(HINSTANCE__* p0);

  [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, 
    CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall), 
    System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged), System.Security.SuppressUnmanagedCodeSecurity()]
  public static extern unsafe HINSTANCE__* LoadLibraryW(char* p0);

  /// <summary>
  /// Returns true once __native_dllmain_reason holds anything other than uint.MaxValue, the value
  /// this and the following checks treat as unset.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static bool DllMainReasonSet()
  {
    return (byte)(__native_dllmain_reason != uint.MaxValue ? 1 : 0) != 0;

  }

  /// <summary>
  /// True only when the reason equals 1; IsSafeForManagedCode returns false in that case unless the
  /// vcclrit reason is set.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static bool IsDllMainAttach()
  {
    return (byte)(__native_dllmain_reason == 1u ? 1 : 0) != 0;

  }

  /// <summary>
  /// True only when the reason equals 0; handled the same way as reason 1 by IsSafeForManagedCode.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static bool IsDllMainDetach()
  {
    return (byte)(__native_dllmain_reason == 0u ? 1 : 0) != 0;

  }

  /// <summary>
  /// Same unset test as DllMainReasonSet, applied to __native_vcclrit_reason.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static bool VcclritReasonSet()
  {
    return (byte)(__native_vcclrit_reason != uint.MaxValue ? 1 : 0) != 0;

  }

  /// <summary>
  /// Three checks in order. An unset dllmain reason gives true; otherwise a set vcclrit reason
  /// gives true; otherwise the result is true only when the dllmain reason is neither 1 nor 0.
  /// Example: reason 1 with the vcclrit reason unset gives false, and reason 2 gives true.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static bool IsSafeForManagedCode()
  {
    if ((byte)(__native_dllmain_reason != uint.MaxValue ? 1 : 0) == 0)
    {
      return true;
    }
    if ((byte)(__native_vcclrit_reason != uint.MaxValue ? 1 : 0) != 0)
    {
      return true;
    }
    return (byte)((byte)(__native_dllmain_reason == 1u ? 1 : 0) == 0 
      && (byte)(__native_dllmain_reason == 0u ? 1 : 0) == 0 ? 1 : 0) != 0;

  }

  /// <summary>
  /// The cookie is ignored and the result is always 0.
  /// </summary>
  internal static unsafe int KeepAliveCallback(void* cookie)
  {
    GC.KeepAlive(int.MaxValue);
    return 0;
  }

  /// <summary>
  /// Because &amp;&amp; binds tighter than ||, this reads (sg() &amp;&amp; !lr) || (sh() &amp;&amp;
  /// !lt &amp;&amp; __native_startup_state == 0). The startup-state test applies only to the second
  /// branch.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static bool NeedsInitialization()
  {
    return (byte)(sg() && !lr || sh() && !lt && (int)__native_startup_state 
      == 0 ? 1 : 0) != 0;

  }

  /// <summary>
  /// Reports ls as it stands, without changing it.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static bool IsInitializationFlagSet()
  {
    return ls;
  }

  /// <summary>
  /// Each Reset method writes zero or false to one static and nothing else. None of them takes the
  /// lock or looks at the current value.
  /// </summary>
  internal static void ResetModuleInitialized()
  {
    moduleInitialized = 0;
  }

  internal static void ResetUninitializeStarted()
  {
    uninitializeStarted = 0;
  }

  internal static void ResetDefaultDomainEntered()
  {
    defaultDomainEntered = false;
  }

  /// <summary>
  /// (b.Progress.State)0 is the enum's zero value, whether or not a named member has that value.
  /// </summary>
  internal static void ResetPerProcessState()
  {
    perProcessState = (b.Progress.State)0;
  }

  internal static void ResetNativeState()
  {
    nativeState = (b.Progress.State)0;
  }

  internal static void ResetPerAppDomainState()
  {
    perAppDomainState = (b.Progress.State)0;
  }

  internal static void ResetVtablesState()
  {
    vtablesState = (b.Progress.State)0;
  }

  /// <summary>
  /// Overwrites the message held in n's GCHandle before calling sk. Any later GetHandleTarget on n,
  /// such as the one in InitializeLanguageSupport's catch, returns this text. AllocateHandle must
  /// already have run on n.
  /// </summary>
  internal static unsafe void InitializeDefaultDomain(b.LanguageSupport* n)
  {
    SetHandleTarget((e*)n, "The C++ module failed to load while attempting to initialize " +
      "the default appdomain.\n");
    sk();
  }

  /// <summary>
  /// Uses the same message-first step, then registers DomainUnload as the EventHandler passed to
  /// RegisterModuleUninitializer.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe void InitializeUninitializer(b.LanguageSupport* n)
  {
    SetHandleTarget((e*)n, "The C++ module failed to load during registration for the " +
      "unload events.\n");
    RegisterModuleUninitializer(new System.EventHandler(DomainUnload));
  }

  /// <summary>
  /// Thin wrapper over _app_exit_callback. CleanupOnLoadFailure goes through it, while DomainUnload
  /// calls _app_exit_callback directly.
  /// </summary>
  internal static void RunAppExitCallback()
  {
    _app_exit_callback();
  }

  /// <summary>
  /// The cookie is unused and the result is always 0. After _exit_callback and clearing lr, _cexit
  /// runs only when mc is set; __native_startup_state and mc are reset after it, so a second call
  /// skips _cexit. lt is cleared in both cases.
  /// </summary>
  internal static unsafe int UninitializeDefaultDomain(void* cookie)
  {
    _exit_callback();
    lr = false;
    if ((byte)(mc ? 1 : 0) != 0)
    {
      _cexit();
      __native_startup_state = (__enative_startup_state)0;
      mc = false;
    }

    lt = false;
    return 0;
  }

  [System.Runtime.ConstrainedExecution.PrePrepareMethod(), 
    System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, 
    System.Runtime.ConstrainedExecution.Cer.Success)]
  internal static void DomainUnload(object source, EventArgs arguments)
  {
    // Both conditions gate the body. Nothing happens before moduleInitialized is set, and
    // Interlocked.Exchange lets only the caller that finds 0 proceed, so repeated or concurrent
    // unload events do the work once.
    if (moduleInitialized != 0 && Interlocked.Exchange(ref uninitializeStarted, 1) == 0)
    {
      // lu counts loads, and tb is called only by the caller whose decrement reaches 0, after the
      // exit callback. Example: lu 1 becomes 0 and tb runs; lu 2 becomes 1 and tb is skipped.
      bool releaseBuilt = Interlocked.Decrement(ref lu) == 0;
      _app_exit_callback();
      if ((byte)(releaseBuilt ? 1 : 0) != 0)
      {
        tb();
      }

    }

  }

  /// <summary>
  /// Rolls back the lu increment made by InitializeLanguageSupport and runs the app exit callback,
  /// calling tb when the count falls to 0. n is not used. An exception thrown by this rollback is
  /// reported together with innerException, the first load failure, through
  /// ThrowNestedModuleLoadException.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough(), 
    System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, 
    System.Runtime.ConstrainedExecution.Cer.Success)]
  internal static unsafe void CleanupOnLoadFailure(b.LanguageSupport* n, Exception innerException)
  {
    try
    {
      bool releaseBuilt = (byte)(Interlocked.Decrement(ref lu) == 0 ? 1 : 0) 
        != 0;
      RunAppExitCallback();
      if ((byte)(releaseBuilt ? 1 : 0) != 0)
      {
        tb();
      }

    }
    catch (Exception exception1)
    {
      ThrowNestedModuleLoadException(innerException, exception1);
    }
  }

  /// <summary>
  /// Sets the generic failure text, counts the load in lu, then runs sy(n). On any exception the
  /// count is rolled back only if it was actually taken. The load failure is then reported with
  /// whatever text n's handle holds at that moment.
  /// </summary>
  [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, 
    System.Runtime.ConstrainedExecution.Cer.Success), 
    System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe void InitializeLanguageSupport(b.LanguageSupport* n)
  {
    bool isLanguageSupported = false;
    // Marks the following try as a constrained execution region, so its finally blocks are
    // prepared ahead of time.
    System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
    try
    {
      SetHandleTarget((e*)n, "The C++ module failed to load.\n");
      System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
      // The empty try with its work in finally keeps the increment and the flag write together. A
      // thread abort cannot land between them, so isLanguageSupported is true exactly when lu was
      // incremented.
      try
      {
      }
      finally
      {
        Interlocked.Increment(ref lu);
        isLanguageSupported = true;
      }

      sy(n);
    }
    catch (Exception exception1)
    {
      // Skips the rollback when the failure came before the increment, for example from
      // SetHandleTarget, so lu is never decremented for a load it did not count.
      if ((byte)(isLanguageSupported ? 1 : 0) != 0)
      {
        CleanupOnLoadFailure(n, exception1);
      }

      // The message is read back from the handle, so a later step that replaced the text changes
      // what is reported here.
      ThrowModuleLoadException(GetHandleTarget((e*)n), exception1);
    }

  }

  /// <summary>
  /// Must run before any method that calls SetHandleTarget or GetHandleTarget on n, since those
  /// read the handle stored here. Returns n for chaining.
  /// </summary>
  internal static unsafe b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* n)
  {
    AllocateHandle((e*)n);
    return n;
  }

  /// <summary>
  /// After this the slot holds 0, and SetHandleTarget or GetHandleTarget on n would pass 0 to
  /// GCHandle.FromIntPtr.
  /// </summary>
  internal static unsafe void DestructLanguageSupport(b.LanguageSupport* n)
  {
    FreeHandle((e*)n);
  }

  /// <summary>
  /// Allocates a normal GCHandle with no target and writes its value into the first 4 bytes of n.
  /// The slot is 32 bits wide, so the handle value must fit in an int; IntPtr.ToInt32 throws
  /// OverflowException when it does not.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe e* AllocateHandle(e* n)
  {
    IntPtr handle = GCHandle.ToIntPtr(GCHandle.Alloc(null));
    *(int*)n = handle.ToInt32();
    return n;
  }

  /// <summary>
  /// Rebuilds the GCHandle from the slot, frees it and zeroes the slot. A second call passes 0 to
  /// GCHandle.FromIntPtr, which throws InvalidOperationException.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe void FreeHandle(e* n)
  {
    IntPtr value = new IntPtr(*(int*)n);
    GCHandle handle = GCHandle.FromIntPtr(value);
    handle.Free();
    *(int*)n = 0;
  }

  /// <summary>
  /// Replaces the handle's target with t and returns n. The previous string is no longer referenced
  /// by the handle.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe e* SetHandleTarget(e* n, string t)
  {
    IntPtr value = new IntPtr(*(int*)n);
    GCHandle handle = GCHandle.FromIntPtr(value);
    handle.Target = t;
    return n;
  }

  /// <summary>
  /// Returns the last string given to SetHandleTarget, or null if none was set since
  /// AllocateHandle. The cast expects the target to be a string.
  /// </summary>
  internal static unsafe string GetHandleTarget(e* n)
  {
    IntPtr value = new IntPtr(*(int*)n);
    GCHandle handle = GCHandle.FromIntPtr(value);
    return (string)handle.Target;
  }

  /// <summary>
  /// Copies nothing and returns n, so assigning one of these objects to another leaves the
  /// destination unchanged.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName()]
  internal static unsafe std._Container_base_aux* AssignNoOp(std._Container_base_aux* n, 
    std._Container_base_aux* p)
  {
    return n;
  }

  /// <summary>
  /// Treats the 12 bytes at the start of the exception as fixed fields and the string object that
  /// follows as the message. It returns that string's character data from GetStringChars.
  /// </summary>
  internal static unsafe sbyte* LogicErrorWhat(std.logic_error* n)
  {
    sbyte* data = GetStringChars((std.ad*)((byte*)n + 12));
    return data;
  }

  /// <summary>
  /// Uses the same 12-byte layout as LogicErrorWhat, applied to a runtime_error.
  /// </summary>
  internal static unsafe sbyte* RuntimeErrorWhat(std.runtime_error* n)
  {
    sbyte* data = GetStringChars((std.ad*)((byte*)n + 12));
    return data;
  }

  /// <summary>
  /// Registers pf to run at appdomain exit. Any nonzero result from _atexit_m_appdomain counts as
  /// failure and ends the process through abort instead of returning an error.
  /// </summary>
  internal static unsafe void _AtModuleExit_m(delegate*<void> pf)
  {
    if (_atexit_m_appdomain(pf) != 0)
    {
      abort();
    }

  }

  /// <summary>
  /// Lays out an 8-byte node: the next pointer in bytes 0 to 3 and the facet pointer in bytes 4 to
  /// 7, matching the 8u that _Fac_tidy_reg allocates.
  /// </summary>
  internal static unsafe std._Fac_node* ConstructFacNode(std._Fac_node* n, 
    std._Fac_node* _Nextarg, std.locale.facet* _Facptrarg)
  {
    *(std._Fac_node**)n = _Nextarg;
    *((std.locale.facet**)((byte*)n + 4)) = _Facptrarg;
    return n;
  }

  /// <summary>
  /// Destroys the whole facet list headed by ny while holding lock 0, leaving ny null.
  /// </summary>
  internal static unsafe void _Fac_tidy_m()
  {
    std._Fac_node* _Pnode;
    int type;
    bool cleanupTransitionSuccessful = false;
    type = 0;
    System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
    try
    {
      System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
      // Lock is taken inside the finally so the lock and cleanupTransitionSuccessful change
      // together. The outer finally then unlocks only if the lock was really taken, even when a
      // node's destruction throws.
      try
      {
      }
      finally
      {
        Lock(type);
        cleanupTransitionSuccessful = true;
      }

      // The head moves to the next node before the current node is destroyed, because _Fac_dtor
      // with code 1 deletes the node's memory. Example: for A then B, the first pass sets ny to B
      // and destroys A; the second sets ny to null and destroys B.
      while (ny != null)
      {
        _Pnode = ny;
        ny = *(std._Fac_node**)ny;
        _Fac_dtor(_Pnode, 1u);
      }

    }
    finally
    {
      if ((byte)(cleanupTransitionSuccessful ? 1 : 0) != 0)
      {
        Unlock(type);
      }

    }

  }

  /// <summary>
  /// Calls uf on the node, then deletes its memory only when bit 1 of code is set. Code 1, as
  /// _Fac_tidy_m passes, frees it; code 0 would keep it. The node pointer is returned either way.
  /// </summary>
  internal static unsafe void* _Fac_dtor(std._Fac_node* n, uint code)
  {
    uf(n);
    if ((code & 1u) != 0u)
    {
      delete((void*)n);
    }

    return (void*)n;
  }

  /// <summary>
  /// Pushes facet f onto the front of the list headed by ny. _Fac_tidy_m is registered for module
  /// exit whenever the list is empty at call time, which includes the first registration.
  /// </summary>
  internal static unsafe void _Fac_tidy_reg(std.locale.facet* f)
  {
    if (ny == null)
    {
      _AtModuleExit_m((delegate*<void>)(&_Fac_tidy_m));
    }

    // Eight bytes, one node as laid out by ConstructFacNode.
    std._Fac_node* _Pnode = (std._Fac_node*)@new(8u);
    bool catchOperationSuccessful = false;
    std._Fac_node* head;
    // If ConstructFacNode throws, the finally deletes the new node; once the flag is set, the node
    // is kept.
    try
    {
      if (_Pnode != null)
      {
        head = ConstructFacNode(_Pnode, ny, f);
      }
      else
      {
        head = null;
      }

      catchOperationSuccessful = true;
    }
    finally
    {
      if (!catchOperationSuccessful)
      {
        delete((void*)_Pnode);
      }

    }

    // The head is replaced only after the node is built, so the new node links to the previous
    // head.
    ny = head;
  }

  /// <summary>
  /// Copies nothing and returns n unchanged, like the other AssignNoOp.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName()]
  internal static unsafe std.ay* AssignNoOp(std.ay* n, std.ay* p)
  {
    return n;
  }

  /// <summary>
  /// Rebuilds the GCHandle from lockHandle and returns it boxed as a ValueType, or returns null
  /// when lockHandle is null.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe ValueType GetLockHandle()
  {
    if (lockHandle != null)
    {
      IntPtr value = new IntPtr(lockHandle);
      return GCHandle.FromIntPtr(value);
    }

    return null;
  }

  /// <summary>
  /// Clears lockHandle first, then passes value on to um.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe void SetLockObject(object value)
  {
    lockHandle = null;
    um(value);
  }

  /// <summary>
  /// True when un() returns a non-null object; every other lock method uses this as its test for a
  /// lock being present.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1), 
    System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe bool HasLockObject()
  {
    return (byte)(un() != null ? 1 : 0) != 0;

  }

  /// <summary>
  /// When no lock object exists, a plain new object is created and handed to um, and the count
  /// restarts at 0. Every call then adds 1. Example: on a fresh module the first call leaves the
  /// count at 1 and a second at 2. The count is not changed atomically.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe void AddLockReference()
  {
    if (!HasLockObject())
    {
      object o = new object();
      lockHandle = null;
      um(o);
      lockRefCount = 0;
    }

    lockRefCount = lockRefCount + 1;
  }

  /// <summary>
  /// Subtracts 1 and calls uo only when the result is exactly 0. From a count of 0 the result is
  /// -1, so uo is not called.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static void ReleaseLockReference()
  {
    lockRefCount = lockRefCount - 1;
    if (lockRefCount == 0)
    {
      uo();
    }

  }

  /// <summary>
  /// Enters the monitor of the object from un(). One must exist, because Monitor.Enter throws
  /// ArgumentNullException for null. Pair it with ExitLock on the same thread.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static void EnterLock()
  {
    Monitor.Enter(un());
  }

  /// <summary>
  /// Must run on the thread that entered the monitor; Monitor.Exit throws
  /// SynchronizationLockException otherwise.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static void ExitLock()
  {
    Monitor.Exit(un());
  }

  /// <summary>
  /// Unlike EnterLock, returns false without doing anything when no lock object exists. When one
  /// does, it blocks until the monitor is acquired, so true means the lock is now held.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1), 
    System.Diagnostics.DebuggerStepThrough()]
  internal static bool TryEnterLock()
  {
    bool ret = false;
    if (HasLockObject())
    {
      Monitor.Enter(un());
      ret = true;
    }

    return ret;
  }

  /// <summary>
  /// Calls Monitor.Exit only when a lock object exists and reports whether it did.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1), 
    System.Diagnostics.DebuggerStepThrough()]
  internal static bool TryExitLock()
  {
    bool ret = false;
    if (HasLockObject())
    {
      Monitor.Exit(un());
      ret = true;
    }

    return ret;
  }

  /// <summary>
  /// Adds one reference, creating the lock object if needed, and reports whether a lock object
  /// exists afterwards.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1), 
    System.Diagnostics.DebuggerStepThrough()]
  internal static bool InitializeLock()
  {
    AddLockReference();
    return HasLockObject();
  }

  /// <summary>
  /// Same count-and-release steps as ReleaseLockReference.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static void ReleaseLock()
  {
    lockRefCount = lockRefCount - 1;
    if (lockRefCount == 0)
    {
      uo();
    }

  }

  /// <summary>
  /// When InitializeLock reports a lock object, allocates a 128-byte unmanaged block for 32 entries
  /// of 4 bytes. It stores the block's encoded address in both po and pp, so the list starts empty,
  /// sets pn to 32 and returns 1. Otherwise it changes nothing and returns 0.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe int _initatexit_m()
  {
    bool tlsState = true;
    int retValue = 0;
    if (InitializeLock() == tlsState)
    {
      IntPtr arena = Marshal.AllocHGlobal(128);
      po = (delegate*<void>*)_encode_pointer(arena.ToPointer());
      pp = po;
      pn = 32u;
      retValue = 1;
    }

    return retValue;
  }

  /// <summary>
  /// Same set-up for the appdomain list fields. It returns 1 even when InitializeLock reports no
  /// lock object, in which case those fields keep their previous values.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe int _initatexit_app_domain()
  {
    bool tlsState = true;
    if (InitializeLock() == tlsState)
    {
      IntPtr arena = Marshal.AllocHGlobal(128);
      __onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(arena.ToPointer());
      __onexitend_app_domain = __onexitbegin_app_domain;
      __exit_list_size_app_domain = 32u;
    }

    return 1;
  }

  /// <summary>
  /// Handle of the module that defines b.ThisModule; ResolveFunctionPointer resolves method tokens
  /// against it.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static ModuleHandle GetThisModuleHandle()
  {
    return typeof(b.ThisModule).Module.ModuleHandle;
  }

  /// <summary>
  /// The incoming pointer is never called. Its value is cast to int and treated as a method
  /// metadata token of this module, resolved to a RuntimeMethodHandle, and that method's native
  /// entry point is returned. A value that is not a valid method token here makes
  /// ResolveMethodHandle throw.
  /// </summary>
  [System.Diagnostics.DebuggerStepThrough()]
  internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
  {
    IntPtr functionPtr;
    RuntimeMethodHandle methHandle;
    ModuleHandle modHandle = GetThisModuleHandle();
    methHandle = modHandle.ResolveMethodHandle((int)methodToken);
    functionPtr = methHandle.GetFunctionPointer();
    return (delegate*<void*>)functionPtr.ToPointer();
  }

  /// <summary>
  /// Treats any negative HRESULT as failure and passes it to _com_issue_error. Zero and positive
  /// values, including success codes other than 0, return normally.
  /// </summary>
  internal static void CheckHResult(int hr)
  {
    if (hr < 0)
    {
      _com_issue_error(hr);
    }

  }

  /// <summary>
  /// Copies the 4-byte data pointer from s into n, then adds a reference, so both objects share one
  /// reference-counted block. An empty source (pointer 0) copies as empty with no count change.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName()]
  internal static unsafe _bstr_t* CopyBstr(_bstr_t* n, _bstr_t* s)
  {
    *(int*)n = *(int*)s;
    AddRefBstr(n);
    return n;
  }

  /// <summary>
  /// An empty holder, with a 0 slot, is skipped so that no count is touched.
  /// </summary>
  internal static unsafe void AddRefBstr(_bstr_t* n)
  {
    if (*(int*)n != 0)
    {
      AddRefBstrData(*(_bstr_t.Data_t**)n);
    }

  }

  /// <summary>
  /// The count is the 32-bit field 8 bytes into the data block. It is incremented atomically and
  /// then read back in a separate step, and the value read is returned.
  /// </summary>
  internal static unsafe uint AddRefBstrData(_bstr_t.Data_t* n)
  {
    InterlockedIncrement((int*)((byte*)n + 8));
    uint cRef = (uint)*(int*)((byte*)n + 8);
    return cRef;
  }

  /// <summary>
  /// Initializes n before copying, so VariantCopy sees an empty destination rather than leftover
  /// memory. A failed copy is raised through CheckHResult.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName()]
  internal static unsafe _variant_t* CopyVariant(_variant_t* n, _variant_t* varSrc)
  {
    VariantInit((tagVARIANT*)n);
    CheckHResult(VariantCopy((tagVARIANT*)n, (tagVARIANT*)varSrc));
    return n;
  }

  /// <summary>
  /// Only -1 maps to true; 0, 1 and every other value give false. Example: vb = 1 returns false.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static bool FromVariantBool(short vb)
  {
    bool o;
    if (vb == -1)
    {
      o = true;
    }
    else
    {
      o = false;
    }

    bool result = o;
    return result;
  }

  /// <summary>
  /// true becomes -1, with all 16 bits set, and false becomes 0, the inverse of FromVariantBool.
  /// </summary>
  internal static short ToVariantBool(
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
  {
    short n;
    if ((byte)(value ? 1 : 0) != 0)
    {
      n = -1;
    }
    else
    {
      n = 0;
    }

    short result = n;
    return result;
  }

  /// <summary>
  /// An empty holder is a null string pointer in its first 4 bytes.
  /// </summary>
  internal static unsafe CLglBSTR* ConstructLglBstr(CLglBSTR* n)
  {
    *(int*)n = 0;
    return n;
  }

  /// <summary>
  /// The slot is zeroed before assigning, so the free step inside AssignLglBstr sees an empty
  /// holder rather than leftover memory.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName()]
  internal static unsafe CLglBSTR* ConstructLglBstr(CLglBSTR* n, CLglBSTR* _X)
  {
    *(int*)n = 0;
    AssignLglBstr(n, _X);
    return n;
  }

  /// <summary>
  /// Frees through FreeLglBstr, leaving the slot at 0.
  /// </summary>
  internal static unsafe void DestructLglBstr(CLglBSTR* n)
  {
    FreeLglBstr(n);
  }

  /// <summary>
  /// Frees only a non-null string, then zeroes the slot in every case, so a second call finds 0 and
  /// does nothing.
  /// </summary>
  internal static unsafe void FreeLglBstr(CLglBSTR* n)
  {
    if (*(int*)n != 0)
    {
      SysFreeString(*(char**)n);
    }

    *(int*)n = 0;
  }

  /// <summary>
  /// Frees any current string before returning the slot's address, so a callee that writes a new
  /// BSTR there does not replace one still owned by the holder.
  /// </summary>
  internal static unsafe char** GetLglBstrAddress(CLglBSTR* n)
  {
    FreeLglBstr(n);
    char** pbstr = (char**)n;
    return pbstr;
  }

  /// <summary>
  /// Self-assignment is skipped because the next overload frees the destination before copying,
  /// which would free the source too. Otherwise exactly GetLglBstrLength characters are copied, so
  /// embedded null characters survive.
  /// </summary>
  internal static unsafe CLglBSTR* AssignLglBstr(CLglBSTR* n, CLglBSTR* _X)
  {
    if (n != _X)
    {
      AssignLglBstr(n, *(char**)_X, GetLglBstrLength(_X));
    }

    CLglBSTR* r1 = n;
    return r1;
  }

  /// <summary>
  /// A null source or a zero length leaves the holder empty (pointer 0) instead of holding a
  /// zero-length BSTR. Otherwise the old string is freed and n characters are copied from s; e.g. n
  /// = 5 copies five. s must not point into p's current string, which is freed first.
  /// </summary>
  internal static unsafe CLglBSTR* AssignLglBstr(CLglBSTR* p, char* s, uint n)
  {
    if (s == null || n == 0u)
    {
      ClearLglBstr(p);
    }
    else
    {
      FreeLglBstr(p);
      *(char**)p = SysAllocStringLen(s, n);
    }

    CLglBSTR* r1 = p;
    return r1;
  }

  /// <summary>
  /// Clearing and freeing are the same operation here.
  /// </summary>
  internal static unsafe void ClearLglBstr(CLglBSTR* n)
  {
    FreeLglBstr(n);
  }

  /// <summary>
  /// An empty holder reports 0 without calling SysStringLen; otherwise the count stored with the
  /// BSTR is returned, e.g. 5 for a five-character string.
  /// </summary>
  internal static unsafe uint GetLglBstrLength(CLglBSTR* n)
  {
    uint n1;
    if (*(int*)n == 0)
    {
      n1 = 0u;
    }
    else
    {
      n1 = SysStringLen(*(char**)n);
    }

    uint length = n1;
    return length;
  }

  /// <summary>
  /// Same init-then-copy steps as CopyVariant, but the VariantCopy result is not checked, so a
  /// failed copy returns normally.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName()]
  internal static unsafe CLglVariant* ConstructLglVariant(CLglVariant* n, CLglVariant* varSrc)
  {
    VariantInit((tagVARIANT*)n);
    VariantCopy((tagVARIANT*)n, (tagVARIANT*)varSrc);
    return n;
  }

  /// <summary>
  /// Builds a variant from a 32-bit value, with the type tag in the first 2 bytes and the value at
  /// byte offset 8. Only tags 3, 10 and 11 are handled; any other tag returns n without writing
  /// anything, not even VariantInit.
  /// </summary>
  internal static unsafe CLglVariant* ConstructLglVariant(CLglVariant* n, int lSrc, ushort vtSrc)
  {
    switch (vtSrc)
    {
      case 3:
      case 10:
      case 11:
        {
          // Tags 10 and 3 store lSrc unchanged. Tag 11 stores a 16-bit -1 for any nonzero lSrc and
          // 0 otherwise; e.g. lSrc = 7 stores -1.
          if (vtSrc == 10)
          {
            *(ushort*)n = 10;
            *(int*)((byte*)n + 8) = lSrc;
          }
          else
          {
            if (vtSrc == 11)
            {
              *(ushort*)n = 11;
              short n1;
              if (lSrc != 0)
              {
                n1 = -1;
              }
              else
              {
                n1 = 0;
              }

              *((short*)((byte*)n + 8)) = n1;
            }
            else
            {
              *(ushort*)n = 3;
              *(int*)((byte*)n + 8) = lSrc;
            }
          }

        }
        break;
    }

    return n;
  }

  /// <summary>
  /// Writes tag 8, and at offset 8 a new string made by SysAllocString from pSrc.
  /// </summary>
  internal static unsafe CLglVariant* ConstructLglVariant(CLglVariant* n, char* pSrc)
  {
    *(ushort*)n = 8;
    *((char**)((byte*)n + 8)) = SysAllocString(pSrc);
    return n;
  }

  /// <summary>
  /// Clears through VariantClear and discards its HRESULT.
  /// </summary>
  internal static unsafe void DestructLglVariant(CLglVariant* n)
  {
    VariantClear((tagVARIANT*)n);
  }

  /// <summary>
  /// Reads the IUnknown pointer kept 4 bytes into the handle object and returns it without a null
  /// check.
  /// </summary>
  internal static unsafe IUnknown* GetUnknown(Legal.LibComWrapper.CUnkHandle* n)
  {
    IUnknown* p = *(IUnknown**)((byte*)n + 4);
    return p;
  }

  /// <summary>
  /// Starts the holder with a 0 slot. The same construct, destruct, address, get and ref pattern
  /// repeats below for each interface type, each with its own helper.
  /// </summary>
  internal static unsafe de* ConstructLglErrorsPtr(de* n)
  {
    *(int*)n = 0;
    return n;
  }

  /// <summary>
  /// Hands the slot to yp and does nothing else.
  /// </summary>
  internal static unsafe void DestructLglErrorsPtr(de* n)
  {
    yp(n);
  }

  /// <summary>
  /// Calls yp on the slot and then forces it to 0. The returned address therefore points at an
  /// empty slot, suitable for an out-parameter such as the ppvErrs of CreateLCMgrObject.
  /// </summary>
  internal static unsafe ILglErrors** GetLglErrorsPtrAddress(de* n)
  {
    yp(n);
    *(int*)n = 0;
    ILglErrors** ppvErrs = (ILglErrors**)n;
    return ppvErrs;
  }

  internal static unsafe df* ConstructKWdServicePtr(df* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdServicePtr(df* n)
  {
    yq(n);
  }

  /// <summary>
  /// Same empty-then-expose steps, with yq as the helper.
  /// </summary>
  internal static unsafe IKWdService** GetKWdServicePtrAddress(df* n)
  {
    yq(n);
    *(int*)n = 0;
    IKWdService** pp = (IKWdService**)n;
    return pp;
  }

  /// <summary>
  /// Reading an empty holder does not return null: the fixed negative HRESULT goes to
  /// _com_issue_error first. A non-zero slot is returned with no reference-count change.
  /// </summary>
  internal static unsafe IKWdService* GetKWdService(df* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdService* p = *(IKWdService**)n;
    return p;
  }

  /// <summary>
  /// Unlike GetKWdServicePtrAddress, the slot is left as it is, so the caller sees, and may
  /// overwrite, the current pointer.
  /// </summary>
  internal static unsafe IKWdService** GetKWdServicePtrRef(df* n)
  {
    IKWdService** pp = (IKWdService**)n;
    return pp;
  }

  internal static unsafe dg* ConstructKWdDocumentPtr(dg* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdDocumentPtr(dg* n)
  {
    yr(n);
  }

  /// <summary>
  /// Calls yr, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe IKWdDocument** GetKWdDocumentPtrAddress(dg* n)
  {
    yr(n);
    *(int*)n = 0;
    IKWdDocument** pp = (IKWdDocument**)n;
    return pp;
  }

  /// <summary>
  /// An empty slot sends the fixed failure HRESULT to _com_issue_error; a set slot is returned as
  /// is.
  /// </summary>
  internal static unsafe IKWdDocument* GetKWdDocument(dg* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdDocument* p = *(IKWdDocument**)n;
    return p;
  }

  internal static unsafe IKWdDocument** GetKWdDocumentPtrRef(dg* n)
  {
    IKWdDocument** pp = (IKWdDocument**)n;
    return pp;
  }

  internal static unsafe dh* ConstructKWdBookmarksPtr(dh* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdBookmarksPtr(dh* n)
  {
    ys(n);
  }

  /// <summary>
  /// Calls ys, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe IKWdBookmarks** GetKWdBookmarksPtrAddress(dh* n)
  {
    ys(n);
    *(int*)n = 0;
    IKWdBookmarks** pp = (IKWdBookmarks**)n;
    return pp;
  }

  /// <summary>
  /// Checked read: 0 in the slot goes to _com_issue_error before the pointer is returned.
  /// </summary>
  internal static unsafe IKWdBookmarks* GetKWdBookmarks(dh* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdBookmarks* p = *(IKWdBookmarks**)n;
    return p;
  }

  internal static unsafe IKWdBookmarks** GetKWdBookmarksPtrRef(dh* n)
  {
    IKWdBookmarks** pp = (IKWdBookmarks**)n;
    return pp;
  }

  internal static unsafe di* ConstructKWdRangePtr(di* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdRangePtr(di* n)
  {
    yt(n);
  }

  internal static unsafe IKWdRange** GetKWdRangePtrAddress(di* n)
  {
    yt(n);
    *(int*)n = 0;
    IKWdRange** pp = (IKWdRange**)n;
    return pp;
  }

  /// <summary>
  /// An empty range holder is reported through _com_issue_error rather than returned as null.
  /// </summary>
  internal static unsafe IKWdRange* GetKWdRange(di* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdRange* p = *(IKWdRange**)n;
    return p;
  }

  internal static unsafe IKWdRange** GetKWdRangePtrRef(di* n)
  {
    IKWdRange** pp = (IKWdRange**)n;
    return pp;
  }

  internal static unsafe dj* ConstructKWdexWorkEntriesPtr(dj* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdexWorkEntriesPtr(dj* n)
  {
    yu(n);
  }

  internal static unsafe IKWdexWorkEntries** GetKWdexWorkEntriesPtrAddress(dj* n)
  {
    yu(n);
    *(int*)n = 0;
    IKWdexWorkEntries** pp = (IKWdexWorkEntries**)n;
    return pp;
  }

  /// <summary>
  /// Checks the slot for 0 first and raises the failure HRESULT when it is empty.
  /// </summary>
  internal static unsafe IKWdexWorkEntries* GetKWdexWorkEntries(dj* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdexWorkEntries* p = *(IKWdexWorkEntries**)n;
    return p;
  }

  internal static unsafe IKWdexWorkEntries** GetKWdexWorkEntriesPtrRef(dj* n)
  {
    IKWdexWorkEntries** pp = (IKWdexWorkEntries**)n;
    return pp;
  }

  internal static unsafe dk* ConstructKWdFontPtr(dk* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdFontPtr(dk* n)
  {
    yv(n);
  }

  internal static unsafe IKWdFont** GetKWdFontPtrAddress(dk* n)
  {
    yv(n);
    *(int*)n = 0;
    IKWdFont** pp = (IKWdFont**)n;
    return pp;
  }

  /// <summary>
  /// Same checked read; a non-zero slot is returned without touching its count.
  /// </summary>
  internal static unsafe IKWdFont* GetKWdFont(dk* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdFont* p = *(IKWdFont**)n;
    return p;
  }

  internal static unsafe IKWdFont** GetKWdFontPtrRef(dk* n)
  {
    IKWdFont** pp = (IKWdFont**)n;
    return pp;
  }

  internal static unsafe dl* ConstructKWdTablesPtr(dl* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdTablesPtr(dl* n)
  {
    yw(n);
  }

  internal static unsafe IKWdTables** GetKWdTablesPtrAddress(dl* n)
  {
    yw(n);
    *(int*)n = 0;
    IKWdTables** pp = (IKWdTables**)n;
    return pp;
  }

  /// <summary>
  /// An empty holder raises through _com_issue_error; otherwise the stored pointer comes back
  /// unchanged.
  /// </summary>
  internal static unsafe IKWdTables* GetKWdTables(dl* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdTables* p = *(IKWdTables**)n;
    return p;
  }

  internal static unsafe IKWdTables** GetKWdTablesPtrRef(dl* n)
  {
    IKWdTables** pp = (IKWdTables**)n;
    return pp;
  }

  internal static unsafe dm* ConstructKWdParagraphsPtr(dm* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdParagraphsPtr(dm* n)
  {
    yx(n);
  }

  internal static unsafe IKWdParagraphs** GetKWdParagraphsPtrAddress(dm* n)
  {
    yx(n);
    *(int*)n = 0;
    IKWdParagraphs** pp = (IKWdParagraphs**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the paragraphs holder; 0 raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe IKWdParagraphs* GetKWdParagraphs(dm* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdParagraphs* p = *(IKWdParagraphs**)n;
    return p;
  }

  internal static unsafe IKWdParagraphs** GetKWdParagraphsPtrRef(dm* n)
  {
    IKWdParagraphs** pp = (IKWdParagraphs**)n;
    return pp;
  }

  internal static unsafe dn* ConstructKWdParagraphPtr(dn* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdParagraphPtr(dn* n)
  {
    yy(n);
  }

  internal static unsafe IKWdParagraph** GetKWdParagraphPtrAddress(dn* n)
  {
    yy(n);
    *(int*)n = 0;
    IKWdParagraph** pp = (IKWdParagraph**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the paragraph holder; 0 raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe IKWdParagraph* GetKWdParagraph(dn* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdParagraph* p = *(IKWdParagraph**)n;
    return p;
  }

  internal static unsafe IKWdParagraph** GetKWdParagraphPtrRef(dn* n)
  {
    IKWdParagraph** pp = (IKWdParagraph**)n;
    return pp;
  }

  internal static unsafe dp* ConstructKWdParagraphFormatPtr(dp* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdParagraphFormatPtr(dp* n)
  {
    yz(n);
  }

  internal static unsafe IKWdParagraphFormat** GetKWdParagraphFormatPtrAddress(dp* n)
  {
    yz(n);
    *(int*)n = 0;
    IKWdParagraphFormat** pp = (IKWdParagraphFormat**)n;
    return pp;
  }

  /// <summary>
  /// Empty slot raises through _com_issue_error; a set slot is returned as is.
  /// </summary>
  internal static unsafe IKWdParagraphFormat* GetKWdParagraphFormat(dp* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdParagraphFormat* p = *(IKWdParagraphFormat**)n;
    return p;
  }

  internal static unsafe IKWdParagraphFormat** GetKWdParagraphFormatPtrRef(dp* n)
  {
    IKWdParagraphFormat** pp = (IKWdParagraphFormat**)n;
    return pp;
  }

  internal static unsafe dq* ConstructKWdCharactersPtr(dq* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdCharactersPtr(dq* n)
  {
    za(n);
  }

  internal static unsafe IKWdCharacters** GetKWdCharactersPtrAddress(dq* n)
  {
    za(n);
    *(int*)n = 0;
    IKWdCharacters** pp = (IKWdCharacters**)n;
    return pp;
  }

  /// <summary>
  /// Same checked read as the other getters. This holder has construct, destruct, address and get
  /// but no ref accessor.
  /// </summary>
  internal static unsafe IKWdCharacters* GetKWdCharacters(dq* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdCharacters* p = *(IKWdCharacters**)n;
    return p;
  }

  internal static unsafe dr* ConstructKWdBookmarkPtr(dr* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdBookmarkPtr(dr* n)
  {
    zb(n);
  }

  internal static unsafe IKWdBookmark** GetKWdBookmarkPtrAddress(dr* n)
  {
    zb(n);
    *(int*)n = 0;
    IKWdBookmark** pp = (IKWdBookmark**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; 0 in the slot raises before any pointer is returned.
  /// </summary>
  internal static unsafe IKWdBookmark* GetKWdBookmark(dr* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdBookmark* p = *(IKWdBookmark**)n;
    return p;
  }

  internal static unsafe IKWdBookmark** GetKWdBookmarkPtrRef(dr* n)
  {
    IKWdBookmark** pp = (IKWdBookmark**)n;
    return pp;
  }

  internal static unsafe ds* ConstructKWdexWorkEntryPtr(ds* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructKWdexWorkEntryPtr(ds* n)
  {
    zc(n);
  }

  internal static unsafe IKWdexWorkEntry** GetKWdexWorkEntryPtrAddress(ds* n)
  {
    zc(n);
    *(int*)n = 0;
    IKWdexWorkEntry** pp = (IKWdexWorkEntry**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the work entry holder; an empty holder raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe IKWdexWorkEntry* GetKWdexWorkEntry(ds* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    IKWdexWorkEntry* p = *(IKWdexWorkEntry**)n;
    return p;
  }

  internal static unsafe IKWdexWorkEntry** GetKWdexWorkEntryPtrRef(ds* n)
  {
    IKWdexWorkEntry** pp = (IKWdexWorkEntry**)n;
    return pp;
  }

  /// <summary>
  /// Exposes the ILglErrors slot without calling yp or zeroing it, so the current pointer stays in
  /// place.
  /// </summary>
  internal static unsafe ILglErrors** GetLglErrorsPtrRef(de* n)
  {
    ILglErrors** pp = (ILglErrors**)n;
    return pp;
  }

  internal static unsafe ey* ConstructLglCharBMPDBPtr(ey* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglCharBMPDBPtr(ey* n)
  {
    zs(n);
  }

  /// <summary>
  /// Calls zs, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe ILglCharBMPDB** GetLglCharBMPDBPtrAddress(ey* n)
  {
    zs(n);
    *(int*)n = 0;
    ILglCharBMPDB** pp = (ILglCharBMPDB**)n;
    return pp;
  }

  /// <summary>
  /// An empty holder raises through _com_issue_error; otherwise the stored pointer is returned.
  /// </summary>
  internal static unsafe ILglCharBMPDB* GetLglCharBMPDB(ey* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglCharBMPDB* p = *(ILglCharBMPDB**)n;
    return p;
  }

  internal static unsafe ILglCharBMPDB** GetLglCharBMPDBPtrRef(ey* n)
  {
    ILglCharBMPDB** pp = (ILglCharBMPDB**)n;
    return pp;
  }

  internal static unsafe ez* ConstructLglCharBMPPtr(ez* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglCharBMPPtr(ez* n)
  {
    zt(n);
  }

  internal static unsafe ILglCharBMP** GetLglCharBMPPtrAddress(ez* n)
  {
    zt(n);
    *(int*)n = 0;
    ILglCharBMP** pp = (ILglCharBMP**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; 0 in the slot raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe ILglCharBMP* GetLglCharBMP(ez* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglCharBMP* p = *(ILglCharBMP**)n;
    return p;
  }

  internal static unsafe ILglCharBMP** GetLglCharBMPPtrRef(ez* n)
  {
    ILglCharBMP** pp = (ILglCharBMP**)n;
    return pp;
  }

  internal static unsafe fa* ConstructLglCharBMPCreatorPtr(fa* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglCharBMPCreatorPtr(fa* n)
  {
    zu(n);
  }

  internal static unsafe ILglCharBMPCreator** GetLglCharBMPCreatorPtrAddress(fa* n)
  {
    zu(n);
    *(int*)n = 0;
    ILglCharBMPCreator** pp = (ILglCharBMPCreator**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the creator holder; an empty slot raises instead of returning null.
  /// </summary>
  internal static unsafe ILglCharBMPCreator* GetLglCharBMPCreator(fa* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglCharBMPCreator* p = *(ILglCharBMPCreator**)n;
    return p;
  }

  internal static unsafe ft* ConstructLAtomFeedDocumentPtr(ft* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLAtomFeedDocumentPtr(ft* n)
  {
    abb(n);
  }

  /// <summary>
  /// Calls abb, then zeroes the slot so the returned address can receive a new pointer.
  /// </summary>
  internal static unsafe ILAtomFeedDocument** GetLAtomFeedDocumentPtrAddress(ft* n)
  {
    abb(n);
    *(int*)n = 0;
    ILAtomFeedDocument** pp = (ILAtomFeedDocument**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty feed document holder raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILAtomFeedDocument* GetLAtomFeedDocument(ft* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILAtomFeedDocument* p = *(ILAtomFeedDocument**)n;
    return p;
  }

  internal static unsafe ILAtomFeedDocument** GetLAtomFeedDocumentPtrRef(ft* n)
  {
    ILAtomFeedDocument** pp = (ILAtomFeedDocument**)n;
    return pp;
  }

  internal static unsafe fu* ConstructLAtomParserPtr(fu* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLAtomParserPtr(fu* n)
  {
    abc(n);
  }

  internal static unsafe ILAtomParser** GetLAtomParserPtrAddress(fu* n)
  {
    abc(n);
    *(int*)n = 0;
    ILAtomParser** pp = (ILAtomParser**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the parser holder; 0 raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe ILAtomParser* GetLAtomParser(fu* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILAtomParser* p = *(ILAtomParser**)n;
    return p;
  }

  internal static unsafe fv* ConstructLAtomFeedPtr(fv* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLAtomFeedPtr(fv* n)
  {
    abd(n);
  }

  internal static unsafe ILAtomFeed** GetLAtomFeedPtrAddress(fv* n)
  {
    abd(n);
    *(int*)n = 0;
    ILAtomFeed** pp = (ILAtomFeed**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the feed holder; an empty slot raises before returning.
  /// </summary>
  internal static unsafe ILAtomFeed* GetLAtomFeed(fv* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILAtomFeed* p = *(ILAtomFeed**)n;
    return p;
  }

  internal static unsafe ILAtomFeed** GetLAtomFeedPtrRef(fv* n)
  {
    ILAtomFeed** pp = (ILAtomFeed**)n;
    return pp;
  }

  internal static unsafe fw* ConstructLXmlDOMImplementationLSPtr(fw* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLXmlDOMImplementationLSPtr(fw* n)
  {
    abe(n);
  }

  internal static unsafe ILXmlDOMImplementationLS** GetLXmlDOMImplementationLSPtrAddress(fw* n)
  {
    abe(n);
    *(int*)n = 0;
    ILXmlDOMImplementationLS** pp = (ILXmlDOMImplementationLS**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty holder raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILXmlDOMImplementationLS* GetLXmlDOMImplementationLS(fw* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILXmlDOMImplementationLS* p = *(ILXmlDOMImplementationLS**)n;
    return p;
  }

  internal static unsafe fx* ConstructLXmlDocumentPtr(fx* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLXmlDocumentPtr(fx* n)
  {
    abf(n);
  }

  /// <summary>
  /// Unlike the checked getters, an empty slot is returned as null and no error is raised.
  /// </summary>
  internal static unsafe ILXmlDocument* GetLXmlDocument(fx* n)
  {
    ILXmlDocument* p = *(ILXmlDocument**)n;
    return p;
  }

  /// <summary>
  /// Calls abf, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe ILXmlDocument** GetLXmlDocumentPtrAddress(fx* n)
  {
    abf(n);
    *(int*)n = 0;
    ILXmlDocument** pp = (ILXmlDocument**)n;
    return pp;
  }

  internal static unsafe fy* ConstructLXmlLSSerializerPtr(fy* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLXmlLSSerializerPtr(fy* n)
  {
    abg(n);
  }

  internal static unsafe ILXmlLSSerializer** GetLXmlLSSerializerPtrAddress(fy* n)
  {
    abg(n);
    *(int*)n = 0;
    ILXmlLSSerializer** pp = (ILXmlLSSerializer**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; 0 in the slot raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe ILXmlLSSerializer* GetLXmlLSSerializer(fy* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILXmlLSSerializer* p = *(ILXmlLSSerializer**)n;
    return p;
  }

  internal static unsafe fz* ConstructLAtomEntryPtr(fz* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLAtomEntryPtr(fz* n)
  {
    abh(n);
  }

  /// <summary>
  /// Calls abh, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe ILAtomEntry** GetLAtomEntryPtrAddress(fz* n)
  {
    abh(n);
    *(int*)n = 0;
    ILAtomEntry** pp = (ILAtomEntry**)n;
    return pp;
  }

  /// <summary>
  /// Exposes the entry slot as it stands, without releasing or clearing it.
  /// </summary>
  internal static unsafe ILAtomEntry** GetLAtomEntryPtrRef(fz* n)
  {
    ILAtomEntry** pp = (ILAtomEntry**)n;
    return pp;
  }

  /// <summary>
  /// Exposes the BSTR slot without freeing it, unlike GetLglBstrAddress; writing through it
  /// replaces the pointer without freeing the old string.
  /// </summary>
  internal static unsafe char** GetLglBstrRef(CLglBSTR* n)
  {
    char** pbstr = (char**)n;
    return pbstr;
  }

  internal static unsafe gm* ConstructLglErrorInfoPtr(gm* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglErrorInfoPtr(gm* n)
  {
    abq(n);
  }

  internal static unsafe ILglErrorInfo** GetLglErrorInfoPtrAddress(gm* n)
  {
    abq(n);
    *(int*)n = 0;
    ILglErrorInfo** pp = (ILglErrorInfo**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty error-info holder raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILglErrorInfo* GetLglErrorInfo(gm* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglErrorInfo* p = *(ILglErrorInfo**)n;
    return p;
  }

  internal static unsafe ILglErrorInfo** GetLglErrorInfoPtrRef(gm* n)
  {
    ILglErrorInfo** pp = (ILglErrorInfo**)n;
    return pp;
  }

  /// <summary>
  /// The stub's first 4 bytes are its ILglLCMgr holder, so loaded simply means that slot is
  /// non-zero.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static unsafe bool IsLCMgrLoaded(CLCMgrStub* n)
  {
    bool loaded;
    if (IsLglLCMgrPtrSet((gz*)n))
    {
      loaded = true;
    }
    else
    {
      loaded = false;
    }

    return loaded;
  }

  /// <summary>
  /// Loads on demand. When the stub is empty, it first calls LoadLCMgr and calls abw only if
  /// loading returned exactly 0; any other load result, positive or negative, is returned as is.
  /// When the stub is already loaded, abw runs directly.
  /// </summary>
  internal static unsafe int CreateLCMgrObject(CLCMgrStub* n, char* pwszNameSpace, 
    _GUID* riid, void** ppvObject, ILglErrors** ppvErrs)
  {
    int hr;
    if (IsLCMgrLoaded(n))
    {
      hr = abw(n, pwszNameSpace, riid, ppvObject, ppvErrs);
    }
    else
    {
      int r0;
      r0 = LoadLCMgr(n, ppvErrs);
      if (r0 == 0)
      {
        hr = abw(n, pwszNameSpace, riid, ppvObject, 
          ppvErrs);
      }
      else
      {
        hr = r0;
      }

    }

    int r1 = hr;
    return r1;
  }

  /// <summary>
  /// Same on-demand loading as CreateLCMgrObject, passing the extra type name on to abx.
  /// </summary>
  internal static unsafe int CreateLCMgrTypedObject(CLCMgrStub* n, char* pwszNameSpace, 
    char* pwszTypeName, _GUID* riid, void** ppvObject, ILglErrors** ppvErrs)
  {
    int hr;
    if (IsLCMgrLoaded(n))
    {
      hr = abx(n, pwszNameSpace, pwszTypeName, riid, ppvObject, 
        ppvErrs);
    }
    else
    {
      int r0;
      r0 = LoadLCMgr(n, ppvErrs);
      if (r0 == 0)
      {
        hr = abx(n, pwszNameSpace, pwszTypeName, riid, ppvObject, 
          ppvErrs);
      }
      else
      {
        hr = r0;
      }

    }

    int r1 = hr;
    return r1;
  }

  /// <summary>
  /// Passes a null path to LoadLCMgrFrom.
  /// </summary>
  internal static unsafe int LoadLCMgr(CLCMgrStub* n, ILglErrors** ppvErrs)
  {
    int r0 = LoadLCMgrFrom(n, null, ppvErrs);
    return r0;
  }

  /// <summary>
  /// An already loaded stub returns 0 without calling aby, so a different path is ignored.
  /// Otherwise a nonzero result from aby is returned unchanged. A 0 result that still leaves the
  /// stub empty becomes a fixed negative HRESULT, so success is never reported with no manager
  /// present.
  /// </summary>
  internal static unsafe int LoadLCMgrFrom(CLCMgrStub* n, char* pwszLCMgrPath, 
    ILglErrors** ppvErrs)
  {
    int r0;
    int hr;
    if (IsLCMgrLoaded(n))
    {
      hr = 0;
    }
    else
    {
      r0 = aby(n, pwszLCMgrPath);
      if (r0 == 0)
      {
        if (IsLCMgrLoaded(n))
        {
          r0 = 0;
        }
        else
        {
          r0 = -2147467259;
        }

      }

      hr = r0;
    }

    int result = hr;
    return result;
  }

  /// <summary>
  /// Folder part of the file path of the assembly that is running this code, taken from
  /// Assembly.Location.
  /// </summary>
  internal static string GetAssemblyDirectory()
  {
    System.Reflection.Assembly ca = null;
    ca = System.Reflection.Assembly.GetExecutingAssembly();
    string caPath = System.IO.Path.GetDirectoryName(ca.Location);
    return caPath;
  }

  /// <summary>
  /// Construction empties the holder at offset 0, so a new stub reports not loaded.
  /// </summary>
  internal static unsafe CLCMgrStub* ConstructLCMgrStub(CLCMgrStub* n)
  {
    ConstructLglLCMgrPtr((gz*)n);
    return n;
  }

  /// <summary>
  /// Tears the stub down through its holder, which hands the slot to acm.
  /// </summary>
  internal static unsafe void DestructLCMgrStub(CLCMgrStub* n)
  {
    DestructLglLCMgrPtr((gz*)n);
  }

  internal static unsafe gz* ConstructLglLCMgrPtr(gz* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglLCMgrPtr(gz* n)
  {
    acm(n);
  }

  /// <summary>
  /// Calls acm, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe ILglLCMgr** GetLglLCMgrPtrAddress(gz* n)
  {
    acm(n);
    *(int*)n = 0;
    ILglLCMgr** pp = (ILglLCMgr**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty manager holder raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILglLCMgr* GetLglLCMgr(gz* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglLCMgr* p = *(ILglLCMgr**)n;
    return p;
  }

  /// <summary>
  /// Compares the slot with the constant 0; any non-zero value counts as set.
  /// </summary>
  [return: 
    System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
  internal static unsafe bool IsLglLCMgrPtrSet(gz* n)
  {
    const int _embedded_ = 0;
    bool r0;
    if (*(int*)n != _embedded_)
    {
      r0 = true;
    }
    else
    {
      r0 = false;
    }

    bool r1 = r0;
    return r1;
  }

  internal static unsafe ho* ConstructLglNVStrSeqPtr(ho* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglNVStrSeqPtr(ho* n)
  {
    acs(n);
  }

  /// <summary>
  /// Calls acs, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe ILglNVStrSeq** GetLglNVStrSeqPtrAddress(ho* n)
  {
    acs(n);
    *(int*)n = 0;
    ILglNVStrSeq** pp = (ILglNVStrSeq**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; 0 in the slot raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe ILglNVStrSeq* GetLglNVStrSeq(ho* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglNVStrSeq* p = *(ILglNVStrSeq**)n;
    return p;
  }

  internal static unsafe ILglNVStrSeq** GetLglNVStrSeqPtrRef(ho* n)
  {
    ILglNVStrSeq** pp = (ILglNVStrSeq**)n;
    return pp;
  }

  internal static unsafe ic* ConstructLMDBkupExecutorPtr(ic* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLMDBkupExecutorPtr(ic* n)
  {
    adi(n);
  }

  internal static unsafe ILMDBkupExecutor** GetLMDBkupExecutorPtrAddress(ic* n)
  {
    adi(n);
    *(int*)n = 0;
    ILMDBkupExecutor** pp = (ILMDBkupExecutor**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the executor holder; an empty slot raises instead of returning null.
  /// </summary>
  internal static unsafe ILMDBkupExecutor* GetLMDBkupExecutor(ic* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILMDBkupExecutor* p = *(ILMDBkupExecutor**)n;
    return p;
  }

  internal static unsafe ILMDBkupExecutor** GetLMDBkupExecutorPtrRef(ic* n)
  {
    ILMDBkupExecutor** pp = (ILMDBkupExecutor**)n;
    return pp;
  }

  internal static unsafe ie* ConstructLMDBkupEntryPtr(ie* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLMDBkupEntryPtr(ie* n)
  {
    adj(n);
  }

  internal static unsafe ILMDBkupEntry** GetLMDBkupEntryPtrAddress(ie* n)
  {
    adj(n);
    *(int*)n = 0;
    ILMDBkupEntry** pp = (ILMDBkupEntry**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty entry holder raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILMDBkupEntry* GetLMDBkupEntry(ie* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILMDBkupEntry* p = *(ILMDBkupEntry**)n;
    return p;
  }

  internal static unsafe ILMDBkupEntry** GetLMDBkupEntryPtrRef(ie* n)
  {
    ILMDBkupEntry** pp = (ILMDBkupEntry**)n;
    return pp;
  }

  internal static unsafe ig* ConstructLMDBkupServicePtr(ig* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLMDBkupServicePtr(ig* n)
  {
    adk(n);
  }

  internal static unsafe ILMDBkupService** GetLMDBkupServicePtrAddress(ig* n)
  {
    adk(n);
    *(int*)n = 0;
    ILMDBkupService** pp = (ILMDBkupService**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the service holder; 0 raises before any pointer is returned.
  /// </summary>
  internal static unsafe ILMDBkupService* GetLMDBkupService(ig* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILMDBkupService* p = *(ILMDBkupService**)n;
    return p;
  }

  /// <summary>
  /// Holder layout: the block pointer at offset 0 and its byte size at offset 4. Both start at
  /// zero, meaning no block is held.
  /// </summary>
  internal static unsafe CHGlobalMem* ConstructGlobalMem(CHGlobalMem* n)
  {
    *(IntPtr*)n = IntPtr.Zero;
    *((int*)((byte*)n + 4)) = 0;
    return n;
  }

  /// <summary>
  /// Frees only when a block is held, then clears both fields, so a repeat call does nothing.
  /// </summary>
  internal static unsafe void FreeGlobalMem(CHGlobalMem* n)
  {
    if (*(IntPtr*)n != IntPtr.Zero)
    {
      Marshal.FreeHGlobal(*(IntPtr*)n);
      *(IntPtr*)n = IntPtr.Zero;
      *((int*)((byte*)n + 4)) = 0;
    }

  }

  /// <summary>
  /// Records the new block and its size without freeing a block already held, so free the old one
  /// first to keep it from being lost. Marshal.AllocHGlobal throws OutOfMemoryException when it
  /// cannot allocate.
  /// </summary>
  internal static unsafe void AllocateGlobalMem(CHGlobalMem* n, int size)
  {
    IntPtr hMem = Marshal.AllocHGlobal(size);
    *(IntPtr*)n = hMem;
    *((int*)((byte*)n + 4)) = size;
  }

  /// <summary>
  /// A null or empty array leaves the holder unchanged. Otherwise exactly buffer.Length bytes are
  /// allocated and the array is copied in; e.g. a 16-byte array gives a block of size 16.
  /// </summary>
  internal static unsafe void AllocateGlobalMem(CHGlobalMem* n, byte[] buffer)
  {
    if (buffer != null && buffer.Length > 0)
    {
      AllocateGlobalMem(n, buffer.Length);
      Marshal.Copy(buffer, 0, *(IntPtr*)n, buffer.Length);
    }

  }

  /// <summary>
  /// Returns a new managed copy of the block, sized by the stored size, or null when no block is
  /// held. The block itself stays with the holder.
  /// </summary>
  internal static unsafe byte[] GlobalMemToArray(CHGlobalMem* n)
  {
    byte[] bb = null;
    byte[] r0;
    if (*(IntPtr*)n != IntPtr.Zero)
    {
      bb = new byte[*((int*)((byte*)n + 4))];
      Marshal.Copy(*(IntPtr*)n, bb, (int)0u, *((int*)((byte*)n + 4)));
      r0 = bb;
    }
    else
    {
      r0 = null;
    }

    return r0;
  }

  /// <summary>
  /// Returns the stored size, which is 0 for a holder that has no block.
  /// </summary>
  internal static unsafe int GetGlobalMemSize(CHGlobalMem* n)
  {
    int size = *((int*)((byte*)n + 4));
    return size;
  }

  internal static unsafe iv* ConstructLglPkiX509CertFactoryPtr(iv* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiX509CertFactoryPtr(iv* n)
  {
    afr(n);
  }

  /// <summary>
  /// Calls afr, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe ILglPkiX509CertFactory** GetLglPkiX509CertFactoryPtrAddress(iv* n)
  {
    afr(n);
    *(int*)n = 0;
    ILglPkiX509CertFactory** pp = (ILglPkiX509CertFactory**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty factory holder raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILglPkiX509CertFactory* GetLglPkiX509CertFactory(iv* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiX509CertFactory* p = *(ILglPkiX509CertFactory**)n;
    return p;
  }

  internal static unsafe ILglPkiX509CertFactory** GetLglPkiX509CertFactoryPtrRef(iv* n)
  {
    ILglPkiX509CertFactory** pp = (ILglPkiX509CertFactory**)n;
    return pp;
  }

  internal static unsafe iw* ConstructLglPkiX509CertPtr(iw* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiX509CertPtr(iw* n)
  {
    afs(n);
  }

  internal static unsafe ILglPkiX509Cert** GetLglPkiX509CertPtrAddress(iw* n)
  {
    afs(n);
    *(int*)n = 0;
    ILglPkiX509Cert** pp = (ILglPkiX509Cert**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the certificate holder; 0 raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe ILglPkiX509Cert* GetLglPkiX509Cert(iw* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiX509Cert* p = *(ILglPkiX509Cert**)n;
    return p;
  }

  internal static unsafe ILglPkiX509Cert** GetLglPkiX509CertPtrRef(iw* n)
  {
    ILglPkiX509Cert** pp = (ILglPkiX509Cert**)n;
    return pp;
  }

  internal static unsafe ix* ConstructLglPkiRSAPublicKeyPtr(ix* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiRSAPublicKeyPtr(ix* n)
  {
    aft(n);
  }

  internal static unsafe ILglPkiRSAPublicKey** GetLglPkiRSAPublicKeyPtrAddress(ix* n)
  {
    aft(n);
    *(int*)n = 0;
    ILglPkiRSAPublicKey** pp = (ILglPkiRSAPublicKey**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty public key holder raises instead of returning null.
  /// </summary>
  internal static unsafe ILglPkiRSAPublicKey* GetLglPkiRSAPublicKey(ix* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiRSAPublicKey* p = *(ILglPkiRSAPublicKey**)n;
    return p;
  }

  internal static unsafe ILglPkiRSAPublicKey** GetLglPkiRSAPublicKeyPtrRef(ix* n)
  {
    ILglPkiRSAPublicKey** pp = (ILglPkiRSAPublicKey**)n;
    return pp;
  }

  internal static unsafe iy* ConstructLglPkiSignHashEnginePtr(iy* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiSignHashEnginePtr(iy* n)
  {
    afu(n);
  }

  internal static unsafe ILglPkiSignHashEngine** GetLglPkiSignHashEnginePtrAddress(iy* n)
  {
    afu(n);
    *(int*)n = 0;
    ILglPkiSignHashEngine** pp = (ILglPkiSignHashEngine**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; 0 in the slot raises before returning.
  /// </summary>
  internal static unsafe ILglPkiSignHashEngine* GetLglPkiSignHashEngine(iy* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiSignHashEngine* p = *(ILglPkiSignHashEngine**)n;
    return p;
  }

  internal static unsafe ILglPkiSignHashEngine** GetLglPkiSignHashEnginePtrRef(iy* n)
  {
    ILglPkiSignHashEngine** pp = (ILglPkiSignHashEngine**)n;
    return pp;
  }

  internal static unsafe iz* ConstructLglByteBufferPtr(iz* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglByteBufferPtr(iz* n)
  {
    afv(n);
  }

  /// <summary>
  /// Calls afv, then zeroes the slot. This holder has no checked getter; callers use the address or
  /// the ref accessor.
  /// </summary>
  internal static unsafe ILglByteBuffer** GetLglByteBufferPtrAddress(iz* n)
  {
    afv(n);
    *(int*)n = 0;
    ILglByteBuffer** pp = (ILglByteBuffer**)n;
    return pp;
  }

  internal static unsafe ILglByteBuffer** GetLglByteBufferPtrRef(iz* n)
  {
    ILglByteBuffer** pp = (ILglByteBuffer**)n;
    return pp;
  }

  internal static unsafe ja* ConstructLglPkiSignEnginePtr(ja* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiSignEnginePtr(ja* n)
  {
    afw(n);
  }

  internal static unsafe ILglPkiSignEngine** GetLglPkiSignEnginePtrAddress(ja* n)
  {
    afw(n);
    *(int*)n = 0;
    ILglPkiSignEngine** pp = (ILglPkiSignEngine**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the sign engine holder; an empty slot raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILglPkiSignEngine* GetLglPkiSignEngine(ja* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiSignEngine* p = *(ILglPkiSignEngine**)n;
    return p;
  }

  internal static unsafe ILglPkiSignEngine** GetLglPkiSignEnginePtrRef(ja* n)
  {
    ILglPkiSignEngine** pp = (ILglPkiSignEngine**)n;
    return pp;
  }

  internal static unsafe jb* ConstructLglPkiRSAPrivateKeyPtr(jb* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiRSAPrivateKeyPtr(jb* n)
  {
    afx(n);
  }

  internal static unsafe ILglPkiRSAPrivateKey** GetLglPkiRSAPrivateKeyPtrAddress(jb* n)
  {
    afx(n);
    *(int*)n = 0;
    ILglPkiRSAPrivateKey** pp = (ILglPkiRSAPrivateKey**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty private key holder raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe ILglPkiRSAPrivateKey* GetLglPkiRSAPrivateKey(jb* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiRSAPrivateKey* p = *(ILglPkiRSAPrivateKey**)n;
    return p;
  }

  internal static unsafe ILglPkiRSAPrivateKey** GetLglPkiRSAPrivateKeyPtrRef(jb* n)
  {
    ILglPkiRSAPrivateKey** pp = (ILglPkiRSAPrivateKey**)n;
    return pp;
  }

  internal static unsafe jc* ConstructLglPkiDEREncoderPtr(jc* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiDEREncoderPtr(jc* n)
  {
    afy(n);
  }

  /// <summary>
  /// Calls afy, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe ILglPkiDEREncoder** GetLglPkiDEREncoderPtrAddress(jc* n)
  {
    afy(n);
    *(int*)n = 0;
    ILglPkiDEREncoder** pp = (ILglPkiDEREncoder**)n;
    return pp;
  }

  internal static unsafe ILglPkiDEREncoder** GetLglPkiDEREncoderPtrRef(jc* n)
  {
    ILglPkiDEREncoder** pp = (ILglPkiDEREncoder**)n;
    return pp;
  }

  internal static unsafe jd* ConstructLglSetNVStrPtr(jd* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglSetNVStrPtr(jd* n)
  {
    afz(n);
  }

  /// <summary>
  /// An empty slot is returned as null with no error, unlike the checked getters.
  /// </summary>
  internal static unsafe ILglSetNVStr* GetLglSetNVStr(jd* n)
  {
    ILglSetNVStr* p = *(ILglSetNVStr**)n;
    return p;
  }

  /// <summary>
  /// Calls afz, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe ILglSetNVStr** GetLglSetNVStrPtrAddress(jd* n)
  {
    afz(n);
    *(int*)n = 0;
    ILglSetNVStr** pp = (ILglSetNVStr**)n;
    return pp;
  }

  internal static unsafe je* ConstructLglPkiX509CertArrayPtr(je* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiX509CertArrayPtr(je* n)
  {
    aga(n);
  }

  internal static unsafe ILglPkiX509CertArray** GetLglPkiX509CertArrayPtrAddress(je* n)
  {
    aga(n);
    *(int*)n = 0;
    ILglPkiX509CertArray** pp = (ILglPkiX509CertArray**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty certificate array holder raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILglPkiX509CertArray* GetLglPkiX509CertArray(je* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiX509CertArray* p = *(ILglPkiX509CertArray**)n;
    return p;
  }

  internal static unsafe ILglPkiX509CertArray** GetLglPkiX509CertArrayPtrRef(je* n)
  {
    ILglPkiX509CertArray** pp = (ILglPkiX509CertArray**)n;
    return pp;
  }

  internal static unsafe jf* ConstructLglPkiKeyPairTokenPtr(jf* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiKeyPairTokenPtr(jf* n)
  {
    agb(n);
  }

  internal static unsafe ILglPkiKeyPairToken** GetLglPkiKeyPairTokenPtrAddress(jf* n)
  {
    agb(n);
    *(int*)n = 0;
    ILglPkiKeyPairToken** pp = (ILglPkiKeyPairToken**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the key pair token holder; 0 raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe ILglPkiKeyPairToken* GetLglPkiKeyPairToken(jf* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiKeyPairToken* p = *(ILglPkiKeyPairToken**)n;
    return p;
  }

  internal static unsafe jt* ConstructLglPkiKeySafeMgrPtr(jt* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiKeySafeMgrPtr(jt* n)
  {
    ahq(n);
  }

  internal static unsafe ILglPkiKeySafeMgr** GetLglPkiKeySafeMgrPtrAddress(jt* n)
  {
    ahq(n);
    *(int*)n = 0;
    ILglPkiKeySafeMgr** pp = (ILglPkiKeySafeMgr**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty manager holder raises instead of returning null.
  /// </summary>
  internal static unsafe ILglPkiKeySafeMgr* GetLglPkiKeySafeMgr(jt* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiKeySafeMgr* p = *(ILglPkiKeySafeMgr**)n;
    return p;
  }

  internal static unsafe ILglPkiKeySafeMgr** GetLglPkiKeySafeMgrPtrRef(jt* n)
  {
    ILglPkiKeySafeMgr** pp = (ILglPkiKeySafeMgr**)n;
    return pp;
  }

  internal static unsafe ju* ConstructLglPkiKeySafePtr(ju* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiKeySafePtr(ju* n)
  {
    ahr(n);
  }

  internal static unsafe ILglPkiKeySafe** GetLglPkiKeySafePtrAddress(ju* n)
  {
    ahr(n);
    *(int*)n = 0;
    ILglPkiKeySafe** pp = (ILglPkiKeySafe**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; 0 in the key safe slot raises before returning.
  /// </summary>
  internal static unsafe ILglPkiKeySafe* GetLglPkiKeySafe(ju* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiKeySafe* p = *(ILglPkiKeySafe**)n;
    return p;
  }

  internal static unsafe ILglPkiKeySafe** GetLglPkiKeySafePtrRef(ju* n)
  {
    ILglPkiKeySafe** pp = (ILglPkiKeySafe**)n;
    return pp;
  }

  internal static unsafe jv* ConstructLglPkiEnumKeySafeFolderPtr(jv* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiEnumKeySafeFolderPtr(jv* n)
  {
    ahs(n);
  }

  internal static unsafe ILglPkiEnumKeySafeFolder** GetLglPkiEnumKeySafeFolderPtrAddress(jv* n)
  {
    ahs(n);
    *(int*)n = 0;
    ILglPkiEnumKeySafeFolder** pp = (ILglPkiEnumKeySafeFolder**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the folder enumerator; an empty slot raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILglPkiEnumKeySafeFolder* GetLglPkiEnumKeySafeFolder(jv* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiEnumKeySafeFolder* p = *(ILglPkiEnumKeySafeFolder**)n;
    return p;
  }

  internal static unsafe ILglPkiEnumKeySafeFolder** GetLglPkiEnumKeySafeFolderPtrRef(jv* n)
  {
    ILglPkiEnumKeySafeFolder** pp = (ILglPkiEnumKeySafeFolder**)n;
    return pp;
  }

  internal static unsafe jw* ConstructLglPkiKeySafeFolderPtr(jw* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiKeySafeFolderPtr(jw* n)
  {
    aht(n);
  }

  internal static unsafe ILglPkiKeySafeFolder** GetLglPkiKeySafeFolderPtrAddress(jw* n)
  {
    aht(n);
    *(int*)n = 0;
    ILglPkiKeySafeFolder** pp = (ILglPkiKeySafeFolder**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty folder holder raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe ILglPkiKeySafeFolder* GetLglPkiKeySafeFolder(jw* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiKeySafeFolder* p = *(ILglPkiKeySafeFolder**)n;
    return p;
  }

  internal static unsafe ILglPkiKeySafeFolder** GetLglPkiKeySafeFolderPtrRef(jw* n)
  {
    ILglPkiKeySafeFolder** pp = (ILglPkiKeySafeFolder**)n;
    return pp;
  }

  internal static unsafe jx* ConstructLglPkiEnumKeySafeTokenPtr(jx* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiEnumKeySafeTokenPtr(jx* n)
  {
    ahu(n);
  }

  internal static unsafe ILglPkiEnumKeySafeToken** GetLglPkiEnumKeySafeTokenPtrAddress(jx* n)
  {
    ahu(n);
    *(int*)n = 0;
    ILglPkiEnumKeySafeToken** pp = (ILglPkiEnumKeySafeToken**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the token enumerator; 0 raises before returning.
  /// </summary>
  internal static unsafe ILglPkiEnumKeySafeToken* GetLglPkiEnumKeySafeToken(jx* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiEnumKeySafeToken* p = *(ILglPkiEnumKeySafeToken**)n;
    return p;
  }

  internal static unsafe ILglPkiEnumKeySafeToken** GetLglPkiEnumKeySafeTokenPtrRef(jx* n)
  {
    ILglPkiEnumKeySafeToken** pp = (ILglPkiEnumKeySafeToken**)n;
    return pp;
  }

  internal static unsafe jy* ConstructLglPkiEnumDataTokenPtr(jy* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiEnumDataTokenPtr(jy* n)
  {
    ahv(n);
  }

  internal static unsafe ILglPkiEnumDataToken** GetLglPkiEnumDataTokenPtrAddress(jy* n)
  {
    ahv(n);
    *(int*)n = 0;
    ILglPkiEnumDataToken** pp = (ILglPkiEnumDataToken**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty data token enumerator holder raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILglPkiEnumDataToken* GetLglPkiEnumDataToken(jy* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiEnumDataToken* p = *(ILglPkiEnumDataToken**)n;
    return p;
  }

  internal static unsafe ILglPkiEnumDataToken** GetLglPkiEnumDataTokenPtrRef(jy* n)
  {
    ILglPkiEnumDataToken** pp = (ILglPkiEnumDataToken**)n;
    return pp;
  }

  internal static unsafe jz* ConstructLglPkiKeySafeTokenPtr(jz* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiKeySafeTokenPtr(jz* n)
  {
    ahw(n);
  }

  internal static unsafe ILglPkiKeySafeToken** GetLglPkiKeySafeTokenPtrAddress(jz* n)
  {
    ahw(n);
    *(int*)n = 0;
    ILglPkiKeySafeToken** pp = (ILglPkiKeySafeToken**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the key safe token holder; 0 raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe ILglPkiKeySafeToken* GetLglPkiKeySafeToken(jz* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiKeySafeToken* p = *(ILglPkiKeySafeToken**)n;
    return p;
  }

  internal static unsafe ILglPkiKeySafeToken** GetLglPkiKeySafeTokenPtrRef(jz* n)
  {
    ILglPkiKeySafeToken** pp = (ILglPkiKeySafeToken**)n;
    return pp;
  }

  internal static unsafe ka* ConstructLglPkiDataTokenPtr(ka* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiDataTokenPtr(ka* n)
  {
    ahx(n);
  }

  internal static unsafe ILglPkiDataToken** GetLglPkiDataTokenPtrAddress(ka* n)
  {
    ahx(n);
    *(int*)n = 0;
    ILglPkiDataToken** pp = (ILglPkiDataToken**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty data token holder raises instead of returning null.
  /// </summary>
  internal static unsafe ILglPkiDataToken* GetLglPkiDataToken(ka* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiDataToken* p = *(ILglPkiDataToken**)n;
    return p;
  }

  internal static unsafe ILglPkiDataToken** GetLglPkiDataTokenPtrRef(ka* n)
  {
    ILglPkiDataToken** pp = (ILglPkiDataToken**)n;
    return pp;
  }

  internal static unsafe kn* ConstructLglDoCmdPtr(kn* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglDoCmdPtr(kn* n)
  {
    ain(n);
  }

  /// <summary>
  /// Calls ain, then zeroes the slot before exposing its address.
  /// </summary>
  internal static unsafe ILglDoCmd** GetLglDoCmdPtrAddress(kn* n)
  {
    ain(n);
    *(int*)n = 0;
    ILglDoCmd** pp = (ILglDoCmd**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; 0 in the command holder raises through _com_issue_error.
  /// </summary>
  internal static unsafe ILglDoCmd* GetLglDoCmd(kn* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglDoCmd* p = *(ILglDoCmd**)n;
    return p;
  }

  internal static unsafe ILglDoCmd** GetLglDoCmdPtrRef(kn* n)
  {
    ILglDoCmd** pp = (ILglDoCmd**)n;
    return pp;
  }

  internal static unsafe ko* ConstructLglPkiKeyPairTokenSelectorPtr(ko* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiKeyPairTokenSelectorPtr(ko* n)
  {
    aio(n);
  }

  internal static unsafe ILglPkiKeyPairTokenSelector** GetLglPkiKeyPairTokenSelectorPtrAddress(ko* n)
  {
    aio(n);
    *(int*)n = 0;
    ILglPkiKeyPairTokenSelector** pp = (ILglPkiKeyPairTokenSelector**)n;
    return pp;
  }

  /// <summary>
  /// Checked read of the selector holder; an empty slot raises before returning.
  /// </summary>
  internal static unsafe ILglPkiKeyPairTokenSelector* GetLglPkiKeyPairTokenSelector(ko* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiKeyPairTokenSelector* p = *(ILglPkiKeyPairTokenSelector**)n;
    return p;
  }

  /// <summary>
  /// Exposes the key pair token slot as it stands, without releasing or clearing it.
  /// </summary>
  internal static unsafe ILglPkiKeyPairToken** GetLglPkiKeyPairTokenPtrRef(jf* n)
  {
    ILglPkiKeyPairToken** pp = (ILglPkiKeyPairToken**)n;
    return pp;
  }

  internal static unsafe kp* ConstructLglPkiX509CertViewPtr(kp* n)
  {
    *(int*)n = 0;
    return n;
  }

  internal static unsafe void DestructLglPkiX509CertViewPtr(kp* n)
  {
    aip(n);
  }

  internal static unsafe ILglPkiX509CertView** GetLglPkiX509CertViewPtrAddress(kp* n)
  {
    aip(n);
    *(int*)n = 0;
    ILglPkiX509CertView** pp = (ILglPkiX509CertView**)n;
    return pp;
  }

  /// <summary>
  /// Checked read; an empty certificate view holder raises the fixed failure HRESULT.
  /// </summary>
  internal static unsafe ILglPkiX509CertView* GetLglPkiX509CertView(kp* n)
  {
    if (*(int*)n == 0)
    {
      _com_issue_error(-2147467261);
    }

    ILglPkiX509CertView* p = *(ILglPkiX509CertView**)n;
    return p;
  }

  /// <summary>
  /// Exposes the view slot without calling aip or zeroing it, so the current pointer remains.
  /// </summary>
  internal static unsafe ILglPkiX509CertView** GetLglPkiX509CertViewPtrRef(kp* n)
  {
    ILglPkiX509CertView** pp = (ILglPkiX509CertView**)n;
    return pp;
  }
}
