/*
 * Defines two enums in separate namespaces; MassyouTarget.All equals Kari | Hon (1 | 2 = 3).
 */
namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    internal enum MassyouTarget
    {
        None = 0,
        Kari = 1,
        Hon = 2,
        All = 3
    }
}

namespace Legal.ToukiJouhouBox.Bukken
{
	public enum TkrBukkenTypeId
	{
		Tochi   = 0,
		Tatemono= 1,
		Kubun   = 2,
	}
}
