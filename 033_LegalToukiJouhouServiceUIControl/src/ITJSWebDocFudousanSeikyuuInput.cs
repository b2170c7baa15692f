/*
 * Adds a single query to the common web document, IsSyozaiSelected, which reports whether a syozai
 * selection has been made.
 */
using System.Windows.Forms;
using Legal.ToukiJouhouService.DataModel;



namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// 不動産請求入力画面
    /// </summary>
    internal interface ITJSWebDocFudousanSeikyuuInput : ITJSWebDoc
    {
        bool IsSyozaiSelected();
    }
}
