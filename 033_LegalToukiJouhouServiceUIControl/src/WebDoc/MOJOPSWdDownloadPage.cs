/*
 * Represents the page whose title matches PageTitle and turns the download command into a click on
 * that page's download submit button. GetCmd takes the first form that has a non-empty action and
 * holds a submit input whose value includes the download text. It throws a navigation error when
 * no such form or button is found, and hands other commands to the base page. GetDocUrl exposes
 * the address of the loaded document.
 */
namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    using System;
    using System.Windows.Forms;

    internal class MOJOPSWdDownloadPage : TJWdPageBase
    {
        private const string PageTitle = "登記情報表示";
        /// <summary>
        /// Compares a page title against PageTitle using the base class's matching rule.
        /// </summary>
        public static bool IsMatchTitle(string htmlTitle)
        {
            return IsMatchTitle(htmlTitle, PageTitle);
        }
        public MOJOPSWdDownloadPage()
            : base(TJSWebDocType.MOJOPSWdDownload)
        {
        }
        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType) {
                case TJSCmdType.MOJOPSDoDownload: {
                        SubmitInputForm frmInp = GetSubmitInputForm();
                        if (frmInp == null) {
                            String msg = "ダウンロードボタンが認識できません";
                            throw new TJSNavigationException(msg, TJSNavigationFinishReason.NavigationError);
                        }
                        HtmlElement ele = frmInp.GetSubmitButton();
                        if (ele == null) {
                            String msg = "ダウンロードボタンが認識できません";
                            throw new TJSNavigationException(msg, TJSNavigationFinishReason.NavigationError);
                        }
                        // The command does not click until it is executed, so the element must
                        // still belong to the loaded page when Execute runs.
                        return new TJCmdClickOrOnClick(ele);
                    }
                default:
                    return base.GetCmd(cmdType, args);
            }
        }
        private SubmitInputForm GetSubmitInputForm()
        {
            // Forms without an action are skipped, and when several forms qualify the first one
            // wins.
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

        public Uri GetDocUrl()
        {
            return this.HtmlDocument.Url;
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
            /// <summary>
            /// A form qualifies only if FindSubmitButton finds a download button in it.
            /// </summary>
            public static bool MatchForm(HtmlElement frm)
            {
                HtmlElement sb = FindSubmitButton(frm);
                if (sb == null)
                    return false;
                return true;
            }
            /// <summary>
            /// Walks the form's input elements in order and returns the first whose type is submit,
            /// ignoring case, and whose value contains ダウンロード. Inputs that lack a type or value are
            /// skipped.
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
                    if (val.IndexOf("ダウンロード") >= 0) {
                        return node;
                    }
                }
                return null;
            }
        }
    }
}
