/*
 * Drives the real-estate input form of the my-page screen in an embedded browser. The constructor
 * swaps two page scripts and hooks the "確定" button, so a click snapshots the form's named inputs
 * and, if lglfuBtnForward returns true, passes them to MyPage.DoKakuteiBukken. FillSeikyuuJikou
 * checks a FudousanNaviCondition and writes each field through the properties below. It then
 * clicks the button itself once SyozaiSelector picks the location, or leaves that step to the
 * user. The properties find radios, checkboxes, a select and a text box by fixed names, cache
 * single elements on first lookup, and touch the page only when the value differs.
 */
using System;
using System.Windows.Forms;
using System.Collections.Specialized;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    //不動産入力画面のフォーム
    class TJWMyPageFudousanForm : TJWMyPageFormBase
    {
        /// <summary>
        /// Each value doubles as an index into the fuSearchForm.seikyuMethod radio group (SHOZAI 0,
        /// FUDOSAN_NO 1, SOKOCHI_TATEMONO 2), so this order must match the radios' order on the
        /// page.
        /// </summary>
        public enum SeikyuMethodType { SHOZAI, FUDOSAN_NO, SOKOCHI_TATEMONO };

        /// <summary>
        /// Everything is wired at construction, so the form and its "確定" button must already be in
        /// the document; a null button would throw at the Click subscription.
        /// </summary>
        public TJWMyPageFudousanForm(HtmlElement form, TJWdMyPage mypage)
            : base(form, mypage)
        {
            //戻るボタンのスクリプトを「利用できない」に設定
            AddScript(@"function fuBtnForward() { return false; }");

            //確定ボタンのスクリプト
            AddScript("function lglfuBtnForward(){CClearErrMsg('#fuErrMsgArea');\t$('#tabsFudosan .CErrItem').removeClass('CErrItem');if(fuCheckFudosanInputData()){if($('#fuChibanKuiki2').html()==\"\"){$('#fuChibanKuiki2').html($('#fuChibanKuiki').val())}\t$('#fuChibanKuiki2hidden').val($('#fuChibanKuiki2').html());var form=$('#fudosanForm');form.attr('action','../reqf/fudosan-list');CLockSubmit(form); return true;}return false;}");

            HtmlElement seikyuuButton = GetSubmitButton();
            seikyuuButton.Click += new HtmlElementEventHandler(OnClickSubmit);
        }

        //"確定"ボタン押下
        private void OnClickSubmit(object sender, HtmlElementEventArgs e)
        {
            //<form id="fudosanForm"の入力要素のname,value属性を取得しておく。
            NameValueCollection nameValueCollection = new NameValueCollection();
            // Inputs are read before the script runs, because lglfuBtnForward rewrites
            // fuChibanKuiki2hidden and the form action; the collection holds what the form had at
            // the moment of the click.
            HtmlElementCollection inputCollection = HtUtil.GetInputElements(Form);
            //#fudosanForm以下の要素をコピーする
            string name, id, value;
            foreach (HtmlElement el in inputCollection)
            {
                name = el.Name;
                id = el.Id;
                // Unlike GetKakuninFormData on the confirmation form, no id filter applies here:
                // every input with a non-empty name is kept.
                if (string.IsNullOrEmpty(name))
                {
                    //nameを持たない要素は処理対象外
                    continue;
                }
                //valueプロパティ
                value = HtUtil.GetAttrValue(el);
                if (value == null)
                {
                    //value属性を持たない場合は空文字とする
                    value = string.Empty;
                }
                // Add appends, so each radio of a group such as fuSearchForm.seikyuMethod adds
                // under the shared name, and reading that key by name returns the entries joined
                // with commas.
                nameValueCollection.Add(name, value);
            }

            // lglfuBtnForward returns true only after fuCheckFudosanInputData passes and the form
            // action has been rewritten, so DoKakuteiBukken receives the snapshot only for input
            // the page's own check accepts.
            if (ExecScript("lglfuBtnForward"))
            {
                MyPage.DoKakuteiBukken(nameValueCollection);
            }
        }
        private HtmlElement GetSubmitButton()
        {
            return HtUtil.GetButtonElement(Form.Document, "確定");
        }

        /// <summary>
        /// Preconditions are checked in order before the page is touched, each failure throwing
        /// TJSNavigationException with NavigationError: condition, prefecture name from
        /// SyozaiResolver, FudousanJikou, then ChibanOrKaoku. The last check also keeps null away
        /// from the ChibanOrKaokuBangou setter, which calls value.Equals.
        /// </summary>
        public void FillSeikyuuJikou(FudousanNaviCondition condition)
        {
            if (condition == null)
            {
                throw new TJSNavigationException("検索条件が指定されていません", TJSNavigationFinishReason.NavigationError);
            }

            string prefectureText = condition.SyozaiResolver.GetPrefectureName();
            if (string.IsNullOrEmpty(prefectureText))
            {
                throw new TJSNavigationException("都道府県名が指定されていません", TJSNavigationFinishReason.NavigationError);
            }

            TJSFudousanSeikyuuJikou sj = condition.FudousanJikou;
            if (sj == null)
            {
                throw new TJSNavigationException("請求事項が指定されていません", TJSNavigationFinishReason.NavigationError);
            }

            if (string.IsNullOrEmpty(sj.ChibanOrKaoku))
            {
                throw new TJSNavigationException("地番又は家屋番号が指定されていません", TJSNavigationFinishReason.NavigationError);
            }

            // The search method is always forced to SHOZAI here; the remaining values come from
            // the condition, and each setter skips the page when the field already holds that
            // value.
            SeikyuMethod = SeikyuMethodType.SHOZAI;
            Heisa = sj.Heisa;
            Syubetsu = sj.FudousanKind;
            Prefecture = prefectureText;
            ChibanOrKaokuBangou = sj.ChibanOrKaoku;
            SeikyuuSyurui = sj.Syurui;
            Kyoutan = sj.Kyoutan;
            Shintaku = sj.Shintaku;
            // True from SelectSyozai leads to an automatic click on "確定" and one pump; false pumps
            // once and shows a message asking the user to choose the location and press the
            // button.
            if (SelectSyozai(condition.SyozaiResolver.RemainValue) == true)
            {
                HtmlElement seikyuButton = GetSubmitButton();
                HtUtil.ClickOrOnClick(seikyuButton);
                MyPage.DoPump();
            }
            else
            {
                //所在を特定できない場合は手動処理をさせる
                MyPage.DoPump();
                // MessageBox.Show blocks until OK is pressed, and DefaultDesktopOnly shows it on
                // the active desktop; the method then returns without submitting, leaving the
                // later click to the user.
                MessageBox.Show("所在を特定できません。所在を選択後、確定ボタンを押してください。", 
                    "所在選択", 
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Information,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly);

            }
            return;

        }

        /// <summary>
        /// SyozaiSelector receives the fuShozaiSentaku input, the kuikiDialogArea element, the text
        /// to match and MyPage; its boolean result decides whether FillSeikyuuJikou submits
        /// automatically.
        /// </summary>
        private bool SelectSyozai(string syozai)
        {
            SyozaiSelector ss = new SyozaiSelector(
                this.GetSingleInputElementByID("fuShozaiSentaku"),
                this.Form.Document.GetElementById("kuikiDialogArea"),
                syozai, 
                this.MyPage);
            return ss.SelectSyozai();
        }

        /// <summary>
        /// Builds the same selector as SelectSyozai but with an empty match text, and calls GetAll
        /// instead of SelectSyozai.
        /// </summary>
        public void GatAll()
        {
            SyozaiSelector ss = new SyozaiSelector(
                this.GetSingleInputElementByID("fuShozaiSentaku"),
                this.Form.Document.GetElementById("kuikiDialogArea"),
                "", 
                this.MyPage);
            ss.GetAll();
        }

        /// <summary>
        /// The getter reads the radios by index: SHOZAI if the first is checked, else FUDOSAN_NO if
        /// the second is, else SOKOCHI_TATEMONO, which is also the result when none is checked.
        /// </summary>
        public SeikyuMethodType SeikyuMethod
        {
            get
            {
                HtmlElementCollection typeElems = HtUtil.GetInputElements(this.Form).GetElementsByName("fuSearchForm.seikyuMethod");
                // At least three radios (SOKOCHI_TATEMONO + 1) are required; a page with fewer
                // makes both the getter and the setter throw.
                if (typeElems.Count < (int)SeikyuMethodType.SOKOCHI_TATEMONO + 1)
                {
                    //想定する要素集合が見つからなかった
                    throw new TJSNavigationException("請求方法を認識できません",
                        TJSNavigationFinishReason.NavigationError);
                }

                //ラジオボタンの指し示す方があっているのか?
                return (HtUtil.GetElementChecked(typeElems[(int)SeikyuMethodType.SHOZAI]) == true) ? SeikyuMethodType.SHOZAI :
                    (HtUtil.GetElementChecked(typeElems[(int)SeikyuMethodType.FUDOSAN_NO]) == true) ? SeikyuMethodType.FUDOSAN_NO : SeikyuMethodType.SOKOCHI_TATEMONO;
            }
            set
            {
                // The comparison reads the getter first, so a missing group throws from there
                // before the setter's own count check runs.
                if (value != this.SeikyuMethod)
                {
                    HtmlElementCollection typeElems = HtUtil.GetInputElements(this.Form).GetElementsByName("fuSearchForm.seikyuMethod");
                    if (typeElems.Count < (int)SeikyuMethodType.SOKOCHI_TATEMONO + 1)
                    {
                        //想定する要素集合が見つからなかった
                        throw new TJSNavigationException("請求方法を認識できません",
                            TJSNavigationFinishReason.NavigationError);
                    }
                    //操作対象のラジオボタンが返ってくることを期待
                    HtmlElement target = (value == SeikyuMethodType.FUDOSAN_NO) ?
                        typeElems[(int)SeikyuMethodType.FUDOSAN_NO] :
                        (value == SeikyuMethodType.SOKOCHI_TATEMONO) ?
                        typeElems[(int)SeikyuMethodType.SOKOCHI_TATEMONO] : typeElems[(int)SeikyuMethodType.SHOZAI];
                    // The radio is set checked before ClickOrOnClick is called on it, so the new
                    // state does not depend on that call alone.
                    HtUtil.SetElementChecked(target, true);
                    HtUtil.ClickOrOnClick(target);
                }
            }
        }

        private HtmlElement _heisaElement;

        /// <summary>
        /// The setter sets the state first and then raises the click event, which runs the page's
        /// click handler with the intended state without toggling the box back.
        /// </summary>
        public bool Heisa
        {
            get { return HtUtil.GetElementChecked(HeisaElement); }
            set
            {
                if (value != Heisa)
                {
                    HtmlElement e = this.HeisaElement;
                    HtUtil.SetElementChecked(e, value);
                    HtUtil.RaiseOnClick(e);
                }
            }
        }
        /// <summary>
        /// Looked up by id on first use and kept afterwards; a null result is not cached, so the
        /// lookup repeats until it succeeds.
        /// </summary>
        private HtmlElement HeisaElement
        {
            get
            {
                if (_heisaElement == null)
                {
                    _heisaElement = GetSingleInputElementByID("fuHeisaTokibo");
                }
                return _heisaElement;
            }
        }

        /// <summary>
        /// The getter needs at least one radio and reads only the first: checked means Tochi,
        /// anything else Tatemono. The setter needs two and picks index 1 for Tatemono, index 0
        /// otherwise.
        /// </summary>
        public TJSFudousanKind Syubetsu
        {
            get
            {
                HtmlElementCollection shozaiTypeElems = HtUtil.GetInputElements(this.Form).GetElementsByName("fuSearchForm.shozaiType");
                if (shozaiTypeElems.Count < 1)
                {
                    //想定する要素集合が見つからなかった
                    throw new TJSNavigationException("種別を認識できません",
                        TJSNavigationFinishReason.NavigationError);
                }

                //ラジオボタンの指し示す方があっているのか?
                return HtUtil.GetElementChecked(shozaiTypeElems[0]) == true ?
                    TJSFudousanKind.Tochi : TJSFudousanKind.Tatemono;
            }
            set
            {
                if (value != Syubetsu)
                {
                    HtmlElementCollection shozaiTypeElems = HtUtil.GetInputElements(this.Form).GetElementsByName("fuSearchForm.shozaiType");
                    if (shozaiTypeElems.Count < 2)
                    {
                        //想定する要素集合が見つからなかった
                        throw new TJSNavigationException("種別を認識できません",
                            TJSNavigationFinishReason.NavigationError);
                    }
                    //操作対象のラジオボタンが返ってくることを期待
                    HtmlElement target = (value == TJSFudousanKind.Tatemono)
                        ? shozaiTypeElems[1]
                        : shozaiTypeElems[0];
                    HtUtil.SetElementChecked(target, true);
                    HtUtil.ClickOrOnClick(target);
                }
            }
        }

        private HtmlElement _prefectureElement;
        /// <summary>
        /// The getter returns the selected option's text via GetSelectedOptionText; the setter
        /// looks up an index with FindSelectOptionIdx and throws when it is negative.
        /// </summary>
        public string Prefecture
        {
            get
            {
                HtmlElement prefectureSelect = PrefectureElement;
                if (PrefectureElement == null)
                {
                    throw new TJSNavigationException("都道府県を認識できません",
                        TJSNavigationFinishReason.NavigationError);
                }
                return HtUtil.GetSelectedOptionText(prefectureSelect);
            }
            set
            {
                // Comparing through the getter means a missing select throws the same exception
                // before the setter's own null check.
                if (Prefecture != value)
                {
                    HtmlElement prefectureSelect = PrefectureElement;
                    if (PrefectureElement == null)
                    {
                        throw new TJSNavigationException("都道府県を認識できません",
                            TJSNavigationFinishReason.NavigationError);
                    }
                    int i = HtUtil.FindSelectOptionIdx(prefectureSelect, value);
                    if (i < 0)
                    {
                        throw new TJSNavigationException("指定の都道府県は選択できません",
                            TJSNavigationFinishReason.NavigationError);
                    }
                    // The index is written as a string attribute (12 becomes "12"), and
                    // RaiseOnChange follows as a separate step for the new selection.
                    prefectureSelect.SetAttribute("selectedIndex", i.ToString());
                    //fuTodofukenShozai.onchange を呼ぶのはクリック等と違う。
                    HtUtil.RaiseOnChange(prefectureSelect);
                }
            }
        }
        /// <summary>
        /// Public so callers can reach the select directly; exceptions from the lookup are
        /// swallowed, and since only a non-null result is cached, a failed lookup is retried on the
        /// next access.
        /// </summary>
        public HtmlElement PrefectureElement
        {
            get
            {
                if (_prefectureElement == null)
                {
                    try
                    {
                        _prefectureElement = this.Form.GetElementsByTagName("select")["fuTodofukenShozai"];
                    }
                    catch
                    {
                    }
                }
                return _prefectureElement;
            }
        }

        private HtmlElement _chibanOrKaokuBangouElement;

        public string ChibanOrKaokuBangou
        {
            get { return HtUtil.GetAttrValue(ChibanOrKaokuBangouElement); }
            set
            {
                // value.Equals is called on the new value, so null throws NullReferenceException;
                // FillSeikyuuJikou rules out null and empty before reaching here. The setter
                // writes the value attribute, then raises onchange.
                if (!value.Equals(ChibanOrKaokuBangou))
                {
                    HtmlElement e = ChibanOrKaokuBangouElement;
                    HtUtil.SetAttrValue(e, value);
                    HtUtil.RaiseOnChange(e);
                }
            }
        }
        private HtmlElement ChibanOrKaokuBangouElement
        {
            get
            {
                if (_chibanOrKaokuBangouElement == null)
                {
                    _chibanOrKaokuBangouElement = GetSingleInputElementByName("fuSearchForm.chibanKaoku");
                }
                return _chibanOrKaokuBangouElement;
            }
        }

        #region チェックボックスのプロパティ

        /// <summary>
        /// Six checkboxes, one per request type, each cached by name on first lookup in the same
        /// way as HeisaElement.
        /// </summary>
        private HtmlElement _seikyuTypeAllElement;
        private HtmlElement _seikyuTypeShoyushaElement;
        private HtmlElement _seikyuTypeChizuElement;
        private HtmlElement _seikyuTypeShozaiElement;
        private HtmlElement _seikyuTypeChiekiElement;
        private HtmlElement _seikyuTypeZumenElement;

        public bool SeikyuTypeAll
        {
            get { return HtUtil.GetElementChecked(SeikyuTypeAllElement); }
            set
            {
                if (value != SeikyuTypeAll)
                {
                    // These setters only click and never set checked themselves, so they rely on
                    // the click flipping the box; the getter comparison makes each call a no-op
                    // when the state already matches.
                    HtUtil.ClickOrOnClick(SeikyuTypeAllElement);
                }
            }
        }
        private HtmlElement SeikyuTypeAllElement
        {
            get
            {
                if (_seikyuTypeAllElement == null)
                {
                    _seikyuTypeAllElement = GetSingleInputElementByName("fuSearchForm.seikyuTypeAll");
                }
                return _seikyuTypeAllElement;
            }
        }
        public bool SeikyuTypeShoyusha
        {
            get { return HtUtil.GetElementChecked(SeikyuTypeShoyushaElement); }
            set
            {
                if (value != SeikyuTypeShoyusha)
                {
                    HtUtil.ClickOrOnClick(SeikyuTypeShoyushaElement);
                }
            }
        }
        private HtmlElement SeikyuTypeShoyushaElement
        {
            get
            {
                if (_seikyuTypeShoyushaElement == null)
                {
                    _seikyuTypeShoyushaElement = GetSingleInputElementByName("fuSearchForm.seikyuTypeShoyusha");
                }
                return _seikyuTypeShoyushaElement;
            }
        }
        public bool SeikyuTypeChizu
        {
            get { return HtUtil.GetElementChecked(SeikyuTypeChizuElement); }
            set
            {
                if (value != SeikyuTypeChizu)
                {
                    HtUtil.ClickOrOnClick(SeikyuTypeChizuElement);
                }
            }
        }
        private HtmlElement SeikyuTypeChizuElement
        {
            get
            {
                if (_seikyuTypeChizuElement == null)
                {
                    _seikyuTypeChizuElement = GetSingleInputElementByName("fuSearchForm.seikyuTypeChizu");
                }
                return _seikyuTypeChizuElement;
            }
        }
        public bool SeikyuTypeShozai
        {
            get { return HtUtil.GetElementChecked(SeikyuTypeShozaiElement); }
            set
            {
                if (value != SeikyuTypeShozai)
                {
                    HtUtil.ClickOrOnClick(SeikyuTypeShozaiElement);
                }
            }
        }
        private HtmlElement SeikyuTypeShozaiElement
        {
            get
            {
                if (_seikyuTypeShozaiElement == null)
                {
                    _seikyuTypeShozaiElement = GetSingleInputElementByName("fuSearchForm.seikyuTypeShozai");
                }
                return _seikyuTypeShozaiElement;
            }
        }
        public bool SeikyuTypeChieki
        {
            get { return HtUtil.GetElementChecked(SeikyuTypeChiekiElement); }
            set
            {
                if (value != SeikyuTypeChieki)
                {
                    HtUtil.ClickOrOnClick(SeikyuTypeChiekiElement);
                }
            }
        }
        private HtmlElement SeikyuTypeChiekiElement
        {
            get
            {
                if (_seikyuTypeChiekiElement == null)
                {
                    _seikyuTypeChiekiElement = GetSingleInputElementByName("fuSearchForm.seikyuTypeChieki");
                }
                return _seikyuTypeChiekiElement;
            }
        }
        public bool SeikyuTypeZumen
        {
            get { return HtUtil.GetElementChecked(SeikyuTypeZumenElement); }
            set
            {
                if (value != SeikyuTypeZumen)
                {
                    HtUtil.ClickOrOnClick(SeikyuTypeZumenElement);
                }
            }
        }
        private HtmlElement SeikyuTypeZumenElement
        {
            get
            {
                if (_seikyuTypeZumenElement == null)
                {
                    _seikyuTypeZumenElement = GetSingleInputElementByName("fuSearchForm.seikyuTypeZumen");
                }
                return _seikyuTypeZumenElement;
            }
        }

        #endregion

        /// <summary>
        /// The getter picks the first checked box in the order All, Shoyusha, Chizu, Shozai,
        /// Chieki, Zumen and switches the others off through their setters, so reading it can
        /// change the page. For example, with Chizu and Zumen both on, it returns Chizu and clicks
        /// Zumen off. With none checked it throws.
        /// </summary>
        public TJSFudousanSeikyuuSyurui SeikyuuSyurui
        {
            get
            {
                //チェックボックスのグループを解除する方法が不明(readonlyも無効)なため
                //プロパティアクセスするたびに他チェックボックスを解除する

                if (SeikyuTypeAll == true)
                {
                    SeikyuTypeShoyusha = false;
                    SeikyuTypeChizu = false;
                    SeikyuTypeShozai = false;
                    SeikyuTypeChieki = false;
                    SeikyuTypeZumen = false;
                    return TJSFudousanSeikyuuSyurui.ZenbuJikou;
                }
                if (SeikyuTypeShoyusha == true)
                {
                    SeikyuTypeAll = false;
                    SeikyuTypeChizu = false;
                    SeikyuTypeShozai = false;
                    SeikyuTypeChieki = false;
                    SeikyuTypeZumen = false;
                    return TJSFudousanSeikyuuSyurui.SyoyuusyaJikou;
                }
                if (SeikyuTypeChizu == true)
                {
                    SeikyuTypeAll = false;
                    SeikyuTypeShoyusha = false;
                    SeikyuTypeShozai = false;
                    SeikyuTypeChieki = false;
                    SeikyuTypeZumen = false;
                    return TJSFudousanSeikyuuSyurui.Chizu;
                }
                if (SeikyuTypeShozai == true)
                {
                    SeikyuTypeAll = false;
                    SeikyuTypeShoyusha = false;
                    SeikyuTypeChizu = false;
                    SeikyuTypeChieki = false;
                    SeikyuTypeZumen = false;
                    return TJSFudousanSeikyuuSyurui.Syozaizu;
                }
                if (SeikyuTypeChieki == true)
                {
                    SeikyuTypeAll = false;
                    SeikyuTypeShoyusha = false;
                    SeikyuTypeChizu = false;
                    SeikyuTypeShozai = false;
                    SeikyuTypeZumen = false;
                    return TJSFudousanSeikyuuSyurui.ChiekikenZumen;
                }
                if (SeikyuTypeZumen == true)
                {
                    SeikyuTypeAll = false;
                    SeikyuTypeShoyusha = false;
                    SeikyuTypeChizu = false;
                    SeikyuTypeShozai = false;
                    SeikyuTypeChieki = false;
                    return TJSFudousanSeikyuuSyurui.TatemonoZumen;
                }
                SeikyuTypeAll = false;
                SeikyuTypeShoyusha = false;
                SeikyuTypeChizu = false;
                SeikyuTypeShozai = false;
                SeikyuTypeChieki = false;
                SeikyuTypeZumen = false;
                throw new TJSNavigationException("認識できない種類です", TJSNavigationFinishReason.NavigationError);
            }
            set
            {
                // The getter runs first, so this comparison may already uncheck extra boxes, and
                // from a state with no box checked it throws before any assignment happens.
                if (value == SeikyuuSyurui)
                {
                    return;
                }
                // All six are cleared before one is set, so only the box chosen by the switch
                // below is switched on by this setter.
                SeikyuTypeAll = false;
                SeikyuTypeShoyusha = false;
                SeikyuTypeChizu = false;
                SeikyuTypeShozai = false;
                SeikyuTypeChieki = false;
                SeikyuTypeZumen = false;

                switch (value)
                {
                    case TJSFudousanSeikyuuSyurui.ZenbuJikou:
                        SeikyuTypeAll = true;
                        break;
                    case TJSFudousanSeikyuuSyurui.SyoyuusyaJikou:
                        SeikyuTypeShoyusha = true;
                        break;
                    case TJSFudousanSeikyuuSyurui.Chizu:
                        SeikyuTypeChizu = true;
                        break;
                    case TJSFudousanSeikyuuSyurui.Syozaizu:
                        SeikyuTypeShozai = true;
                        break;
                    case TJSFudousanSeikyuuSyurui.ChiekikenZumen:
                        SeikyuTypeChieki = true;
                        break;
                    case TJSFudousanSeikyuuSyurui.TatemonoZumen:
                        SeikyuTypeZumen = true;
                        break;
                    // An unknown value throws after the boxes were already cleared, leaving none
                    // checked.
                    default:
                        throw new TJSNavigationException("設定対象が見つかりません", 
                            TJSNavigationFinishReason.NavigationError);
                }
            }
        }

        #region ラジオボタンのプロパティ

        /// <summary>
        /// The group is read as index 0 NO_SHUDAN, 1 Yes, 2 No: the getter tests 1, then 2, and
        /// falls back to NO_SHUDAN. The setter picks the radio the same way and only clicks it,
        /// without setting checked first as SeikyuMethod and Syubetsu do.
        /// </summary>
        public TJSKyoutanSeikyuu Kyoutan
        {
            get
            {
                HtmlElementCollection kyoutanElems = HtUtil.GetInputElements(this.Form).GetElementsByName("fuSearchForm.kyodoTanpo");
                if (kyoutanElems.Count < 2)
                {
                    //想定する要素集合が見つからなかった
                    throw new TJSNavigationException("共同担保目録を認識できません",
                        TJSNavigationFinishReason.NavigationError);
                }

                //ラジオボタンの指し示す方があっているのか?
                return (HtUtil.GetElementChecked(kyoutanElems[1]) == true) ? TJSKyoutanSeikyuu.Yes :
                    (HtUtil.GetElementChecked(kyoutanElems[2]) == true) ? TJSKyoutanSeikyuu.No : TJSKyoutanSeikyuu.NO_SHUDAN;
            }
            set
            {
                if (value != Kyoutan)
                {
                    HtmlElementCollection kyoutanElems = HtUtil.GetInputElements(this.Form).GetElementsByName("fuSearchForm.kyodoTanpo");
                    if (kyoutanElems.Count < 2)
                    {
                        //想定する要素集合が見つからなかった
                        throw new TJSNavigationException("共同担保目録を認識できません",
                            TJSNavigationFinishReason.NavigationError);
                    }
                    //操作対象のラジオボタンが返ってくることを期待
                    HtmlElement target = (value == TJSKyoutanSeikyuu.NO_SHUDAN) ?
                        kyoutanElems[0] :
                        (value == TJSKyoutanSeikyuu.Yes) ?
                        kyoutanElems[1] : kyoutanElems[2];
                    HtUtil.ClickOrOnClick(target);
                }
            }
        }

        /// <summary>
        /// Same index layout and click-only setter as Kyoutan, applied to the fuSearchForm.shintaku
        /// group.
        /// </summary>
        public TJSShintakuSeikyuu Shintaku
        {
            get
            {
                HtmlElementCollection shintakuElems = HtUtil.GetInputElements(this.Form).GetElementsByName("fuSearchForm.shintaku");
                if (shintakuElems.Count < 2)
                {
                    //想定する要素集合が見つからなかった
                    throw new TJSNavigationException("信託目録を認識できません",
                        TJSNavigationFinishReason.NavigationError);
                }

                //ラジオボタンの指し示す方があっているのか?
                return (HtUtil.GetElementChecked(shintakuElems[1]) == true) ? TJSShintakuSeikyuu.Yes :
                    (HtUtil.GetElementChecked(shintakuElems[2]) == true) ? TJSShintakuSeikyuu.No : TJSShintakuSeikyuu.NO_SHUDAN;
            }
            set
            {
                if (value != Shintaku)
                {
                    HtmlElementCollection shintakuElems = HtUtil.GetInputElements(this.Form).GetElementsByName("fuSearchForm.shintaku");
                    if (shintakuElems.Count < 2)
                    {
                        //想定する要素集合が見つからなかった
                        throw new TJSNavigationException("信託目録を認識できません",
                            TJSNavigationFinishReason.NavigationError);
                    }
                    //操作対象のラジオボタンが返ってくることを期待
                    HtmlElement target = (value == TJSShintakuSeikyuu.NO_SHUDAN) ?
                        shintakuElems[0] :
                        (value == TJSShintakuSeikyuu.Yes) ?
                        shintakuElems[1] : shintakuElems[2];
                    HtUtil.ClickOrOnClick(target);

                }
            }
        }
        #endregion
    }
}
