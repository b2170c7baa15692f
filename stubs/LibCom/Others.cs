// Stand-in for the maker's native COM library (LibCom): the document service (IKWd*) and Atom feed
// (ILAtom*) interfaces the wrappers name without calling, and the MDB backup entry (ILMDBkupEntry),
// which keeps the Atom entry it is bound to.
using System;

public struct IKWdFont
{
	internal IntPtr obj;
}

public struct IKWdParagraphFormat
{
	internal IntPtr obj;
}

public struct IKWdRange
{
	internal IntPtr obj;
}

public struct ILAtomEntry
{
	internal IntPtr obj;
}

public struct ILAtomFeedDocument
{
	internal IntPtr obj;
}

public unsafe struct ILMDBkupEntry
{
	internal IntPtr obj;

	public int bindAtomEntry(ILAtomEntry* entry)
	{
		LglMDBkupEntry e = LglObject.Of<LglMDBkupEntry>(obj);
		if (entry != null) ((IUnknown*)entry)->AddRef();
		if (e.Entry != null) ((IUnknown*)e.Entry)->Release();
		e.Entry = entry;
		return HR.S_OK;
	}
}

internal sealed unsafe class LglMDBkupEntry : LglObject
{
	internal ILAtomEntry* Entry;

	internal override void OnFinalRelease()
	{
		if (Entry != null) ((IUnknown*)Entry)->Release();
		Entry = null;
	}
}
