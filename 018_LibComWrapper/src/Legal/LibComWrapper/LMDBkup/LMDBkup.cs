/*
 * Wraps native Atom entry and feed document objects over WrapperBase, and binds an Atom entry to a
 * newly created backup entry.
 */
namespace Legal.LibComWrapper.LMDBkup
{
	public class LAtomEntry : WrapperBase
	{
		unsafe public ILAtomEntry* GetLAtomEntryPtr()
		{
			return (ILAtomEntry*) this.GetUnkPtr();
		}
	}
	
	public class LAtomFeedDocument : WrapperBase
	{
		unsafe public ILAtomFeedDocument* GetLAtomFeedDocumentPtr()
		{
			return (ILAtomFeedDocument*) this.GetUnkPtr();
		}
	}
	public class LFeedService
	{
	}
	public partial class LMDBkupService
	{
		/// <summary>
		/// Creates the entry first and binds it to the atom entry before returning it, so the
		/// caller only ever gets a bound entry.
		/// </summary>
		static public LMDBkupEntry BindMDBkupEntry( LAtomEntry atomEntry)
		{
			LMDBkupEntry bkup = null;
			bkup = LMDBkupService.CreateMDBkupEntry();
			bkup.bindAtomEntry( atomEntry);
			return bkup;
		}
	}

}
