/*
 * Wraps the form on the capacity-over page. The constructor injects script that disables the
 * page's own submitClick and defines lglsubmitClick. It also hooks the 確定 button so that a click
 * runs lglsubmitClick and, when that returns true, calls DoKakuteiHojin on the page object.
 */
#region Imports

using Legal.ToukiJouhouService.DataModel;
using System.Windows.Forms;


#endregion

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    class TJWCapacityOverForm : TJWFormBase
    {
        private TJWdCapacityOverPage _page;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="form"></param>
        public TJWCapacityOverForm( HtmlElement form, TJWdCapacityOverPage page )
            :base( form )
        {
            this._page = page;

            // 確定ボタン(どちらも)は、clickイベントを拾うと問題があるので、
            // clickイベントを外す
            //
            // 「submitClick」は、「lglsubmitClick」を使うので、潰す
            AddScript("function submitClick() { return false; }");


            // lglsubmitClick returns true only when inputCheck passes and either fromAction equals
            // the reference-number value, where it retargets the form and disables the confirm
            // button, or the user accepts the fee confirmation, where it retargets the form to the
            // other warning action.
            AddScript(
                @"function lglsubmitClick(){"
                + @"CClearErrMsg(""#errMsgArea"");var form=$(""#seikyuForm"");"
                + @"var fromAction=$(""#fromActionHidden"").val();"
                + "if(inputCheck()){"
                + @"if(fromAction==""ref-number-shinsei-result-seikyu"")"
                + "{form.attr(\"action\",\"../inqno/ref-number-data-size-warning-seikyu\");$(\"#confirmBtn\").attr(\"disabled\",\"disabled\");"
                + "$(\"#confirmBtn\").removeClass(\"CCssButton CForward\");$(\"#confirmBtn\").addClass(\"CCssButton CForward2\");CLayerOn();CLockSubmit(form);return true;"
                + "}else{"
                + "var ryokin=GEditComma($(\"#ryokin\").val());if(window.confirm(CGetMessage(\"2076\",ryokin)))"
                + "{form.attr(\"action\",\"../reqb/shogyo-data-size-warning-seikyu\");CLockSubmit(form); return true;}}}return false}");


            HtmlElement submitButton = this.GetSubmitButton();
            submitButton.Click += new HtmlElementEventHandler(this.OnClickSubmit);
        }

        private void OnClickSubmit(object sender, System.Windows.Forms.HtmlElementEventArgs e)
        {
            if (ExecScript("lglsubmitClick"))
            {
                _page.DoKakuteiHojin(null);
            }
        }

        private HtmlElement GetSubmitButton()
        {
            return HtUtil.GetButtonElement(this.Form.Document, "確定");
        }
    }
}
