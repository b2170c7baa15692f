/*
 * Context for converters, exposing a TkrRootToukiRirekiCollection and a MassyouKaifukuToukiList,
 * both read-only.
 */
using Legal.ToukiJouhouService.DataModel;
using JalsaLia.Util;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
    interface IToukiWakuConverterCtx
    {
		TkrRootToukiRirekiCollection BukkenToukiKu{ get; }
		MassyouKaifukuToukiList     MassyouKaifukuList{ get; }
    }
}
