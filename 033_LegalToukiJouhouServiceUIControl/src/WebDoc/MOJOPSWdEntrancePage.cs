/*
 * Represents the page whose title matches PageTitle and turns the move-to-input-form command into
 * a click on the submit button labelled with the single-property search text. When no form
 * qualifies, it reports MSG_UNAVAILABLE, which suggests the service is outside its hours. A form
 * without the button gives a separate error, and both cases throw TJSNavigationException with
 * NavigationError. Other commands fall through to the base page.
 */
namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    using System;
    using System.Windows.Forms;

    internal class MOJOPSWdEntrancePage : TJWdPageBase
    {
        private const string PageTitle = "利用確認";
        private const string MSG_UNAVAILABLE = "現在利用できません。運用時間外の可能性があります。";

        public static bool IsMatchTitle(string htmlTitle)
        {
            return IsMatchTitle(htmlTitle, PageTitle);
        }
        public MOJOPSWdEntrancePage()
            : base(TJSWebDocType.MOJOPSWdEntrance)
        {
        }
        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType) {
                case TJSCmdType.MOJOPSMoveToInputForm: {
                        SubmitInputForm frmInp = GetSubmitInputForm();
                        if (frmInp == null) {
                            // If no form matches, the expected entry form is absent, so the
                            // unavailable message is used instead of a button error.
                            throw new TJSNavigationException(MSG_UNAVAILABLE, TJSNavigationFinishReason.NavigationError);
                        }
                        HtmlElement ele = frmInp.GetSubmitButton();
                        // GetSubmitButton repeats the search MatchForm already ran on this form,
                        // so this branch only triggers if the form's inputs change between the two
                        // searches.
                        if (ele == null) {
                            String msg = "送信ボタンが認識できません";
                            throw new TJSNavigationException(msg, TJSNavigationFinishReason.NavigationError);
                        }
                        return new TJCmdClickOrOnClick(ele);
                    }
                default:
                    return base.GetCmd(cmdType, args);
            }
        }
        private SubmitInputForm GetSubmitInputForm()
        {
            // Only forms with an action attribute are considered, and the first one holding the
            // search button is returned.
            foreach (HtmlElement frm in HtmlDocument.Forms) {
                String action = HtUtil.GetAttrAction(frm);
                if (String.IsNullOrEmpty(action))
                    continue;
                if (SubmitInputForm.MatchForm(frm)) {
                    return new SubmitInputForm(frm);
                }
            }
            return null;
        }
        class SubmitInputForm
        {
            private HtmlElement _frm;

            public SubmitInputForm(HtmlElement frm)
            {
                _frm = frm;
            }
            public HtmlElement Form
            {
                get { return _frm; }
            }
            public HtmlElement GetSubmitButton()
            {
                return FindSubmitButton(_frm);
            }
            public static bool MatchForm(HtmlElement frm)
            {
                HtmlElement sb = FindSubmitButton(frm);
                if (sb == null)
                    return false;
                return true;
            }
            /// <summary>
            /// Returns the first input whose type is submit, ignoring case, and whose non-empty
            /// value contains the full-width １物件の検索 text. All other inputs are skipped.
            /// </summary>
            private static HtmlElement FindSubmitButton(HtmlElement frm)
            {
                HtmlElementCollection inputNodes = HtUtil.GetInputElements(frm);
                foreach (HtmlElement node in inputNodes) {
                    String type = HtUtil.GetAttrType(node);
                    if (String.IsNullOrEmpty(type))
                        continue;
                    if (!type.Equals("submit", StringComparison.OrdinalIgnoreCase))
                        continue;
                    String val = HtUtil.GetAttrValue(node);
                    if (String.IsNullOrEmpty(val))
                        continue;
                    // "１物件の検索"
                    if (val.IndexOf("１物件の検索") >= 0) {
                        return node;
                    }
                }
                return null;
            }
        }
    }
}
