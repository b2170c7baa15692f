/*
 * A request confirmation page document that pumps messages, raises KakuteiHojin and returns its
 * confirmed data as name-value pairs.
 */
using System;
using System.Windows.Forms;

using System.Collections.Specialized;

using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// 商号も請求確認画面
    /// </summary>
    internal interface ITJSWebDocSyogyoSeikyuuKakunin : ITJSWebDoc,IIEMessagePump
    {
        event EventHandler KakuteiHojin;

        NameValueCollection GetKakuteiData();
    }

}
