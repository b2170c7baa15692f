/*
 * Provides the base for managed wrappers around native handles, and a name-value string bag built
 * on it. WrapperBase keeps one CUnkHandle pointer and hands out its IUnknown pointer or a
 * QueryInterface result. On Dispose it runs the subclass hook OnDispose and then ReleaseHandle.
 * NVStrBagSeq creates its native sequence in its constructor, routes each call through the typed
 * pointer and passes every HRESULT to Check.
 */
using System;
using System.Runtime.InteropServices;

namespace Legal.LibComWrapper
{
	public interface ILCNVStrBag: IDisposable
	{
		string getNVStr(string pwszName);
		void setNVStr(string pwszName, string pwszValue);
		void clearAll();
		int removeItem(string pwszName);
		int getCount();
		unsafe ILglNVStrSeq* GetILglNVStrSeqPtr();
	}

	public partial class WrapperBase: IDisposable 
	{
		/// <summary>
		/// Null until a constructor or SetUnkHandle sets it; every accessor tests for null before
		/// dereferencing.
		/// </summary>
		unsafe private CUnkHandle* pHandle;

		protected unsafe WrapperBase( CUnkHandle* p)
		{
			this.pHandle = p;
		}

		protected unsafe void SetUnkHandle( CUnkHandle* p)
		{
			this.pHandle = p;
		}

		public unsafe IntPtr GetUnkHandle()
		{
			IntPtr result;

			if( pHandle !=null)
			{
				result = new IntPtr( pHandle->GetUnkPtr());
			}
			else
			{
				result = new IntPtr(0);
			}
			return result;
		}
		void _Dispose()
		{
			DoDispose(false);
		}
		void _Finalize()
		{
			DoDispose(true);
		}
		/// <summary>
		/// OnDispose runs before ReleaseHandle, so overrides still run while the handle is held.
		/// </summary>
		void DoDispose([MarshalAs(UnmanagedType.U1)] bool finalize)
		{
			OnDispose( finalize);
			ReleaseHandle();
		}

		unsafe protected IUnknown* GetUnkPtr()
		{
			IUnknown* result;
			if( pHandle != null)
			{
				result = pHandle->GetUnkPtr();
			}
			else
			{
				result = null;
			}
			return result;
		}
		unsafe protected int QI( _GUID* riid,void** ppv)
		{
			int result;
			if( pHandle != null)
			{
				result = pHandle->QueryInterface( riid, ppv);
			}
			else
			{
				// unchecked is needed because 0x80004005 exceeds int.MaxValue; the cast gives a
				// negative HRESULT.
				result = unchecked((int)0x80004005); //E_FAIL
			}
			return result;
		}

		protected virtual void OnDispose( [MarshalAs( UnmanagedType.U1)] bool finalize)
		{
		}

		/// <summary>
		/// true comes from Dispose() and takes the dispose path; false takes the finalize path,
		/// which passes finalize true to OnDispose.
		/// </summary>
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this._Dispose();
			}
			else
			{
				this._Finalize();
			}
		}

		public void Dispose() 
		{
			Dispose( true);
			GC.SuppressFinalize( this);
		}
	}

	public class LCManager
	{
		static LCManager s_instance = null;
        
		/// <summary>
		/// Creates the instance on first read and returns the same object afterwards.
		/// </summary>
		public static LCManager Instance
		{
			get
			{
				if( s_instance == null)
				{
					s_instance = new LCManager();
				}

				return s_instance;
			}
		}
	}
	public class NVStrItem
	{
		public string Name;
		public string Value;
	}
	public class NVStrBagSeq : WrapperBase, ILCNVStrBag
	{
		public unsafe NVStrBagSeq()
		{
			ILglNVStrSeq* p = null;
			Check(LCMgr.CreateNVStrSeq(&p));
			SetUnkHandle(Attach(p));
		}

		/// <summary>
		/// Null when the bag holds no value under the name.
		/// </summary>
		public unsafe string getNVStr(string pwszName)
		{
			string value;
			Check(GetILglNVStrSeqPtr()->getNVStr(pwszName, out value));
			return value;
		}

		public unsafe void setNVStr(string pwszName, string pwszValue)
		{
			Check(GetILglNVStrSeqPtr()->setNVStr(pwszName, pwszValue));
		}

		public unsafe void clearAll()
		{
			Check(GetILglNVStrSeqPtr()->clearAll());
		}

		public unsafe int removeItem(string pwszName)
		{
			// Returns the raw HRESULT after passing it to Check, not a count.
			int hr = GetILglNVStrSeqPtr()->removeItem(pwszName);
			Check(hr);
			return hr;
		}

		public unsafe int getCount()
		{
			int count;
			Check(GetILglNVStrSeqPtr()->getCount(out count));
			return count;
		}

		public unsafe NVStrItem GetItemAt(int index)
		{
			// The native call fills Name and Value through out parameters bound to the new item's
			// fields.
			NVStrItem item = new NVStrItem();
			Check(GetILglNVStrSeqPtr()->getItemAt(index, out item.Name, out item.Value));
			return item;
		}

		unsafe public virtual ILglNVStrSeq* GetILglNVStrSeqPtr()
		{
			return (ILglNVStrSeq*) this.GetUnkPtr();
		}
	}
}
