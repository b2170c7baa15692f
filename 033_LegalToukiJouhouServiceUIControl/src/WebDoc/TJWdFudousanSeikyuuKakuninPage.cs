/*
 * Drives the page titled "不動産一覧". It locates the form with id "fudosanIchiranForm", wraps it once
 * in a cached TJWFudousanKakuninForm, and from it either returns the confirmation form data or
 * builds the command that submits the request. For SubmitSeikyuu it optionally ticks the
 * shokai-bango element and picks a copy count, then checks the selection checkbox. It proceeds
 * only if both SelectHeisa and SelectJiken succeed, raises PumpMessage, injects a script, and
 * returns a click on the submit button.
 */
using System;
using System.Windows.Forms;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc;
using System.Collections.Specialized;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    internal class TJWdFudousanSeikyuuKakuninPage : TJWdPageBase, ITJSWebDocFudousanSeikyuuKakunin, IIEMessagePump
    {
        private const string PageTitle = "不動産一覧";

        public static bool IsMatchTitle(string htmlTitle)
        {
            return TJWdPageBase.IsMatchTitle(htmlTitle, PageTitle);
        }

        public TJWdFudousanSeikyuuKakuninPage()
            : base(TJSWebDocType.TJWdFudousanSeikyuuKakunin)
        {
        }

        #region ITJSWebDocFudousanSeikyuuKakunin 実装

        /// <summary>
        /// Raised by DoPump with a null sender and null EventArgs, so handlers must not rely on
        /// either.
        /// </summary>
        public event EventHandler PumpMessage;

        public void DoPump()
        {
            if (PumpMessage != null)
            {
                PumpMessage(null, null);
            }
        }

        /// <summary>
        /// Returns null when the page has no form with the expected id.
        /// </summary>
        public System.Collections.Specialized.NameValueCollection GetKakuninFormData()
        {
            TJWFudousanKakuninForm form = GetSeikyuuForm();
            if (form != null)
            {
                return form.GetKakuninFormData();
            }
            return null;
        }

        #endregion

        #region TJWdPageBase ( WebDocument ) 実装

        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.SubmitSeikyuu:                    
                    TJWFudousanKakuninForm form = GetSeikyuuForm();
                    if (form == null)
                    {
                        throw new TJSNavigationException("送信フォームが認識できません", TJSNavigationFinishReason.NavigationError);
                    }

                    // Only a boxed int takes effect here. Any other type makes the cast throw, the
                    // exception is swallowed, i stays 0, and the count step is skipped.
                    if (args != null)
                    {
                        int i = 0;
                        try { i = (int)args; }
                        catch { }

                        // The range is 1 to 10 inclusive. For example, args 3 checks and clicks
                        // the shokai element, then looks for the option matching "3". If no option
                        // matches, it throws, and if the select element is missing the count is
                        // silently left unchanged.
                        if (0 < i && i <= 10)
                        {
                            HtmlElement elShokai = form.GetShokaiBangoElement();
                            HtUtil.SetElementChecked(elShokai, true);
                            HtUtil.RaiseOnClick(elShokai);

                            HtmlElement elTusu = form.GetSelectTusuElement();
                            if (elTusu != null)
                            {
                                int idx = HtUtil.FindSelectOptionIdx(elTusu, i.ToString());
                                if (idx < 0)
                                {
                                    throw new TJSNavigationException("指定の通数は選択できません", TJSNavigationFinishReason.NavigationError);
                                }

                                // The index is set through the attribute, and onchange is then
                                // raised so that page scripts react as if the user had changed it.
                                elTusu.SetAttribute("selectedIndex", idx.ToString());
                                HtUtil.RaiseOnChange(elTusu);
                            }
                        }
                    }

                    // 表題部＋所有権事項
                    HtmlElement elSelectCheckbox = form.GetSentakuCheckBoxElement();
                    // Checking is followed by a raised onclick so page scripts see the change,
                    // matching how the shokai element is handled above.
                    HtUtil.SetElementChecked(elSelectCheckbox, true);
                    HtUtil.RaiseOnClick(elSelectCheckbox);

                    // ・全部事項で請求
                    // ・家屋を全て選択で請求
                    // できたものが対象
                    if (form.SelectHeisa() && form.SelectJiken())
                    {
                        // PumpMessage handlers run after every selection is made, but before the
                        // script is injected and the submit button is looked up.
                        DoPump();

                        // Defines a GConfirmSeikyu that always returns true. Any page script
                        // calling that function during the later click therefore gets true.
                        form.AddScript("function GConfirmSeikyu() { return true; }");                        

                        // 送信
                        HtmlElement btnSubmit = form.GetSubmitButton();
                        if (btnSubmit == null)
                        {
                            throw new TJSNavigationException("請求ボタンが認識できません", TJSNavigationFinishReason.NavigationError);
                        }

                        return new TJCmdClickOrOnClick(btnSubmit);
                    }

                    // Null, not an exception, signals that SelectHeisa or SelectJiken failed.
                    // Because of &&, SelectJiken is not called at all when SelectHeisa fails.
                    return null;
            }

            return base.GetCmd(cmdType, args);
        }

        #endregion

        /// <summary>
        /// Built and initialised at most once per page object, taking the first form with the
        /// matching id. If no form matches, the field stays null and every call repeats the search.
        /// </summary>
        private TJWFudousanKakuninForm _form = null;
        private TJWFudousanKakuninForm GetSeikyuuForm()
        {
            if (_form == null)
            {
                foreach (HtmlElement el in this.HtmlDocument.Forms)
                {
                    if ("fudosanIchiranForm".Equals(el.Id))
                    {
                        _form = new TJWFudousanKakuninForm(el, this);
                        _form.Init();
                        break;
                    }
                }
            }
            return _form;
        }

    }
}
