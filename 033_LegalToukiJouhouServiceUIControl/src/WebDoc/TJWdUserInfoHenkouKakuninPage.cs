/*
 * Handles the user information change confirmation page. MoveToMyPage is answered with a click on
 * the button labelled "登録", and a NavigationError is raised when that button is missing.
 */
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// 利用者情報変更確認
    /// </summary>
    internal class TJWdUserInfoHenkouKakuninPage : TJWdPageBase
    {
        private const string PageTitle = "利用者情報変更確認";

        /// <summary>
        /// Titles containing this text also satisfy TJWdUserConfigPage.IsMatchTitle, since that
        /// title is contained in this one. Only this test separates the two.
        /// </summary>
        public static bool IsMatchTitle(string htmlTitle)
        {
            if (!IsMatchTitle(htmlTitle, PageTitle))
            {
                return false;
            }
            return true;
        }

        public TJWdUserInfoHenkouKakuninPage()
            : base(TJSWebDocType.TJWdUserConfigHenkouKakunin)
        {
        }

        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.MoveToMyPage:
                    {
                        // Searched by label across the whole document.
                        HtmlElement ele = HtUtil.GetButtonElement(HtmlDocument, "登録");
                        if(ele == null)
                        {
                            throw new TJSNavigationException(
                                "登録ボタンが認識できません",
                                TJSNavigationFinishReason.NavigationError
                                );
                        }
                        // Returned for the caller to run; nothing is clicked here.
                        return new TJCmdClickOrOnClick(ele);                         
                    }
            }

            return base.GetCmd(cmdType, args);
        }
    }
}
