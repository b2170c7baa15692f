/*
 * Runs the commercial-service request confirmation form inside an embedded browser page. Init
 * injects script that disables the page's btnForward functions, and hooks the 請求 button, so Init
 * must be called before the button is used. On click, the cells of the one checked row become
 * name/value pairs keyed by each cell's class. When the injected lglbtnForward returns true, these
 * pairs go to the owning page object.
 */
using System;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// 商業サービス請求確認アコーディオンフォーム
    /// </summary>
    class TJWSyogyoKakuninForm : TJWFormBase
    {
        /// <summary>
        /// Page object that receives the collected row values once a request goes ahead.
        /// </summary>
        TJWdSyogyoSeikyuuKakuninPage _page;

        public TJWSyogyoKakuninForm(HtmlElement form, TJWdSyogyoSeikyuuKakuninPage page)
            : base(form)
        {
            _page = page;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Replacing these page functions makes the page's own forward buttons do nothing, or
            // show a notice, instead of navigating.
            AddScript("function btnForward() { return false; }");
            AddScript("function btnForward2() { window.confirm('この機能は使用できません'); return false; }");

            // Returns true only when chkSelSeikyu() is truthy, after calling submitSeikyu(); the
            // click handler relies on this result.
            AddScript("function lglbtnForward(){if(chkSelSeikyu()){submitSeikyu(); return true;}else{return false}}");
            HtmlElement submit = GetSubmitButton();
            submit.Click += new HtmlElementEventHandler(OnClickSubmit);
        }

        /// <summary>
        /// 請求ボタンが押された時の処理
        /// </summary>
        private void OnClickSubmit(object sender, HtmlElementEventArgs e)
        {
            // Counts checked rows; a second one aborts, so keys always end in "_1".
            int dataCount = 0;
            System.Collections.Specialized.NameValueCollection values = new System.Collections.Specialized.NameValueCollection();
            foreach (HtmlElement ipt in HtUtil.GetInputElements(Form))
            {
                string name = ipt.Name;
                if (name == "checkedList" && HtUtil.GetAttrValue(ipt) == "true")
                {
                    if (dataCount > 0)
                    {
                        // Returns before running any script, so nothing is submitted when more
                        // than one row is checked.
                        MessageBox.Show("請求できる情報は1つだけです");
                        return;
                    }
                    dataCount++;

                    // Treats the checkbox's grandparent as its table row and reads that row's TD
                    // cells.
                    HtmlElement parTr = ipt.Parent.Parent;
                    foreach (HtmlElement td in parTr.GetElementsByTagName("TD"))
                    {
                        string html = td.OuterHtml;
                        int propBegin = html.IndexOf("class=");
                        if (propBegin >= 0)
                        {
                            // Example: in <TD class=kaisha>A B</TD> the first space after "class="
                            // is inside the text, giving "kaisha>A".
                            int propEnd = html.IndexOf(" ", propBegin + 6);
                            if (propEnd == -1)
                            {
                                // With no space at all, the value ends at the tag's closing ">",
                                // e.g. "kaisha" from <TD class=kaisha>X</TD>.
                                propEnd = html.IndexOf(">", propBegin + 6);
                            }
                            string prop = html.Substring(propBegin + 6, propEnd - propBegin - 6);
                            // Cuts at ">" to handle the case where the space search ran past the
                            // end of the tag.
                            propEnd = prop.IndexOf(">");
                            if (propEnd >= 0)
                            {
                                prop = prop.Substring(0, propEnd);
                            }
                            if (!string.IsNullOrEmpty(prop))
                            {
                                values.Add(prop + "_" + dataCount.ToString(), td.InnerText);
                            }
                        }
                    }
                }
            }
            if (ExecScript("lglbtnForward"))
            {
                _page.DoKakuteiHojin(values);
            }
        }

        /// <summary>
        /// 照会番号の要素を取得。
        /// </summary>
        /// <returns>照会番号の要素。</returns>
        public HtmlElement GetShokaiBangoElement()
        {
            return HtUtil.GetInputElements(Form)["shShokaiBango"];
        }

        /// <summary>
        /// 請求ボタンの要素を取得。
        /// </summary>
        /// <returns>請求ボタンの要素。</returns>
        public HtmlElement GetSubmitButton()
        {
            return HtUtil.GetButtonElement(Form.Document, "請求");
        }
    }
}
