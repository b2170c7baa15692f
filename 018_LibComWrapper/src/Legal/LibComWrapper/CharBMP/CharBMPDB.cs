namespace Legal.LibComWrapper.CharBMP
{
	/// <summary>
	/// A database of user-defined character bitmaps.
	/// </summary>
	public class CharBMPDB : WrapperBase
	{
		unsafe internal CharBMPDB( ILglCharBMPDB* p)
			: base( Attach( p))
		{
		}

		unsafe public ILglCharBMPDB* GetCharBMPDBPtr()
		{
			return (ILglCharBMPDB*) this.GetUnkPtr();
		}

		public unsafe string DBFileName
		{
			get
			{
				string path;
				Check(GetCharBMPDBPtr()->getDBFileName(out path));
				return path;
			}
			set
			{
				Check(GetCharBMPDBPtr()->setDBFileName(value));
			}
		}

		/// <summary>
		/// Null when the database holds no bitmap under the ID string.
		/// </summary>
		unsafe public CharBMP findBMPByIDStr(string idStr)
		{
			ILglCharBMP* p = null;
			Check(GetCharBMPDBPtr()->findBMPByIDStr(idStr, &p));
			return p != null ? new CharBMP(p) : null;
		}

		/// <summary>
		/// Draws the character into a bitmap file.
		/// </summary>
		unsafe public void createCharBMPByChar(string chr, string filePath)
		{
			Check(GetCharBMPDBPtr()->createCharBMPByChar(chr, filePath));
		}
	}
}
