/*
 * A login page document that adds ID and password getters and a SendLogin event to the common web
 * document operations.
 */
using System;
using System.Windows.Forms;


using Legal.ToukiJouhouService.DataModel;

using Cons = Legal.ToukiJouhouService.UI.Controls.Properties.UISyouhinConst;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    interface ITJSLogin : ITJSWebDoc
    {
        event EventHandler SendLogin;

        string GetPassword();
        string GetID();
    }
}
