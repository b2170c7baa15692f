/*
 * Represents the request-acceptance menu page and maps a MoveToService request to a click on the
 * matching service link. GetCmd expects a TJSServiceKubun argument, finds the first anchor whose
 * outer HTML names that service, and wraps it in a click command; any failure along the way
 * becomes a TJSNavigationException with NavigationError. Anchor lookups walk the anchors of the
 * current HtmlDocument in the order HtUtil returns them and return the first match or null. Other
 * command types fall through to the base class.
 */
using System;
using System.Windows.Forms;
using Legal.ToukiJouhouService.DataModel;


namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// [入口>]請求情報受付メニューの情報サービス{請求情報受付メニュー} ページを表します。
    /// </summary>
    internal class TJWdServiceMenuPage : TJWdPageBase
    {

        /// <summary>
        /// Title compared by the base IsMatchTitle; TJWebDocFactory tests it after the login,
        /// logout, capacity-over and commercial-confirmation titles.
        /// </summary>
        private const string PageTitle = "請求情報受付メニュー";

        /// <summary>
        /// <paramref name="htmlTitle"/>が、本クラスが生成可能なページの
        /// タイトルかどうかを返します。
        /// </summary>
        /// <param name="htmlTitle">ページのタイトル</param>
        public static bool IsMatchTitle(String htmlTitle)
        {
            return TJWdPageBase.IsMatchTitle(htmlTitle, PageTitle);
        }

        /// <summary>
        /// <see cref="TJSWebDocType.TJWdServiceMenu"/> 型の
        /// <see cref="TJWdServiceMenuPage"/>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TJWdServiceMenuPage()
            : base(TJSWebDocType.TJWdServiceMenu)
        {
        }

        /// <summary>
        /// 指定された命令を実現する
        /// 情報サービス共通命令 <see cref="ITJSCmd"/>
        /// を返します。
        /// </summary>
        /// <param name="cmdType">命令の種類</param>
        /// <param name="args">命令パラメータ</param>
        /// <returns>
        /// <see cref="ITJSCmd"/>
        /// が返されます。
        /// いずれかの命令を実現しない場合は null が返されます。
        /// </returns>
        /// <exception cref="TJSNavigationException">
        /// このページで文書間移動が不可能な場合に送出されます。
        /// </exception>
        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.MoveToService:
                    {
                        // Checked first so a missing service gets its own message; unboxing null
                        // to the enum would otherwise throw and be reported as a conversion
                        // failure.
                        if (args == null)
                        {
                            String message = "サービスが指定されていません";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason);
                        }
                        TJSServiceKubun srvType;
                        // Any argument that cannot be unboxed to TJSServiceKubun throws here, and
                        // that exception is kept as the inner exception of the navigation error.
                        try
                        {
                            srvType = (TJSServiceKubun)args;
                        }
                        catch (Exception excep)
                        {
                            const String message = "サービスタイプが設定できませんでした";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason,
                                                                  excep);
                        }
                        HtmlElement btn = GetMenuAnchorElement(srvType);
                        // A null result covers both a service kind with no branch in
                        // GetMenuAnchorElement and a page that lacks the link.
                        if (btn == null)
                        {
                            String message = "サービスへのリンクがありません";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason);
                        }
                        return new TJCmdClickOrOnClick(btn);
                    }

                default:
                    return base.GetCmd(cmdType, args);
            }
        }

        /// <summary>
        /// 利用者情報変更入力画面へのURIへのリンクの
        /// <see cref="HtmlElement"/>を取得します
        /// </summary>
        /// <returns>
        /// 該当するリンクが返されます。見つからない場合は null が返されます。
        /// </returns>
        private HtmlElement GetUserConfigAnchorElement()
        {
            // An anchor is chosen only if it has a non-empty href and an inner image whose alt
            // text contains both 利用者情報 and 変更; for example alt 利用者情報の変更 matches, while alt 利用者情報
            // alone does not.
            foreach (HtmlElement anchor in HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                String href = HtUtil.GetAttrHRef(anchor);
                if (String.IsNullOrEmpty(href))
                {
                    continue;
                }
                String innerImgAlt = HtUtil.GetInnerImageAttrAlt(anchor);
                if (String.IsNullOrEmpty(innerImgAlt))
                {
                    continue;
                }
                if (innerImgAlt.IndexOf("利用者情報") >= 0)
                {
                    if (innerImgAlt.IndexOf("変更") >= 0)
                    {
                        return anchor;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// 不動産の登記情報、又は、商業・法人の登記情報へのリンクの
        /// <see cref="HtmlElement"/>を取得します
        /// </summary>
        /// <param name="srvType">サービス区分を指定する</param>
        /// <returns>
        /// 該当するリンクが返されます。見つからない場合は null が返されます。
        /// </returns>
        private HtmlElement GetMenuAnchorElement(TJSServiceKubun srvType)
        {
            foreach (HtmlElement anchor in HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                String href = HtUtil.GetAttrHRef(anchor);
                if (String.IsNullOrEmpty(href))
                {
                    continue;
                }
                // The whole outer HTML is searched, so the service label may sit in the link text,
                // an attribute or an inner image's markup.
                String outerHtml = anchor.OuterHtml;
                if (String.IsNullOrEmpty(outerHtml))
                {
                    continue;
                }
                // Matching is ordinal and case-insensitive; the first anchor in document order
                // that contains the label wins.
                switch (srvType)
                {
                    case TJSServiceKubun.Fudousan:
                        if (outerHtml.IndexOf("不動産請求", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            return anchor;
                        }
                        break;
                    case TJSServiceKubun.Syougyou:
                        if (outerHtml.IndexOf("商業・法人請求", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            return anchor;
                        }
                        break;
                    // Service kinds other than Fudousan and Syougyou match no anchor, so the loop
                    // runs to the end and null is returned.
                    default:
                        break;
                }
            }

            return null;
        }
    }
}
