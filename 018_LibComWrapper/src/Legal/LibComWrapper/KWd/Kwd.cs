/*
 * Wraps native KWd font, paragraph format and range objects, each casting the WrapperBase IUnknown
 * pointer to its own interface, plus a service whose OnDispose clears its static instance field.
 */
using System.Runtime.InteropServices;

namespace Legal.LibComWrapper.KWd
{
	public class VBConstants
	{
		/// <summary>
		/// VB's True is -1, with all bits set, not 1.
		/// </summary>
		public const int True = -1;
		public const int False = 0;
	}
	public class KWdFont : WrapperBase
	{
		unsafe public IKWdFont* GetFontPtr()
		{
			return (IKWdFont*) this.GetUnkPtr();
		}
	}
	public class KWdParagraphFormat : WrapperBase
	{
		unsafe public IKWdParagraphFormat* GetParagraphFormatPtr()
		{
			return (IKWdParagraphFormat*) this.GetUnkPtr();
		}
	}
	public class KWdRange : WrapperBase
	{
		unsafe public IKWdRange* GetRangePtr()
		{
			return (IKWdRange*) this.GetUnkPtr();
		}
	}
	public class KWdService : WrapperBase
	{
		static KWdService s_instance = null;

		protected override void OnDispose( [MarshalAs( UnmanagedType.U1)] bool finalize)
		{
			s_instance = null;
		}
	}
	
}
