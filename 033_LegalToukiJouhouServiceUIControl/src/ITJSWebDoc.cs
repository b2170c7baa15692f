/*
 * Common contract for each recognised page document. It reports its page type and builds command
 * objects from a TJSCmdType plus an untyped argument. It can also save itself to a file, return
 * logout cache data and show a password alert.
 */
using System.Windows.Forms;


using Rs = Legal.ToukiJouhouService.UI.Controls.Properties.Resources;
using Cons = Legal.ToukiJouhouService.UI.Controls.Properties.UISyouhinConst;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms
{
    #region WebDoc

    /// <summary>
    /// 東京法務局の申請画面のドキュメントのインタフェース
    /// </summary>
    public interface ITJSWebDoc
    {
        TJSWebDocType WebDocType{get;}

        ITJSCmd GetCmd(TJSCmdType cmdType,object args);

        void SaveTo(string filePath);

        LogoutCache GetLogoutCache();

        void ShowPasswordAlert();
    }
    #endregion
}
