/*
 * Represents the confirmation page for a property search. It finds the form that has a non-empty
 * action and contains a submit input whose value includes a fixed label. That form is used both to
 * build the click command for SubmitSeikyuu and to export the form's named inputs as name/value
 * pairs. Other command types fall through to the base class. It also exposes a PumpMessage event
 * that DoPump raises on demand.
 */
using System;
using System.Windows.Forms;
using System.Collections.Specialized;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// 検索内容確認（不動産情報）
    /// </summary>
    /// <see cref="MOJOPSConsts.URL_IMMSEARCH"/>
    class MOJOPSWdImmKakuninPage : TJWdPageBase, ITJSWebDocFudousanSeikyuuKakunin, IIEMessagePump
    {
        private const string PageTitle = "検索内容確認（不動産情報）";

        #region static

        public static bool IsMatchTitle(string htmlTitle) { return TJWdPageBase.IsMatchTitle(htmlTitle, PageTitle); }
        #endregion
        #region TJWdPageBase

        public MOJOPSWdImmKakuninPage()
            : base(TJSWebDocType.MOJOPSWdImmKakunin)
        {
        }

        /// <summary>
        /// The submit button is found when GetCmd runs, while the click itself waits until the
        /// returned command is executed.
        /// </summary>
        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.SubmitSeikyuu:
                    {
                        SubmitForm frm = GetSubmitForm();
                        if (frm == null)
                        {
                            throw new TJSNavigationException("送信フォームが認識できません", TJSNavigationFinishReason.NavigationError);
                        }
                        HtmlElement submitbtnElement = frm.GetSubmitButton();
                        if (submitbtnElement == null)
                        {
                            throw new TJSNavigationException("送信ボタンが認識できません", TJSNavigationFinishReason.NavigationError);
                        }
                        return new TJCmdClickOrOnClick(submitbtnElement);
                    }
                default:
                    return base.GetCmd(cmdType, args);
            }
        }
        /// <summary>
        /// Returns the first form with a non-empty action that contains the expected submit input,
        /// or null when none does.
        /// </summary>
        private SubmitForm GetSubmitForm()
        {
            SubmitForm frm = null;
            foreach (HtmlElement frmElem in HtmlDocument.Forms)
            {
                string act = HtUtil.GetAttrAction(frmElem);
                if (!String.IsNullOrEmpty(act))
                {
                    if (SubmitForm.MatchForm(frmElem))
                    {
                        frm = new SubmitForm(frmElem);
                        break;
                    }
                }
            }
            return frm;
        }
        /// <summary>
        /// Returns null, not an empty collection, when the confirmation form cannot be found, so
        /// callers must check for null.
        /// </summary>
        public NameValueCollection GetKakuninFormData()
        {
            SubmitForm frm = GetSubmitForm();
            if (frm != null)
            {
                return frm.GetKakuninFormData();
            }
            return null;
        }

        #region IIEMessagePump

        /// <summary>
        /// Backing delegate for the custom event accessors. DoPump raises it with null sender and
        /// null arguments, so handlers must not use either.
        /// </summary>
        private EventHandler _onPumpMessage;
        public event EventHandler PumpMessage
        {
            add { _onPumpMessage += value; }
            remove { _onPumpMessage -= value; }
        }

        public void DoPump()
        {
            if (_onPumpMessage != null)
            {
                _onPumpMessage(null, null);
            }
        }
        #endregion
        #endregion
        #region embedded classes

        /// <summary>検索条件表示フォーム</summary>
        class SubmitForm
        {
            private HtmlElement _frm;
            public SubmitForm(HtmlElement frm)
            {
                _frm = frm;
            }
            public HtmlElement Form { get { return _frm; } }

            /// <summary>
            /// Rescans the inputs on every call; nothing is cached here.
            /// </summary>
            public HtmlElement GetSubmitButton()
            {
                return FindSubmitButton(_frm);
            }
            public static bool MatchForm(HtmlElement frm)
            {
                HtmlElement submitBtn = FindSubmitButton(frm);
                if (submitBtn == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            /// <summary>
            /// Matches an input whose type is "submit", compared case-insensitively, and whose
            /// value contains the label as a substring.
            /// </summary>
            private static HtmlElement FindSubmitButton(HtmlElement frm)
            {
                foreach (HtmlElement inputElem in HtUtil.GetInputElements(frm))
                {
                    string type = HtUtil.GetAttrType(inputElem);
                    if (!String.IsNullOrEmpty(type) && type.Equals("submit", StringComparison.OrdinalIgnoreCase))
                    {
                        string value = HtUtil.GetAttrValue(inputElem);
                        if (!String.IsNullOrEmpty(value))
                        {
                            if (value.IndexOf("検索確認") >= 0)
                            {
                                return inputElem;
                            }
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Gathers every input returned by HtUtil.GetInputElements that has a non-empty name. A
            /// null value is stored as an empty string. Repeated names accumulate through
            /// NameValueCollection.Add: for inputs "a"="1" and "a"="2", col["a"] returns "1,2", and
            /// GetValues("a") returns both.
            /// </summary>
            public NameValueCollection GetKakuninFormData()
            {
                NameValueCollection col = new NameValueCollection();
                foreach (HtmlElement inputElem in HtUtil.GetInputElements(_frm))
                {
                    string name = inputElem.Name;
                    if (!String.IsNullOrEmpty(name))
                    {
                        string value = HtUtil.GetAttrValue(inputElem);
                        if (value == null)
                        {
                            value = String.Empty;
                        }
                        col.Add(name, value);
                    }
                }
                return col;
            }
        }
        #endregion
    }
}
