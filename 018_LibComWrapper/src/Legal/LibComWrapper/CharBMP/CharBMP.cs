/*
 * Wraps one user-defined character bitmap's native interface so the bitmap can be exported to a
 * file.
 */
namespace Legal.LibComWrapper.CharBMP
{
	/// <summary>
	/// The bitmap of one user-defined character.
	/// </summary>
	public class CharBMP : WrapperBase
	{
		/// <summary>
		/// Internal, so instances come from this assembly, such as CharBMPDB.findBMPByIDStr when
		/// the ID string is found.
		/// </summary>
		unsafe internal CharBMP( ILglCharBMP* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglCharBMP* GetCharBMPPtr()
		{
			return (ILglCharBMP*) this.GetUnkPtr();
		}

		unsafe public void exportBMPToFile(string filePath)
		{
			Check(GetCharBMPPtr()->exportBMPToFile(filePath));
		}
	}
}
