/*
 * User registration page document that pumps messages, raises ChangePassword, and exposes a
 * password getter and the IsKaniTouroku flag.
 */
using System;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    /// <summary>
    /// ユーザー登録
    /// </summary>
    internal interface ITJSWebDocUserConfig : ITJSWebDoc,IIEMessagePump
    {
        event EventHandler ChangePassword;
        bool IsKaniTouroku{get;}
        string GetPassword();
    }
}
