/*
 * A confirmation page document that can also pump messages and returns its form fields as a
 * NameValueCollection.
 */
using System.Windows.Forms;
using Legal.ToukiJouhouService.DataModel;
using System.Collections.Specialized;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// 不動産請求確認画面
    /// </summary>
    internal interface ITJSWebDocFudousanSeikyuuKakunin : ITJSWebDoc,IIEMessagePump
    {
        NameValueCollection GetKakuninFormData();
    }
}
