/*
 * Wraps a confirmation form in the embedded browser so code can read it and drive its dialogs.
 * Lookups find the submit button, a count select and first-row inputs by fixed names.
 * GetKakuninFormData gathers first-row inputs and table cells into one NameValueCollection.
 * SelectHeisa and SelectJiken each open a list dialog from the first row and pump messages until
 * it has loaded. Each then closes the dialog, picks its only entry, or leaves it open for the
 * user.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// Every member works on the live DOM through the Form and Document from TJWFormBase, so each
    /// call reflects the page at that moment; the page object is kept only to pump messages while a
    /// dialog loads.
    /// </summary>
    class TJWFudousanKakuninForm : TJWFormBase
    {

        private TJWdFudousanSeikyuuKakuninPage _page;
        public TJWFudousanKakuninForm(HtmlElement form, TJWdFudousanSeikyuuKakuninPage page)
            : base(form)
        {
            _page = page;
        }

        /// <summary>
        /// The constructor does not run this, so btnForward2 keeps the page's own definition until
        /// the caller invokes Init; the added function shows a confirm box and returns false.
        /// </summary>
        public void Init()
        {
            //戻るボタンのスクリプトを「利用できない」に設定
            AddScript("function btnForward2() { window.confirm('この機能は使用できません'); return false; }");
        }


        public HtmlElement GetSubmitButton()
        {
            return HtUtil.GetButtonElement(Form.Document, "請求");
        }

        public HtmlElement GetSelectTusuElement()
        {
            HtmlElementCollection selects = Form.GetElementsByTagName("select");
            return selects["tsusuSelect_1"];
        }

        public HtmlElement GetSentakuCheckBoxElement()
        {
            HtmlElementCollection inputs = HtUtil.GetInputElements(Form);
            // Only the first row's checkbox is addressed; SelectHeisa and SelectJiken start from
            // this element and climb two parents to reach that row.
            return inputs["sentaku_1"];
        }

        public HtmlElement GetShokaiBangoElement()
        {
            return HtUtil.GetInputElements(Form)["shokaiBango"];
        }

        /// <summary>
        /// Builds one collection from two sources: named inputs whose id contains "_1", keyed by
        /// name, then cells of the fudosanIchiranTbl table whose id contains "_1", keyed by id.
        /// </summary>
        public NameValueCollection GetKakuninFormData()
        {
            NameValueCollection nameValueCollection = new NameValueCollection();
            HtmlElementCollection inputCollection = HtUtil.GetInputElements(Form);
            //#reqfStatusForm以下の要素をコピーする
            string name, id, value;
            foreach (HtmlElement e in inputCollection)
            {
                name = e.Name;
                id = e.Id;
                // IndexOf("_1") <= 0 rejects ids without "_1" and also ids that begin with it:
                // "sentaku_1" passes with index 7, while "_1x" gives 0 and is skipped.
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(id) || id.IndexOf("_1") <= 0)
                {
                    //_1を含まない要素は処理対象外
                    continue;
                }
                //valueプロパティ
                value = HtUtil.GetAttrValue(e);
                if (value == null)
                {
                    //チェックしているのに: value="" であっても、value属性を持たない場合がある
                    value = string.Empty;
                }
                // Add appends rather than replaces, so two inputs with the same name end up under
                // one key, and reading that key by name returns their values joined with commas.
                nameValueCollection.Add(name, value);
            }
            //不動産一覧テーブルのTD要素のinnerText
            HtmlElement ichiranTable = Form.GetElementsByTagName("TABLE")["fudosanIchiranTbl"];
            string cellId, cellText;
            foreach (HtmlElement td in ichiranTable.GetElementsByTagName("TD"))
            {
                cellId = td.Id;
                if (string.IsNullOrEmpty(cellId) || cellId.IndexOf("_1") <= 0)
                {
                    //_1を含まない要素は処理対象外
                    continue;
                }
                //innerTextプロパティ
                cellText = td.InnerText;
                if (cellText == null)
                {
                    cellText = string.Empty;
                }
                nameValueCollection.Add(cellId, cellText);
            }
            return nameValueCollection;
        }

        /// <summary>
        /// Returns true when there is nothing to do (no heisa_1 box, or its cell already shows
        /// "済"), when the dialog reports no match and is closed, or when its only row is picked.
        /// Returns false when the list needs a human choice, and throws TJSNavigationException when
        /// the dialog shows an error.
        /// </summary>
        public bool SelectHeisa()
        {
            // Parent.Parent of sentaku_1 is taken as the row; this line sits outside the try, so a
            // missing sentaku_1 throws here instead of yielding true. Any exception from the
            // lookup below is swallowed and leaves the box null, which ends in return true.
            HtmlElement parent = this.GetSentakuCheckBoxElement().Parent.Parent;
            HtmlElement heisaCheckBox = null;
            try
            {
                heisaCheckBox = HtUtil.GetInputElements(parent)["heisa_1"];
            }
            catch
            {
            }

            if (heisaCheckBox != null && (heisaCheckBox.Parent.InnerText ?? string.Empty).IndexOf("済") < 0)
            {
                //出力有りを表示するためには表示ボタンをクリックしないといけない
                HtUtil.ClickOrOnClick(heisaCheckBox);
                HtmlElement heisaListDialog = Document.GetElementById("heisaListDialog");
                // No count or time limit: the loop ends only once "データ取得中" is gone from the
                // dialog's HTML, each pass handing control to DoPump.
                while (heisaListDialog.InnerHtml.IndexOf("データ取得中") >= 0)
                {
                    _page.DoPump();
                }

                HtmlElement errMsgArea = heisaListDialog.GetElementsByTagName("DIV")["hsDlgErrMsgArea"];
                //エラーらしき場合の処理
                if (errMsgArea != null && errMsgArea.OuterHtml.IndexOf("CErrMsgDsp") >= 0)
                {
                    throw new TJSNavigationException("閉鎖物件が取得できません",
                        TJSNavigationFinishReason.SeikyuuError);
                }

                //一致データがないなどの場合の処理
                HtmlElement guideArea = heisaListDialog.GetElementsByTagName("DIV")["hsDlgGuideArea"];
                // A shown guide area (GDispBlock in its markup) is treated as a no-choice result:
                // OK is clicked and the pump runs once before reporting success.
                if (guideArea.OuterHtml.IndexOf("GDispBlock") >= 0)
                {
                    HtmlElement okButton = HtUtil.GetInputElements(heisaListDialog)["hsDlgBtnOk"];
                    HtUtil.ClickOrOnClick(okButton);
                    _page.DoPump();
                    return true;
                }

                //１件のみの場合は自動的に選択する
                guideArea = heisaListDialog.GetElementsByTagName("DIV")["hsDlgIchiranArea"];
                if (guideArea.OuterHtml.IndexOf("GDispBlock") >= 0)
                {
                    HtmlElement listTab = heisaListDialog.GetElementsByTagName("TABLE")["heisaListTbl"];
                    HtmlElementCollection tabRows = listTab.GetElementsByTagName("TR");
                    // Every TR is counted, so a table holding a header row plus one data row gives
                    // 2 and falls through to false.
                    if (tabRows.Count == 1)
                    {
                        HtmlElement radio = HtUtil.GetInputElements(listTab)[0];
                        HtUtil.SetElementChecked(radio, true);
                        HtUtil.ClickOrOnClick(radio);
                        _page.DoPump();
                        HtmlElement okButton = HtUtil.GetInputElements(heisaListDialog)["hsDlgBtnOk"];
                        HtUtil.ClickOrOnClick(okButton);
                        _page.DoPump();
                        return true;
                    }
                }
                // Reached when the list shows zero or several rows, or when neither area is marked
                // shown; the dialog is left open.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same flow as SelectHeisa, using jiken_1, jikenListDialog and the jkDlg ids, and
        /// differing only in the error message thrown.
        /// </summary>
        public bool SelectJiken()
        {
            HtmlElement parent = this.GetSentakuCheckBoxElement().Parent.Parent;
            HtmlElement jikenCheckBox = null;
            try
            {
                jikenCheckBox = HtUtil.GetInputElements(parent)["jiken_1"];
            }
            catch
            {
            }

            if (jikenCheckBox != null && (jikenCheckBox.Parent.InnerText ?? string.Empty).IndexOf("済") < 0)
            {
                //出力有りを表示するためには表示ボタンをクリックしないといけない
                HtUtil.ClickOrOnClick(jikenCheckBox);
                HtmlElement jikenListDialog = Document.GetElementById("jikenListDialog");
                while (jikenListDialog.InnerHtml.IndexOf("データ取得中") >= 0)
                {
                    _page.DoPump();
                }

                HtmlElement errMsgArea = jikenListDialog.GetElementsByTagName("DIV")["jkDlgErrMsgArea"];
                //エラーらしき場合の処理
                if (errMsgArea != null && errMsgArea.OuterHtml.IndexOf("CErrMsgDsp") >= 0)
                {
                    throw new TJSNavigationException("事件が取得できません",
                        TJSNavigationFinishReason.SeikyuuError);
                }

                //一致データがないなどの場合の処理
                HtmlElement guideArea = jikenListDialog.GetElementsByTagName("DIV")["jkDlgGuideArea"];
                if (guideArea.OuterHtml.IndexOf("GDispBlock") >= 0)
                {
                    HtmlElement okButton = HtUtil.GetInputElements(jikenListDialog)["jkDlgBtnOk"];
                    HtUtil.ClickOrOnClick(okButton);
                    _page.DoPump();
                    return true;
                }

                //１件のみの場合は自動的に選択する
                guideArea = jikenListDialog.GetElementsByTagName("DIV")["jkDlgIchiranArea"];
                if (guideArea.OuterHtml.IndexOf("GDispBlock") >= 0)
                {
                    HtmlElement listTab = jikenListDialog.GetElementsByTagName("TABLE")["jikenListTbl"];
                    HtmlElementCollection tabRows = listTab.GetElementsByTagName("TR");
                    if (tabRows.Count == 1)
                    {
                        HtmlElement radio = HtUtil.GetInputElements(listTab)[0];
                        HtUtil.SetElementChecked(radio, true);
                        HtUtil.ClickOrOnClick(radio);
                        _page.DoPump();
                        HtmlElement okButton = HtUtil.GetInputElements(jikenListDialog)["jkDlgBtnOk"];
                        HtUtil.ClickOrOnClick(okButton);
                        _page.DoPump();
                        return true;
                    }
                }
                return false;
            }
            return true;

        }
    }
}
