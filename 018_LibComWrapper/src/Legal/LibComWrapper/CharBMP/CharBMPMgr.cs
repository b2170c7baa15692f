namespace Legal.LibComWrapper.CharBMP
{
	/// <summary>
	/// Holds no native handle, unlike the classes deriving from WrapperBase: it only creates the
	/// databases.
	/// </summary>
	public class CharBMPMgr
	{
		public static unsafe CharBMPDB CreateCharBMPDBInstance()
		{
			ILglCharBMPDB* p = null;
			int hr = LCMgr.CreateCharBMPDB(&p);
			if (hr < 0)
			{
				System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(hr);
			}
			return new CharBMPDB(p);
		}
	};

}
