/*
 * Identifies the error screen through the base-class title match against "エラー画面" and constructs a
 * TJWdError page that adds no commands of its own.
 */
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    internal class TJWdErrorPage : TJWdPageBase
    {
        private const string PageTitle = "エラー画面";

        public static bool IsMatchTitle(string htmlTitle)
        {
            if (TJWdPageBase.IsMatchTitle(htmlTitle, PageTitle) == false)
            {
                return false;
            }
            return true;
        }

        public TJWdErrorPage()
            : base(TJSWebDocType.TJWdError)
        {

        }
    }
}
