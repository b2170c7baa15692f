namespace Legal.LibComWrapper.LMDBkup
{
	/// <summary>
	/// An MDB backup entry, described by the Atom entry it is bound to.
	/// </summary>
	public class LMDBkupEntry : WrapperBase
	{
		unsafe internal LMDBkupEntry( ILMDBkupEntry* p)
			: base( Attach( p))
		{
		}

		unsafe public ILMDBkupEntry* GetLMDBkupEntryPtr()
		{
			return (ILMDBkupEntry*) this.GetUnkPtr();
		}

		unsafe public void bindAtomEntry( LAtomEntry atomEntry)
		{
			Check(GetLMDBkupEntryPtr()->bindAtomEntry(atomEntry != null ? atomEntry.GetLAtomEntryPtr() : null));
		}
	}
}
