/*
 * Base for my-page screen forms, keeping the TJWdMyPage given at construction and exposing it
 * through MyPage.
 */
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    abstract class TJWMyPageFormBase : TJWFormBase
    {
        private TJWdMyPage _mypage;

        public TJWMyPageFormBase(HtmlElement form, TJWdMyPage mypage)
            : base(form)
        {
            _mypage = mypage;
        }

        public TJWdMyPage MyPage { get { return _mypage; } }
    }
}
