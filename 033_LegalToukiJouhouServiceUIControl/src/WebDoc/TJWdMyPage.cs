/*
 * Drives the "my page" screen shown in an embedded browser control. It recognizes the page by its
 * title and turns navigation command types into page actions: filling a search form on one tab,
 * checking a request row and returning a click command for the submit button, clicking a row's
 * detail button, or returning a click on the user-settings anchor. Tabs are switched by clicking
 * anchors whose href contains a tab id, followed by DoPump, which raises the PumpMessage event.
 * The nested MyPageForm finds the row that matches the given request data and reloads until its
 * status settles. It then posts the form and writes the returned PDF into the temp directory. Data
 * passed to DoKakuteiBukken is stored and announced through an event so a handler can read it
 * back.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using System.Web;

using JalsaLia.Util.IO;
using Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// マイページ
    /// </summary>
    class TJWdMyPage : TJWdPageBase, ITJSWebDocMyPage
    {
        /// <summary>
        /// Title text passed to the base class matcher; a page whose HTML title matches this is
        /// treated as the my page.
        /// </summary>
        private const string PageTitle = "マイページ";

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~TJWdMyPage()
        {
        } // デストラクタ

        /// <summary>
        /// Static so a caller can test a title before any instance exists; the matching rule itself
        /// lives in the base class overload.
        /// </summary>
        public static bool IsMatchTitle(string htmlTitle)
        {
            return IsMatchTitle(htmlTitle, PageTitle);
        }

        public TJWdMyPage()
            : base(TJSWebDocType.TJWdMyPage)
        {
        }

        /// <summary>
        /// このページ以降(現在も含めて)のページ遷移用TJSCmdを取得する
        /// </summary>
        /// <param name="args">forward用の引数(任意の値)</param>
        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            // Each handled case either returns a command, throws, or (the search case) breaks.
            // Breaking and any unhandled command type both end up in the base implementation.
            switch (cmdType)
            {
                // Fills the search conditions in place and then breaks, so the base class chooses
                // the command that follows.
                case TJSCmdType.MoveToSeikyuuJikouKakunin:
                    if (args == null)
                    {
                        throw new TJSNavigationException("検索条件が指定されていません", TJSNavigationFinishReason.NavigationError);
                    }
                    FudousanNaviCondition kensakuJoken;
                    try
                    {
                        // A direct cast, so args of any other type throw InvalidCastException,
                        // which is rethrown as a navigation error with the original as inner
                        // exception.
                        kensakuJoken = (FudousanNaviCondition)args;
                    }
                    catch (Exception ex)
                    {
                        throw new TJSNavigationException("検索条件が設定できませんでした", TJSNavigationFinishReason.NavigationError, ex);
                    }
                    // The tab is selected before the form lookup because the form is then found by
                    // element id on the live document.
                    SelectTab(MyPageTabType.Fudousan);
                    TJWMyPageFudousanForm fudousanForm = GetFudousanForm(MyPageTabType.Fudousan);
                    if (fudousanForm == null)
                    {
                        // 検索条件フォームが認識できない
                        throw new TJSNavigationException("検索条件フォームが見つかりません", TJSNavigationFinishReason.NavigationError);
                    }
                    fudousanForm.FillSeikyuuJikou(kensakuJoken);
                    break;
                // Checks the row that matches the request data and returns a click command for the
                // submit button; the click itself is run later by whoever executes the command.
                case TJSCmdType.SubmitSeikyuu:
                    if (args == null)
                    {
                        throw new TJSNavigationException("請求済みデータが指定されていません", TJSNavigationFinishReason.NavigationError);
                    }
                    NameValueCollection seikyuData;
                    try
                    {
                        seikyuData = (NameValueCollection)args;
                    }
                    catch (Exception ex)
                    {
                        throw new TJSNavigationException("請求済みデータが設定できませんでした", TJSNavigationFinishReason.NavigationError, ex);
                    }
                    SelectTab(MyPageTabType.MyPage);
                    // The request data decides which row the form wrapper matches; a page without
                    // a form with id "myPageForm" gives null here.
                    MyPageForm myPageForm = GetMyPageForm(seikyuData);
                    if (myPageForm == null)
                    {
                        // マイページフォームが認識できない
                        throw new TJSNavigationException("マイページフォームが見つかりません", TJSNavigationFinishReason.NavigationError);
                    }
                    HtmlElement ck = myPageForm.TergetCheckBoxElement;
                    if (ck == null)
                    {
                        throw new TJSNavigationException("請求対象が見つかりません", TJSNavigationFinishReason.NavigationError);
                    }
                    // The checkbox is set only when it is unchecked, so a row that is already
                    // checked is left unchanged.
                    if (!HtUtil.GetElementChecked(ck))
                    {
                        HtUtil.SetElementChecked(ck, true);
                    }
                    // The button is searched in the whole document that owns the form, not only
                    // inside the form element.
                    HtmlElement submit = myPageForm.GetSubmitButton();
                    if (submit == null)
                    {
                        throw new TJSNavigationException("請求ボタンが認識できません", TJSNavigationFinishReason.NavigationError);
                    }
                    return new TJCmdClickOrOnClick(submit);

                // Clicks the matched row's detail button and pumps messages so the page can react,
                // then always throws a navigation error; this case never returns a command.
                case TJSCmdType.MoveToError:
                    if (args == null)
                    {
                        throw new TJSNavigationException("請求済みデータが指定されていません", TJSNavigationFinishReason.NavigationError);
                    }
                    NameValueCollection seikyuData2;
                    try
                    {
                        seikyuData2 = (NameValueCollection)args;
                    }
                    catch (Exception ex)
                    {
                        throw new TJSNavigationException("請求済みデータが設定できませんでした", TJSNavigationFinishReason.NavigationError, ex);
                    }
                    SelectTab(MyPageTabType.MyPage);
                    MyPageForm myPageForm2 = GetMyPageForm(seikyuData2);
                    if (myPageForm2 == null)
                    {
                        // マイページフォームが認識できない
                        throw new TJSNavigationException("マイページフォームが見つかりません", TJSNavigationFinishReason.NavigationError);
                    }
                    HtmlElement shousai = myPageForm2.GetTargetErrorButton();
                    if (shousai == null)
                    {
                        throw new TJSNavigationException("詳細ボタンが認識できません", TJSNavigationFinishReason.NavigationError);
                    }
                    HtUtil.RaiseOnClick(shousai);
                    DoPump();
                    throw new TJSNavigationException("エラーが発生しました", TJSNavigationFinishReason.NavigationError);

                // Needs no args; the anchor is found by its visible text rather than by id.
                case TJSCmdType.MoveToUserConfig:
                    HtmlElement anchor = GetUserConfigAnchorElement();
                    if (anchor == null)
                    {
                        throw new TJSNavigationException("利用者情報の変更アンカーが認識できません", TJSNavigationFinishReason.NavigationError);
                    }
                    return new TJCmdClickOrOnClick(anchor);
            }
            return base.GetCmd(cmdType, args);
        }


        /// <summary>
        /// 利用者情報の変更アンカー要素を取得する
        /// </summary>
        /// <returns>不明の場合null</returns>
        private HtmlElement GetUserConfigAnchorElement()
        {
            // Returns the first anchor with a non-empty href whose inner text contains both
            // "利用者情報" and "変更", in either order; anchors without text are skipped.
            foreach (HtmlElement tag in HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                string href = HtUtil.GetAttrHRef(tag);
                if (!string.IsNullOrEmpty(href))
                {
                    string text = tag.InnerText;
                    if (!string.IsNullOrEmpty(text))
                    {
                        if (text.IndexOf("利用者情報") >= 0 && text.IndexOf("変更") >= 0)
                        {
                            return tag;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a tab to the element id of its tab anchor target; a value outside the four handled
        /// cases yields an empty string.
        /// </summary>
        private static string GetTabID(MyPageTabType tab)
        {
            string id = String.Empty;
            switch (tab)
            {
                case MyPageTabType.Fudousan:
                    id = "tabsFudosan";
                    break;
                case MyPageTabType.MyPage:
                    id = "tabsMyPage";
                    break;
                case MyPageTabType.ShogyoGaiyo:
                    id = "tabsShogyoGaiyo";
                    break;
                case MyPageTabType.ShogyoHojin:
                    id = "tabsShogyoHojin";
                    break;
            }
            return id;
        }

        /// <summary>
        /// Maps a tab to the id of its input form, looked up later with GetElementById in
        /// FindInputForm; unhandled values give an empty string.
        /// </summary>
        private static string GetFormID(MyPageTabType tab)
        {
            string id = String.Empty;
            switch (tab)
            {
                case MyPageTabType.Fudousan:
                    id = "fudosanForm";
                    break;
                case MyPageTabType.MyPage:
                    id = "myPageForm";
                    break;
                case MyPageTabType.ShogyoGaiyo:
                    id = "shShogyoForm";
                    break;
                case MyPageTabType.ShogyoHojin:
                    id = "sgShogyoForm";
                    break;
            }
            return id;
        }

        /// <summary>
        /// Pumps first so pending page work is processed, then clicks the first anchor whose href
        /// contains "#" plus the tab id, for example "#tabsMyPage", and pumps again. If no anchor
        /// matches, nothing is clicked and no error is raised.
        /// </summary>
        public void SelectTab(MyPageTabType tab)
        {
            DoPump();
            string id = "#" + GetTabID(tab);
            foreach (HtmlElement tag in HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                string href = HtUtil.GetAttrHRef(tag);
                if (!string.IsNullOrEmpty(href))
                {
                    if (href.Contains(id))
                    {
                        HtUtil.RaiseOnClick(tag);
                        DoPump();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the enum values in declaration order and returns the first tab whose element's
        /// outer HTML contains "active"; returns null when none does.
        /// </summary>
        public MyPageTabType? GetSelectedTab()
        {
            foreach (MyPageTabType tab in Enum.GetValues(typeof(MyPageTabType)))
            {
                HtmlElement target = FindTargetTab(tab);
                if (target.OuterHtml.IndexOf("active") >= 0)
                {
                    return tab;
                }
            }
            return null;
        }

        private HtmlElement FindTargetTab(MyPageTabType tab)
        {
            return this.HtmlDocument.GetElementById(GetTabID(tab));
        }

        /// <summary>
        /// Throws a navigation error rather than returning null when the form id is not present on
        /// the page.
        /// </summary>
        private TJWMyPageFudousanForm GetFudousanForm(MyPageTabType tab)
        {
            HtmlElement frmEle = FindInputForm(tab);
            if (frmEle == null)
            {
                throw new TJSNavigationException("入力フォームが見つかりません", TJSNavigationFinishReason.NavigationError);
            }

            return new TJWMyPageFudousanForm(frmEle, this);
        }

        private HtmlElement FindInputForm(MyPageTabType tab)
        {
            return this.HtmlDocument.GetElementById(GetFormID(tab));
        }

        /// <summary>
        /// Matches the form by the exact id "myPageForm", the same id GetFormID gives the MyPage
        /// tab, and wraps it together with the request data; returns null when no form has that id.
        /// </summary>
        private MyPageForm GetMyPageForm(NameValueCollection seikyuData)
        {
            foreach (HtmlElement element in this.HtmlDocument.Forms)
            {
                if ("myPageForm".Equals(element.Id))
                {
                    return new MyPageForm(element, this, seikyuData);
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps the my-page form element together with the request data that identifies one row.
        /// The matched checkbox and the IsSyogyo flag are both cached per instance.
        /// </summary>
        private class MyPageForm
        {
            private NameValueCollection _seikyuData;
            private HtmlElement _frm;
            private TJWdMyPage _page;

            /// <summary>
            /// Cache for the matched row's checkbox; GetSyutokuchu clears it so each status check
            /// finds the row again after a reload.
            /// </summary>
            private HtmlElement _target = null;

            /// <summary>
            /// Null until IsSyogyo is first read, then fixed for the lifetime of this object.
            /// </summary>
            private bool? _isSyogyo = null;

            public MyPageForm(HtmlElement frm, TJWdMyPage page, NameValueCollection seikyuData)
            {
                this._frm = frm;
                this._page = page;
                this._seikyuData = seikyuData;
            }

            public HtmlElement Form
            {
                get
                {
                    return this._frm;
                }
            }

            public bool IsSyogyo
            {
                get
                {
                    // Set to true when any key of the request data contains
                    // "colKaishahojinComNum". That choice decides which fields
                    // TergetCheckBoxElement builds its search text from.
                    if (_isSyogyo == null)
                    {
                        _isSyogyo = false;
                        foreach (string key in _seikyuData.AllKeys)
                        {
                            if (key.IndexOf("colKaishahojinComNum") >= 0)
                            {
                                _isSyogyo = true;
                                break;
                            }
                        }
                    }
                    return _isSyogyo.Value;
                }
            }

            /// <summary>
            /// Looks for a button labeled "請求" anywhere in the document that owns the form.
            /// </summary>
            public HtmlElement GetSubmitButton()
            {
                return HtUtil.GetButtonElement(_frm.Document, "請求");
            }

            /// <summary>
            /// Starts from the matched checkbox's grandparent element and returns the first button
            /// inside the first cell whose outer HTML mentions "myPageStatusColumn". Returns null
            /// when no row matches or no such button is found.
            /// </summary>
            public HtmlElement GetTargetErrorButton()
            {
                HtmlElement target = TergetCheckBoxElement;
                if (target == null)
                {
                    return null;
                }
                HtmlElementCollection cells = target.Parent.Parent.GetElementsByTagName("TD");
                foreach (HtmlElement td in cells)
                {
                    if (td.OuterHtml.IndexOf("myPageStatusColumn") > 0)
                    {
                        foreach (HtmlElement button in HtUtil.GetButtonElements(td))
                        {
                            return button;
                        }
                        // Stops after the first status cell even when that cell holds no button.
                        break;
                    }
                }
                return null;
            }

            /// <summary>
            /// Clicks the form's "myReloadButton" and pumps messages so the page can refresh before
            /// callers read its elements again.
            /// </summary>
            public void Refresh()
            {
                HtmlElement btn = HtUtil.GetButtonElements(this._frm)["myReloadButton"];
                HtUtil.ClickOrOnClick(btn);
                this._page.DoPump();
            }

            /// <summary>
            /// teikyoTokenのinput要素を取得する
            /// </summary>
            public HtmlElement GetTeikyoTokenElement()
            {
                // Takes the first input element named teikyoToken inside the form; GetFormData
                // posts its value.
                return HtUtil.GetInputElements(this._frm).GetElementsByName("teikyoToken")[0];
            }

            /// <summary>
            /// myPageSearchSelectのinput要素を取得する
            /// </summary>
            public HtmlElement GetMyPageSearchSelectElement()
            {
                return HtUtil.GetInputElements(this._frm).GetElementsByName("myPageSearchSelect")[0];
            }

            /// <summary>
            /// myPageActionIdのinput要素を取得する
            /// </summary>
            public HtmlElement GetMyPageActionIdElement()
            {
                return HtUtil.GetInputElements(this._frm).GetElementsByName("myPageActionId")[0];
            }

            /// <summary>
            /// myPageTable_siboriのselect要素を取得する
            /// </summary>
            public HtmlElement GetMyPageTableSiboriElement()
            {
                // Unlike the input getters above, this searches select elements inside the form.
                return this.Form.GetElementsByTagName("select").GetElementsByName("myPageTable_sibori")[0];
            }

            /// <summary>
            /// Builds a search string from the request data, then returns the first checkbox whose
            /// grandparent contains a TD whose trimmed text includes that string. In the IsSyogyo
            /// case, full-width parenthesized parts are removed, so "123（x）" becomes "123".
            /// Otherwise shozaiType_1 "A" and shozai_1 "B" give "A・B".
            /// </summary>
            public HtmlElement TergetCheckBoxElement
            {
                get
                {
                    if (this._seikyuData == null)
                    {
                        return null;
                    }
                    // Only a found checkbox is cached; after a miss the search runs again on the
                    // next read.
                    if (this._target == null)
                    {
                        string findStr;
                        if (this.IsSyogyo)
                        {
                            findStr = this._seikyuData["colKaishahojinComNum_1"];
                            findStr = Regex.Replace(findStr, "（[^）]*）", string.Empty);
                        }
                        else
                        {
                            findStr = this._seikyuData["shozaiType_1"] + "・" + this._seikyuData["shozai_1"];
                        }
                        findStr = findStr.Trim();
                        foreach (HtmlElement input in this.MyPageCheckBoxElements)
                        {
                            foreach (HtmlElement td in input.Parent.Parent.GetElementsByTagName("TD"))
                            {
                                if ((td.InnerText != null) && (td.InnerText.Trim().IndexOf(findStr) >= 0))
                                {
                                    this._target = input;
                                    return this._target;
                                }
                            }
                        }
                    }
                    return this._target;
                }
            }

            /// <summary>
            /// myPageCheckBoxのinput要素を取得する
            /// </summary>
            public HtmlElementCollection MyPageCheckBoxElements
            {
                get
                {
                    return HtUtil.GetInputElements(this._frm).GetElementsByName("myPageCheckBox");
                }
            }

            /// <summary>
            /// Collects the four fixed form fields plus the matched checkbox, each under its
            /// element name, and sends a missing value as an empty string. Throws when no row
            /// matches the request data.
            /// </summary>
            private NameValueCollection GetFormData()
            {
                NameValueCollection formData = new NameValueCollection();

                HtmlElement ele;
                string val;

                ele = GetTeikyoTokenElement();
                val = HtUtil.GetAttrValue(ele);
                if (val == null) { val = string.Empty; }
                formData.Add(ele.Name, val);

                ele = GetMyPageSearchSelectElement();
                val = HtUtil.GetAttrValue(ele);
                if (val == null) { val = string.Empty; }
                formData.Add(ele.Name, val);

                ele = GetMyPageActionIdElement();
                val = HtUtil.GetAttrValue(ele);
                if (val == null) { val = string.Empty; }
                formData.Add(ele.Name, val);

                ele = GetMyPageTableSiboriElement();
                val = HtUtil.GetAttrValue(ele);
                if (val == null) { val = string.Empty; }
                formData.Add(ele.Name, val);

                ele = TergetCheckBoxElement;
                if (ele == null)
                {
                    throw new Exception("請求対象が見つかりません");
                }
                val = HtUtil.GetAttrValue(ele);
                if (val == null) { val = string.Empty; }
                formData.Add(ele.Name, val);

                return formData;
            }

            /// <summary>
            /// Clears the cached row so it is found again on the current, possibly reloaded,
            /// document, then maps the text of the row's status cell to a reason.
            /// </summary>
            private TJSDownloadExceptionReason GetSyutokuchu()
            {
                this._target = null;
                HtmlElement target = TergetCheckBoxElement;
                if (target == null)
                {
                    return TJSDownloadExceptionReason.NotEntry;
                }
                HtmlElementCollection cells = target.Parent.Parent.GetElementsByTagName("TD");
                foreach (HtmlElement td in cells)
                {
                    if (td.OuterHtml.IndexOf("myPageStatusColumn") > 0 && td.InnerText != null)
                    {
                        // The order of these tests matters: "容量エラー" contains "エラー", so the
                        // capacity test has to run before the generic error test. A status cell
                        // containing none of the keywords breaks out of the loop and yields
                        // Unknown.
                        if (td.InnerText.IndexOf("取得中") >= 0)
                        {
                            return TJSDownloadExceptionReason.Getting;
                        }
                        if (td.InnerText.IndexOf("未請求") >= 0)
                        {
                            return TJSDownloadExceptionReason.Miseikyu;
                        }
                        if (td.InnerText.IndexOf("請求済") >= 0)
                        {
                            return TJSDownloadExceptionReason.Seikyuzumi;
                        }
                        if (td.InnerText.IndexOf("該当なし") >= 0)
                        {
                            return TJSDownloadExceptionReason.NotExist;
                        }
                        if (td.InnerText.IndexOf("容量エラー") >= 0)
                        {
                            return TJSDownloadExceptionReason.CapacityOver;
                        }
                        if (td.InnerText.IndexOf("エラー") >= 0)
                        {
                            return TJSDownloadExceptionReason.Error;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                return TJSDownloadExceptionReason.Unknown;
            }

            /// <summary>
            /// Reloads until the checkbox list is non-empty, checks the target row, then keeps
            /// reloading while its status is Unknown or Getting. The download proceeds only when
            /// the settled status is Seikyuzumi.
            /// </summary>
            public TJSContentsDownloadedEventArgs Download(string cookie)
            {
                HtmlElementCollection cbs = MyPageCheckBoxElements;
                while (cbs == null || cbs.Count == 0)
                {
                    Refresh();
                    cbs = MyPageCheckBoxElements;
                }
                HtmlElement ck = TergetCheckBoxElement;
                if (ck == null)
                {
                    throw new TJSDownloadException("請求対象が見つかりません", TJSDownloadExceptionReason.NotEntry);
                }
                string path = string.Empty;
                TJSDownloadExceptionReason reason = TJSDownloadExceptionReason.Unknown;
                // The box is checked before polling starts; GetSyutokuchu finds the row element
                // again after each reload.
                HtUtil.SetElementChecked(ck, true);
                while ((reason = GetSyutokuchu()) == TJSDownloadExceptionReason.Unknown || reason == TJSDownloadExceptionReason.Getting)
                {
                    Refresh();
                }
                // Any other settled status, for example NotExist, is thrown with that reason so
                // the caller can tell why there is no PDF.
                if (reason != TJSDownloadExceptionReason.Seikyuzumi)
                {
                    throw new TJSDownloadException("PDFをダウンロードできません", reason);
                }
                try
                {
                    NameValueCollection postdata = GetFormData();

                    // The cached form contents are replaced by the collected post data before the
                    // form is posted to the fixed download endpoint.
                    BrowserHtmlFormCache frmCache = new BrowserHtmlFormCache(this._frm, "https://www.touki.or.jp/TeikyoUketsuke/mypage/my-page-download");
                    frmCache.Contents.Clear();
                    frmCache.Contents.Add(postdata);
                    using (var res = frmCache.PostForm())
                    {
                        // The file name is the text after the first "=" of the URL-decoded
                        // Content-Disposition header, so "attachment; filename=a.pdf" yields
                        // "a.pdf".
                        string[] values = res.Headers.GetValues("Content-Disposition");
                        string name = string.Empty;
                        foreach (string str in values)
                        {
                            name = HttpUtility.UrlDecode(values[0]);
                            int index = name.IndexOf('=');
                            if (index >= 0)
                            {
                                name = name.Substring(index + 1);
                                break;
                            }
                        }

                        // GetFileName drops any directory part. The test below rejects empty, "."
                        // or ".." names and any resulting path whose directory differs from the
                        // temp directory; that comparison ignores case, and trailing separators
                        // are trimmed first.
                        string fileName = System.IO.Path.GetFileName(name);
                        string tempDir = System.IO.Path.GetFullPath(System.IO.Path.GetTempPath())
                            .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
                        path = System.IO.Path.GetFullPath(System.IO.Path.Combine(tempDir, fileName));
                        if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == ".."
                            || !string.Equals(System.IO.Path.GetDirectoryName(path), tempDir, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new Exception("ダウンロードファイル名が不正です");
                        }
                        // An existing file with the same name is deleted so that the new download
                        // replaces it.
                        if (System.IO.File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        using (Stream ss = res.GetResponseStream())
                        using (Stream ms = IOUtils.GetOutputStream(path))
                        {
                            IOUtils.CopyStream(ss, ms);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while posting or saving, including a rejected file name, is
                    // rethrown as a download exception with reason Seikyuzumi and the original as
                    // inner exception.
                    throw new TJSDownloadException("PDFのダウンロードに失敗しました。マイページあるPDFをダウンロードして、PDF取り込みを行ってください", TJSDownloadExceptionReason.Seikyuzumi, ex);
                }
                // The result wraps the saved file path, and the second argument of the event args
                // is null.
                TJSPDFContentsAccesor access = new TJSPDFContentsAccesor(path);
                return new TJSContentsDownloadedEventArgs(access, null);
            }

        }

        /// <summary>
        /// DoPump raises this event with null sender and null args; every click and reload in this
        /// class is followed by DoPump.
        /// </summary>
        public event EventHandler PumpMessage;

        /// <summary>
        /// Finds the my-page form for the given request data and delegates to MyPageForm.Download;
        /// throws a navigation error when the form is not on the page.
        /// </summary>
        public TJSContentsDownloadedEventArgs Download(string cookie, System.Collections.Specialized.NameValueCollection seikyuData)
        {
            MyPageForm form = GetMyPageForm(seikyuData);
            if (form == null)
            {
                throw new TJSNavigationException("送信フォームが認識できません", TJSNavigationFinishReason.NavigationError);
            }
            return form.Download(cookie);
        }

        #region ITJSWebDocMyPage メンバ

        /// <summary>
        /// Does nothing when the event has no subscriber.
        /// </summary>
        public void DoPump()
        {
            if (PumpMessage != null)
            {
                PumpMessage(null, null);
            }
        }

        public event EventHandler KakuteiBukkenn;

        private NameValueCollection _kakuteiData;

        /// <summary>
        /// Stores the data before raising the event so that a handler can read it through
        /// GetKakuteiData during the callback.
        /// </summary>
        public void DoKakuteiBukken(NameValueCollection kakuteiData)
        {
            _kakuteiData = kakuteiData;
            if (KakuteiBukkenn != null)
            {
                KakuteiBukkenn(this, null);
            }
        }

        /// <summary>
        /// Returns the data from the last DoKakuteiBukken call, or null if it was never called.
        /// </summary>
        public NameValueCollection GetKakuteiData()
        {
            return _kakuteiData;
        }
        #endregion

    }
}
