/*
 * Turns navigation commands for the property search-condition input page into command objects that
 * act on the live HTML document. GetCmd handles two command types. Selecting a prefecture finds
 * the form that has no action attribute and resolves an option index in its prefecture select
 * element. Moving on fills that same form's fields, then returns a click on a button found in a
 * different form, one that has an action. Every other command type goes to the base class. The
 * forms are looked up again from HtmlDocument.Forms on every call, so results always reflect the
 * page as it currently stands.
 */
using System;
using System.Windows.Forms;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// 検索条件入力（不動産登記情報）
    /// </summary>
    /// <see cref="MOJOPSConsts.URL_IMMSEARCH"/>
    class MOJOPSWdImmInputPage : TJWdPageBase, ITJSWebDocFudousanSeikyuuInput
    {
        private const string PageTitle = "検索条件入力（不動産登記情報）";
        #region static

        /// <summary>
        /// Lets a caller test a loaded page's title against PageTitle before creating this page
        /// object; the matching rule itself is in the base class.
        /// </summary>
        public static bool IsMatchTitle(string htmlTitle) { return TJWdPageBase.IsMatchTitle(htmlTitle, PageTitle); }
        #endregion
        #region TJWdPageBase

        public MOJOPSWdImmInputPage()
            : base(TJSWebDocType.MOJOPSWdImmInput)
        {
        }

        /// <summary>
        /// Only the prefecture selection and the button click are deferred to the returned
        /// command's Execute. For MoveToSeikyuuJikouKakunin, the input fields are written here,
        /// during GetCmd itself.
        /// </summary>
        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.SelectPrefecture:
                    {
                        #region SelectPrefecture

                        if (args == null)
                        {
                            throw new TJSNavigationException("都道府県名が指定されていません", TJSNavigationFinishReason.NavigationError);
                        }
                        string prefNm;
                        // A non-string argument makes the cast throw, and that exception is kept
                        // as the inner exception of the navigation error.
                        try
                        {
                            prefNm = (string)args;
                        }
                        catch (Exception e)
                        {
                            throw new TJSNavigationException("都道府県名が設定できませんでした", TJSNavigationFinishReason.NavigationError, e);
                        }
                        // An empty string is rejected with the same message as null, so a blank
                        // prefecture never reaches the option search.
                        if (String.IsNullOrEmpty(prefNm))
                        {
                            throw new TJSNavigationException("都道府県名が指定されていません", TJSNavigationFinishReason.NavigationError);
                        }

                        // The search-condition form is the first form whose action attribute is
                        // null or empty.
                        InputForm frm = FindInputForm();
                        if (frm == null)
                        {
                            throw new TJSNavigationException("検索条件フォームが見つかりません", TJSNavigationFinishReason.NavigationError);
                        }
                        HtmlElement selElement = frm.GetSelectPrefectureElement();

                        int prefIdx = HtUtil.FindSelectOptionIdx(selElement, prefNm);
                        // A negative index means no option of the select element matched the name,
                        // so nothing is selected and the command fails here rather than at
                        // Execute.
                        if (prefIdx < 0)
                        {
                            throw new TJSNavigationException("指定の都道府県は選択できません", TJSNavigationFinishReason.NavigationError);
                        }

                        return new SelectPrefectureCmd(selElement, prefIdx);

                        #endregion
                    }
                case TJSCmdType.MoveToSeikyuuJikouKakunin:
                    {
                        #region MoveToSeikyuuJikouKakunin

                        if (args == null)
                        {
                            throw new TJSNavigationException("請求事項が指定されていません", TJSNavigationFinishReason.NavigationError);
                        }

                        TJSFudousanSeikyuuJikou fudousanSeikyuuJikou;
                        try
                        {
                            // Null was already excluded above, so only an argument of the wrong
                            // type reaches the catch.
                            fudousanSeikyuuJikou = (TJSFudousanSeikyuuJikou)args;
                        }
                        catch (Exception argex)
                        {
                            throw new TJSNavigationException("請求事項が設定できませんでした", TJSNavigationFinishReason.NavigationError, argex);
                        }

                        InputForm frm = FindInputForm();
                        if (frm == null)
                        {
                            throw new TJSNavigationException("検索条件フォームが見つかりません", TJSNavigationFinishReason.NavigationError);
                        }
                        // The checkbox, radio and text field are changed now, before the submit
                        // form is looked up. If the submit form or button is missing, the
                        // exception below is thrown with the page already modified.
                        frm.FillSeikyuuJikou(fudousanSeikyuuJikou);

                        // The button that moves on lives in a separate form. That form has a
                        // non-empty action and contains a button input with the expected label.
                        MoveSeikyuuKakuninForm moveSubmitFrm = GetSeikyuuKakuninForm();
                        if (moveSubmitFrm == null)
                        {
                            throw new TJSNavigationException("送信フォームが認識できません", TJSNavigationFinishReason.NavigationError);
                        }
                        HtmlElement submitbtnElement = moveSubmitFrm.SubmitButtonElement;
                        if (submitbtnElement == null)
                        {
                            throw new TJSNavigationException("送信ボタンが認識できません", TJSNavigationFinishReason.NavigationError);
                        }
                        return new TJCmdClickOrOnClick(submitbtnElement);

                        #endregion
                    }
                default:
                    return base.GetCmd(cmdType, args);
            }
        }
        /// <summary>
        /// Returns a wrapper for the first action-less form in document order, or null when every
        /// form has an action.
        /// </summary>
        private InputForm FindInputForm()
        {
            InputForm rslt = null;
            foreach (HtmlElement frmElem in HtmlDocument.Forms)
            {
                string act = HtUtil.GetAttrAction(frmElem);
                if (String.IsNullOrEmpty(act))
                {
                    rslt = new InputForm(frmElem);
                    break;
                }
            }
            return rslt;
        }
        /// <summary>
        /// Skips forms without an action, then takes the first one that MatchForm accepts. Returns
        /// null when none qualifies.
        /// </summary>
        private MoveSeikyuuKakuninForm GetSeikyuuKakuninForm()
        {
            MoveSeikyuuKakuninForm frm = null;
            foreach (HtmlElement frmElem in HtmlDocument.Forms)
            {
                string act = HtUtil.GetAttrAction(frmElem);
                if (!String.IsNullOrEmpty(act))
                {
                    if (MoveSeikyuuKakuninForm.MatchForm(frmElem))
                    {
                        frm = new MoveSeikyuuKakuninForm(frmElem);
                        break;
                    }
                }
            }
            return frm;
        }
        #endregion
        #region ITJSWebDocFudousanSeikyuuInput

        /// <summary>
        /// Returns true only when the submit form exists, its site code is neither empty nor
        /// "0000", and its tiban code is non-empty. For example, a site code of "0000" gives false
        /// whatever the tiban code holds.
        /// </summary>
        public bool IsSyozaiSelected()
        {
            MoveSeikyuuKakuninForm frm = GetSeikyuuKakuninForm();

            if (frm != null)
            {
                if (frm.HasSiteCode())
                {
                    if (!String.IsNullOrEmpty(frm.GetTibanCode()))
                    {
                        return true;
                    }
                    else
                    {
                        // 地番と４桁ｺｰﾄﾞのセットが正常にセットできなかったとみなす。
                        return false;
                    }
                }
                else
                {
                    // ４桁ｺｰﾄﾞがクリアされている場合は単に初期状態になっているとみなす。
                    return false;
                }
            }
            return false;
        }
        #endregion
        #region embedded classes

        /// <summary>都道府県選択の入力ボックスを選択するコマンド</summary>
        class SelectPrefectureCmd : ITJSCmd
        {
            private HtmlElement _element;
            private int _selIdx;

            public SelectPrefectureCmd(HtmlElement selectElement, int selIdx)
            {
                _element = selectElement;
                _selIdx = selIdx;
            }
            /// <summary>
            /// selectedIndex is set before onChange is raised, so page handlers reacting to the
            /// event see the new selection rather than the old one.
            /// </summary>
            public void Execute()
            {
                _element.SetAttribute("selectedIndex", _selIdx.ToString());
                _element.RaiseEvent("onChange");
            }
        }
        /// <summary>検索条件フォーム</summary>
        class InputForm
        {
            private HtmlElement _frm;
            /// <summary>
            /// Element references are cached per InputForm instance after their first lookup; a new
            /// instance is built on each GetCmd call, so the cache never outlives one command.
            /// </summary>
            private HtmlElement _heisaElement;
            private HtmlElement _chibanOrKaokuBangouElement;

            public InputForm(HtmlElement frm)
            {
                _frm = frm;
            }
            public HtmlElement Form { get { return _frm; } }

            public HtmlElement GetSelectPrefectureElement()
            {
                // Takes the first select element named p_todouhuken inside this form.
                return Form.GetElementsByTagName("select").GetElementsByName("p_todouhuken")[0];
            }

            /// <summary>
            /// Validates the request, then applies the checkbox, the kind and the number in that
            /// order. Each setter writes and raises events only when the page value differs from
            /// the requested one.
            /// </summary>
            public void FillSeikyuuJikou(TJSFudousanSeikyuuJikou jikou)
            {
                if (jikou == null)
                {
                    throw new TJSNavigationException("請求事項が指定されていません", TJSNavigationFinishReason.NavigationError);
                }

                if (String.IsNullOrEmpty(jikou.ChibanOrKaoku))
                {
                    throw new TJSNavigationException("地番又は家屋番号が指定されていません", TJSNavigationFinishReason.NavigationError);
                }

                this.Heisa = jikou.Heisa;
                this.Syubetsu = jikou.FudousanKind;
                this.ChibanOrKaokuBangou = jikou.ChibanOrKaoku;
            }
            /// <summary>
            /// Reads the live checked state on every get, which is what lets the setter compare
            /// against the page and skip unchanged values.
            /// </summary>
            public bool Heisa
            {
                get
                {
                    HtmlElement element = this.HeisaElement;
                    return HtUtil.GetElementChecked(element);
                }
                set
                {
                    // The checkbox is only touched when its state differs. Its state is set and
                    // only the click event is raised, since a click would toggle it back.
                    if (value != this.Heisa)
                    {
                        HtmlElement element = this.HeisaElement;
                        HtUtil.SetElementChecked(element, value);
                        HtUtil.RaiseOnClick(element);
                    }
                }
            }
            private HtmlElement HeisaElement
            {
                get
                {
                    if (_heisaElement == null)
                    {
                        _heisaElement = GetSingleInputElementByName("p_heisa");
                    }
                    return _heisaElement;
                }
            }
            /// <summary>
            /// The first p_syubetu radio stands for FudousanSoshiki. Any other state, including
            /// neither radio checked, reads as FudousanKatsujiki.
            /// </summary>
            public TJSFudousanKind Syubetsu
            {
                get
                {
                    HtmlElementCollection radios = HtUtil.GetInputElements(_frm).GetElementsByName("p_syubetu");
                    // One radio is enough for reading, because only the first is inspected.
                    if (radios.Count < 1) { throw new TJSNavigationException("種別を認識できません", TJSNavigationFinishReason.NavigationError); }
                    if (HtUtil.GetElementChecked(radios[0])) { return TJSFudousanKind.FudousanSoshiki; }
                    return TJSFudousanKind.FudousanKatsujiki;
                }
                // The second radio is checked for FudousanKatsujiki and the first for any other
                // value. For example, with the first radio checked and FudousanKatsujiki
                // requested, the getter reports FudousanSoshiki, so radios[1] is checked and
                // clicked. Unlike Heisa, this setter uses ClickOrOnClick instead of only raising
                // the click event.
                set
                {
                    if (value != this.Syubetsu)
                    {
                        HtmlElementCollection radios = HtUtil.GetInputElements(_frm).GetElementsByName("p_syubetu");
                        if (radios.Count < 2) { throw new TJSNavigationException("種別を認識できません", TJSNavigationFinishReason.NavigationError); }
                        HtmlElement element;
                        if (value == TJSFudousanKind.FudousanKatsujiki)
                        {
                            element = radios[1];
                        }
                        else
                        {
                            element = radios[0];
                        }
                        HtUtil.SetElementChecked(element, true);
                        HtUtil.ClickOrOnClick(element);
                    }
                }
            }
            public string ChibanOrKaokuBangou
            {
                get { return HtUtil.GetAttrValue(this.ChibanOrKaokuBangouElement); }
                set
                {
                    // value must not be null, because Equals is called on it; FillSeikyuuJikou
                    // guarantees this by rejecting empty input first. A field whose current value
                    // reads as null always compares unequal and is written.
                    if (!value.Equals(this.ChibanOrKaokuBangou))
                    {
                        HtmlElement element = this.ChibanOrKaokuBangouElement;
                        HtUtil.SetAttrValue(element, value);
                        HtUtil.RaiseOnChange(element);
                    }
                }
            }
            private HtmlElement ChibanOrKaokuBangouElement
            {
                get
                {
                    if (_chibanOrKaokuBangouElement == null)
                    {
                        _chibanOrKaokuBangouElement = GetSingleInputElementByName("p_kaoku");
                    }
                    return _chibanOrKaokuBangouElement;
                }
            }

            /// <summary>
            /// Returns the first input in the form with the given name. Throws a navigation error
            /// naming the field when there is none, so callers never receive null.
            /// </summary>
            private HtmlElement GetSingleInputElementByName(string name)
            {
                HtmlElement element = null;
                HtmlElementCollection cols = HtUtil.GetInputElements(_frm).GetElementsByName(name);
                if (cols.Count > 0) { element = cols[0]; }
                if (element == null)
                {
                    string msg = name + "が認識できません";
                    throw new TJSNavigationException(msg, TJSNavigationFinishReason.NavigationError);
                }
                return element;
            }
        }

        /// <summary>検索条件を送信するフォーム</summary>
        class MoveSeikyuuKakuninForm
        {
            private HtmlElement _frm;
            private HtmlElement _submitBtnElement;

            public MoveSeikyuuKakuninForm(HtmlElement frm)
            {
                _frm = frm;
            }
            public HtmlElement Form { get { return _frm; } }

            /// <summary>登記所コードを返す</summary>
            /// <returns></returns>
            public string GetSiteCode()
            {
                // Returns the value of the first p_toki input, or null when the form has none.
                HtmlElementCollection submitNmCols = HtUtil.GetInputElements(_frm).GetElementsByName("p_toki");
                if (submitNmCols.Count > 0)
                {
                    return HtUtil.GetAttrValue(submitNmCols[0]);
                }
                return null;
            }
            /// <summary>地番コードを返す</summary>
            /// <returns></returns>
            public string GetTibanCode()
            {
                // Returns the value of the first p_tibancode input, or null when the form has
                // none.
                HtmlElementCollection submitNmCols = HtUtil.GetInputElements(_frm).GetElementsByName("p_tibancode");
                if (submitNmCols.Count > 0)
                {
                    return HtUtil.GetAttrValue(submitNmCols[0]);
                }
                return null;
            }
            /// <summary>登記所選択済みならtrue</summary>
            /// <returns></returns>
            public bool HasSiteCode()
            {
                string siteCode = GetSiteCode();
                // Null, empty and "0000" all count as no site selected. Any other value counts as
                // selected.
                return (String.IsNullOrEmpty(siteCode) == false && !siteCode.Equals("0000"));
            }
            /// <summary>指定要素が検索条件送信画面の要素か</summary>
            /// <param name="frm"></param>
            /// <returns></returns>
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
            private static HtmlElement FindSubmitButton(HtmlElement frm)
            {
                // Matches an input whose type is "button", compared case-insensitively, and whose
                // value contains the label as a substring. The label's separators are U+3000
                // ideographic spaces, so a label spaced with ordinary spaces does not match.
                foreach (HtmlElement inputElem in HtUtil.GetInputElements(frm))
                {
                    string type = HtUtil.GetAttrType(inputElem);
                    if (!String.IsNullOrEmpty(type) && type.Equals("button", StringComparison.OrdinalIgnoreCase))
                    {
                        string value = HtUtil.GetAttrValue(inputElem);
                        if (!String.IsNullOrEmpty(value))
                        {
                            if (value.IndexOf("検\u3000索\u3000条\u3000件\u3000確\u3000認\u3000へ\u3000進\u3000む") >= 0)
                            {
                                return inputElem;
                            }
                        }
                    }
                }
                return null;
            }

            public HtmlElement SubmitButtonElement
            {
                get
                {
                    // The first successful lookup is cached. A null result is not cached, so the
                    // form is scanned again on the next read.
                    if (_submitBtnElement == null)
                    {
                        _submitBtnElement = FindSubmitButton(_frm);
                    }
                    return _submitBtnElement;
                }
            }
        }
        #endregion
    }
}
