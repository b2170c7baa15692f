namespace Legal.LibComWrapper.CharBMP
{
	/// <summary>
	/// Holds no members and no native handle, unlike the classes deriving from WrapperBase.
	/// </summary>
	public class CharBMPMgr
	{
	};

}
