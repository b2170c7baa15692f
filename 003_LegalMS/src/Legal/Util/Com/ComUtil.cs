using System.Runtime.InteropServices;

namespace Legal.Util.Com
{
	/// <summary>
	/// COM オブジェクトの操作
	/// </summary>
	public static class ComUtil
	{
		/// <summary>
		/// Releases one reference of a COM object; null and plain managed objects are left alone.
		/// Returns the reference count left, or 0 when nothing was released.
		/// </summary>
		public static int ReleaseComObject(object o)
		{
			if (o != null && Marshal.IsComObject(o))
			{
				return Marshal.ReleaseComObject(o);
			}
			return 0;
		}
	}
}
