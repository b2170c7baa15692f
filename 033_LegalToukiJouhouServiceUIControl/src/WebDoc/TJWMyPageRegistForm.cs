/*
 * Wraps a web page form so callers can find its 請求 button, which is looked up by that label.
 */
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    class TJWMyPageRegistForm : TJWFormBase
    {
        public TJWMyPageRegistForm(HtmlElement form)
            : base(form)
        {
        }

        /// <summary>
        /// 請求ボタンの要素を取得。
        /// </summary>
        /// <returns>ボタンの要素。</returns>
        public HtmlElement GetSubmitButton()
        {
            // The search runs over the whole document that holds the form, not only inside the
            // form element.
            return HtUtil.GetButtonElement(Form.Document, "請求");
        }
    }
}
