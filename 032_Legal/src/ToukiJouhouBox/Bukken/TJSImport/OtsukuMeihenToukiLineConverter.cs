using Legal.ToukiJouhouService.DataModel.Toukibo;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouBox.Bukken.TJSImport
{
}
