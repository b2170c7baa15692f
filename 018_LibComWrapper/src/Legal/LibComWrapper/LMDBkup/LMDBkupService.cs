/*
 * Creates MDB backup entries through LCMgr and turns a negative HRESULT into an exception with
 * Marshal.ThrowExceptionForHR.
 */
namespace Legal.LibComWrapper.LMDBkup
{
	public partial class LMDBkupService
	{
		static public unsafe LMDBkupEntry CreateMDBkupEntry()
		{
			ILMDBkupEntry* p = null;
			Check(LCMgr.CreateMDBkupEntry(&p));
			return new LMDBkupEntry(p);
		}

		static void Check(int hr)
		{
			if (hr < 0)
			{
				System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(hr);
			}
		}
	}
}
