// Stand-in for the maker's native COM library (LibCom): its object loader (LCMgr), which hands out
// the library's objects to the managed wrappers. Each call returns a new reference.
using System;

public static unsafe class LCMgr
{
	public static int CreateNVStrSeq(ILglNVStrSeq** pp)
	{
		*pp = new LglNVStrSeq().As<ILglNVStrSeq>();
		return HR.S_OK;
	}

	public static int GetPkiKit(ILglPkiKit** pp)
	{
		*pp = new LglPkiKit().As<ILglPkiKit>();
		return HR.S_OK;
	}

	public static int GetPkiKeySafeMgr(ILglPkiKeySafeMgr** pp)
	{
		*pp = new LglPkiKeySafeMgr().As<ILglPkiKeySafeMgr>();
		return HR.S_OK;
	}

	public static int GetPkiX509CertFactory(ILglPkiX509CertFactory** pp)
	{
		*pp = new LglPkiX509CertFactory().As<ILglPkiX509CertFactory>();
		return HR.S_OK;
	}

	public static int CreateCharBMPDB(ILglCharBMPDB** pp)
	{
		*pp = new LglCharBMPDB().As<ILglCharBMPDB>();
		return HR.S_OK;
	}

	public static int CreateMDBkupEntry(ILMDBkupEntry** pp)
	{
		*pp = new LglMDBkupEntry().As<ILMDBkupEntry>();
		return HR.S_OK;
	}
}
