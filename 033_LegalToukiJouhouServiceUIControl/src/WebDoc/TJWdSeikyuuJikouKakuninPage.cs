/*
 * Handles the request-items confirmation page, whose title contains "請求事項確認". For SubmitSeikyuu,
 * GetCmd finds the form with id "myPageRegistForm" and returns a TJCmdClickOrOnClick on its submit
 * button. It throws TJSNavigationException with NavigationError when the form or the button is
 * missing. Other command types go to the base, which returns null.
 */
using System;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// 請求事項確認
    /// </summary>
    internal class TJWdSeikyuujikouKakuninPage : TJWdPageBase
    {
        private const string PageTitle = "請求事項確認";

        public static bool IsMatchTitle(string htmlTitle)
        {
            return IsMatchTitle(htmlTitle, PageTitle);
        }

        public TJWdSeikyuujikouKakuninPage()
            : base(TJSWebDocType.TJWdSeikyuujikouKakunin)
        {
        }

        #region override methods of TJWdPageBase

        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.SubmitSeikyuu:
                    {
                        // Checked first, because the button lookup needs the form wrapper.
                        TJWMyPageRegistForm seikyuuForm = GetSeikyuuForm();
                        if (seikyuuForm == null)
                        {
                            throw new TJSNavigationException("送信フォームが認識できません", TJSNavigationFinishReason.NavigationError);
                        }
                        HtmlElement element = seikyuuForm.GetSubmitButton();
                        if (element == null)
                        {
                            throw new TJSNavigationException("請求ボタンが認識できません", TJSNavigationFinishReason.NavigationError);
                        }
                        // The command is returned for the caller to run; nothing is clicked here.
                        return new TJCmdClickOrOnClick(element);
                    }
            }

            return base.GetCmd(cmdType, args);
        }

        #endregion

        /// <summary>
        /// Returns the first form whose id is "myPageRegistForm", or null when none matches.
        /// </summary>
        private TJWMyPageRegistForm GetSeikyuuForm()
        {
            foreach (HtmlElement ele in HtmlDocument.Forms)
            {
                if ("myPageRegistForm".Equals(ele.Id))
                {
                    return new TJWMyPageRegistForm(ele);

                }
            }
            return null;
        }
    }
}
