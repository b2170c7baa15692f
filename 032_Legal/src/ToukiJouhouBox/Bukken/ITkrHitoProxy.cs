/*
 * Contract for one person entry: settable text properties, a name comparison through
 * IsMatchShimei, and two read-only flags.
 */
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouBox.Bukken
{
	#region TkrHitoProxyインターフェース
	public interface ITkrHitoProxy
	{
		string Address{ get; set;}
		string Name{ get; set;}
		string Mochibun{ get; set;}
		string Toriatsukaiten{ get; set;}
		string Kenrisya{ get; set;}
		bool IsMatchShimei(string name);
		bool IsOtsuku{ get; }
		bool InSyoyuuken{ get; }
	}
	#endregion
}
