/*
 * Handles the user information change reminder page. MoveToUserConfig is answered with a click on
 * the button labelled "変更", and a NavigationError is raised when that button is missing.
 */
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// 利用者情報変更催促
    /// </summary>
    internal class TJWdUserInfoRemindPage : TJWdPageBase
    {
        private const string PageTitle = "利用者情報変更催促";

        /// <summary>
        /// Titles containing this text also satisfy TJWdUserConfigPage.IsMatchTitle, so only this
        /// test tells the reminder page apart.
        /// </summary>
        public static bool IsMatchTitle(string htmlTitle)
        {
            if (!IsMatchTitle(htmlTitle, PageTitle))
            {
                return false;
            }
            return true;
        }

        public TJWdUserInfoRemindPage()
            : base(TJSWebDocType.TJWdUserConfigRemind)
        {
        }

        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.MoveToUserConfig:
                    {
                        // Searched by label across the whole document.
                        HtmlElement ele = HtUtil.GetButtonElement(HtmlDocument, "変更");
                        if (ele == null)
                        {
                            throw new TJSNavigationException(
                                "変更ボタンが認識できません",
                                TJSNavigationFinishReason.NavigationError
                                );
                        }
                        // Returned for the caller to run; any other command falls to the base and
                        // yields null.
                        return new TJCmdClickOrOnClick(ele);                        
                    }
            }
            return base.GetCmd(cmdType, args);
        }
    }
}
