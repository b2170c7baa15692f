/*
 * Handles the three location-selection pages, recognised by their city, town or street titles. It
 * reports which of them is shown, lists candidate links, and turns commands into clicks.
 * SelectSyozai takes an href string; the special value "選択終了" picks the anchor whose text contains
 * it, and any other value is matched against anchor hrefs ignoring case. GoBackSearchMainPage
 * picks the anchor whose inner HTML mentions "Link_icon3.gif". Each missing input or missing
 * anchor becomes a TJSNavigationException with reason NavigationError.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    internal class TJWdFudousanSyozaiSentakuPage : TJWdPageBase, ITJWebDocFudousanSyozaiSentaku
    {
        private const string TN_City = "市区町村選択";
        private const string TN_Town = "町名・大字選択";
        private const string TN_Street = "丁目・字選択";

        /// <summary>
        /// The page matches when any one of the three titles matches through the base-class
        /// comparison.
        /// </summary>
        public static bool IsMatchTitle(string htmlTitle)
        {
            if (TJWdPageBase.IsMatchTitle(htmlTitle, TN_City) == false &&
                TJWdPageBase.IsMatchTitle(htmlTitle, TN_Town) == false &&
                TJWdPageBase.IsMatchTitle(htmlTitle, TN_Street) == false)
            {
                return false;
            }
            return true;
        }

        public TJWdFudousanSyozaiSentakuPage()
            : base(TJSWebDocType.TJWdFudousanSyozaiSentaku)
        {
        }

        #region TJWdPageBase ( WebDocument ) 実装

        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.SelectSyozai:
                    // Null, non-string and empty arguments are all rejected. A non-string makes
                    // the cast throw InvalidCastException, which is wrapped as the inner
                    // exception.
                    if (args == null)
                    {
                        throw new TJSNavigationException("hrefが指定されていません", TJSNavigationFinishReason.NavigationError);
                    }

                    string href;
                    try { href = (string)args; }
                    catch (Exception ex)
                    {
                        throw new TJSNavigationException("hrefが設定できませんでした", TJSNavigationFinishReason.NavigationError, ex);
                    }

                    if (String.IsNullOrEmpty(href))
                    {
                        throw new TJSNavigationException("hrefが指定されていません", TJSNavigationFinishReason.NavigationError);
                    }

                    HtmlElement el = null;
                    // Ordinal, case-sensitive equality, so only the exact literal selects the
                    // finish anchor; every other value is treated as an href.
                    if (href.Equals("選択終了"))
                    {
                        el = GetSentakuSyuuryouAnchor();

                    }
                    else
                    {
                        el = GetLinkElement(href);
                    }
                    
                    if (el == null)
                    {
                        throw new TJSNavigationException("該当するリンクはありません", TJSNavigationFinishReason.NavigationError);
                    }
                    return new TJCmdClickOrOnClick(el);

                case TJSCmdType.GoBackSearchMainPage:
                    HtmlElement el2 = GetGobackSearchMainPageAnchorElement();
                    if (el2 == null)
                    {
                        throw new TJSNavigationException("該当するリンクはありません", TJSNavigationFinishReason.NavigationError);
                    }
                    return new TJCmdClickOrOnClick(el2);
            }

            return base.GetCmd(cmdType, args);
        }

        /// <summary>
        /// Returns the first anchor, in document order, whose non-empty href equals targetHref
        /// ignoring case. A null targetHref throws, since Equals is called on it.
        /// </summary>
        public HtmlElement GetLinkElement(string targetHref)
        {
            foreach (HtmlElement el in HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                string href = HtUtil.GetAttrHRef(el);
                if (!String.IsNullOrEmpty(href))
                {
                    if (targetHref.Equals(href, StringComparison.OrdinalIgnoreCase))
                    {
                        return el;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Matches on the anchor's visible InnerText containing the literal, not on its href. The
        /// first match in document order wins.
        /// </summary>
        public HtmlElement GetSentakuSyuuryouAnchor()
        {
            foreach (HtmlElement el in HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                string t = el.InnerText;
                if (!String.IsNullOrEmpty(t))
                {
                    if (t.Contains("選択終了"))
                    {
                        return el;
                    }
                }
            }
            return null;
        }

        // 登記情報請求メインに戻る
        private HtmlElement GetGobackSearchMainPageAnchorElement()
        {
            foreach (HtmlElement el in Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc.HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                // InnerHtml is searched rather than InnerText, so an image file name referenced
                // inside the anchor counts as a match, case-insensitively.
                string t = el.InnerHtml;
                if (!String.IsNullOrEmpty(t))
                {
                    if (t.IndexOf("Link_icon3.gif", System.StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return el;
                    }
                }
            }
            return null;
        }

        #endregion

        #region ITJSWebDocFudousanSyozaiSentaku 実装

        /// <summary>
        /// Titles are tested in the order city, town, street, and the first hit wins. An
        /// unrecognised title throws instead of returning a default mode.
        /// </summary>
        public TJWdSyozaiSentakuMode SentakuMode
        {
            get
            {
                string t = this.HtmlDocument.Title;
                if (TJWdPageBase.IsMatchTitle(t, TN_City))
                {
                    return TJWdSyozaiSentakuMode.City;
                }
                if (TJWdPageBase.IsMatchTitle(t, TN_Town))
                {
                    return TJWdSyozaiSentakuMode.Town;
                }
                if (TJWdPageBase.IsMatchTitle(t, TN_Street))
                {
                    return TJWdSyozaiSentakuMode.Street;
                }

                throw new TJSNavigationException("未サポートのページです", TJSNavigationFinishReason.NavigationError);
            }
        }

        /// <summary>
        /// Collects, in document order, each anchor whose href contains "callNextProc" in any case,
        /// pairing that href with the anchor's OuterHtml. When none match, it returns an empty
        /// array rather than null.
        /// </summary>
        public TJSWdSyozaiLinkItem[] GetLinkItems()
        {
            List<TJSWdSyozaiLinkItem> list = new System.Collections.Generic.List<TJSWdSyozaiLinkItem>();
            foreach (HtmlElement el in Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc.HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                string href = HtUtil.GetAttrHRef(el);
                if (!String.IsNullOrEmpty(href))
                {
                    if (href.IndexOf("callNextProc", System.StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        TJSWdSyozaiLinkItem item = new TJSWdSyozaiLinkItem(HtUtil.GetAttrHRef(el), el.OuterHtml);
                        list.Add(item);
                    }
                }
            }
            return list.ToArray();            
        }

        /// <summary>
        /// True exactly when GetSentakuSyuuryouAnchor finds an anchor. This is the same lookup that
        /// a "選択終了" SelectSyozai command relies on.
        /// </summary>
        public bool CanSentakuSyuuryou()
        {
            HtmlElement el = GetSentakuSyuuryouAnchor();
            if (el != null)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
