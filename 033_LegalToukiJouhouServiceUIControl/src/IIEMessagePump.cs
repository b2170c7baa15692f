/*
 * Declares a contract for objects that can pump messages on demand through DoPump and announce it
 * through the PumpMessage event.
 */
using System;

using System.Windows.Forms;

using Legal.ToukiJouhouService.DataModel;

using Rs = Legal.ToukiJouhouService.UI.Controls.Properties.Resources;

using JalsaLia.Util.IO;



using Ct = Legal.ToukiJouhouService.UI.Controls.Properties.UISyouhinConst;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    public interface IIEMessagePump
    {
        event EventHandler PumpMessage;
        void DoPump();
    }
}
