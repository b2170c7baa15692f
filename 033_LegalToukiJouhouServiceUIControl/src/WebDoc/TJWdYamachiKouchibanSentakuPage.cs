/*
 * Represents the 山地番・耕地番 selection page for real-estate registry information and lets callers list
 * and follow its selection links. GetLinkItems collects anchors whose outer HTML contains both 場合
 * and onclick and returns each one with its full outer HTML. A SelectSyozai command given one of
 * those strings uses GetLinkElement to find the anchor with identical outer HTML and wraps it in a
 * click command. GoBackSearchMainPage instead clicks the anchor holding the Link_icon3.gif image.
 * Each lookup reads the current HtmlDocument and returns the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;


namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// [入口>]検索メインメニュー>不動産検索>不動産の所在の情報サービス{山地番・耕地番選択（不動産登記情報）} ページを表します。
    /// </summary>
    internal class TJWdYamachiKouchibanSentakuPage : TJWdPageBase, ITJWebDocFudousanSyozaiSentaku
    {
        /// <summary>
        /// Title checked by the base IsMatchTitle; TJWebDocFactory tries it after the two other
        /// real-estate pages.
        /// </summary>
        private const string PageTitle = "山地番・耕地番選択（不動産登記情報）";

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
        /// <see cref="TJSWebDocType.TJWdYamachiKouchibanSentaku"/> 型の
        /// <see cref="TJWdYamachiKouchibanSentakuPage"/>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TJWdYamachiKouchibanSentakuPage()
            : base(TJSWebDocType.TJWdYamachiKouchibanSentaku)
        {
        }

        /// <summary>
        /// 指定された命令を実現する
        /// 情報サービス共通命令 <see cref="ITJSCmd"/>
        /// を返します。
        /// </summary>
        /// <param name="cmdType">命令の種類</param>
        /// <param name="args">命令パラメータ</param>
        /// <exception cref="TJSNavigationException">
        /// このページで文書間移動が不可能な場合に送出されます。
        /// </exception>
        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                // Despite the message text, the string is matched against each anchor's full outer
                // HTML, so a value taken from GetLinkItems matches while a bare URL would not.
                case TJSCmdType.SelectSyozai:
                    {
                        // hrefが引数
                        if (args == null)
                        {
                            String message = "hrefが指定されていません";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason);
                        }
                        String href;
                        try
                        {
                            // A non-string argument makes the cast throw InvalidCastException,
                            // which is wrapped with the original as inner exception.
                            href = (String)args;
                        }
                        catch (Exception excep)
                        {
                            const String message = "hrefが設定できませんでした";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason,
                                                                  excep);
                        }
                        // An empty string is rejected like null, since GetLinkElement skips
                        // anchors with empty outer HTML and so could never match it.
                        if (String.IsNullOrEmpty(href))
                        {
                            String message = "hrefが指定されていません";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason);
                        }

                        HtmlElement btn = GetLinkElement(href);
                        if (btn == null)
                        {
                            String message = "該当するリンクはありません";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason);
                        }
                        return new TJCmdClickOrOnClick(btn);
                    }

                case TJSCmdType.GoBackSearchMainPage:
                    {
                        // This command needs no argument; args is ignored here.
                        HtmlElement btn = GetGobackSearchMainPageAnchorElement();
                        if (btn == null)
                        {
                            String message = "該当するリンクはありません";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason);
                        }
                        return new TJCmdClickOrOnClick(btn);
                    }
                // Unhandled command types are passed with their args to the base class.
                default:
                    return base.GetCmd(cmdType, args);
            }
        }

        /// <summary>
        /// 指定された文字列と、同じHrefを持つ、anchor要素を返します。
        /// </summary>
        /// <param name="targetHref">到達先のURI</param>
        public HtmlElement GetLinkElement(string targetHref)
        {
            // The comparison is exact, ordinal and case-sensitive through string.Equals, so any
            // difference in the text yields null.
            foreach (HtmlElement anchor in HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                String href = anchor.OuterHtml;
                if (String.IsNullOrEmpty(href))
                {
                    continue;
                }
                if (href.Equals(targetHref))
                {
                    return anchor;
                }
            }
            return null;

        }

        /// <summary>
        /// 検索メインメニューに戻るへのリンクのanchorタグを取得する
        /// </summary>
        private HtmlElement GetGobackSearchMainPageAnchorElement()
        {
            foreach (HtmlElement anchor in HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                // The inner HTML is inspected rather than the href; an anchor matches when it
                // contains the Link_icon3.gif image reference, compared ordinally and
                // case-insensitively.
                String href = anchor.InnerHtml;
                if (String.IsNullOrEmpty(href))
                {
                    continue;
                }
                if (href.IndexOf("Link_icon3.gif", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return anchor;
                }
            }
            return null;
        }

        #region ITJWebDocFudousanSyozaiSentaku メンバ

        public TJWdSyozaiSentakuMode SentakuMode
        {
            get
            {
                
                // Fixed for this page type; the mode does not depend on the loaded document.
                return TJWdSyozaiSentakuMode.YamachibanKouchiban;
            }
        }

        public TJSWdSyozaiLinkItem[] GetLinkItems()
        {
            List<TJSWdSyozaiLinkItem> list = new List<TJSWdSyozaiLinkItem>();
            foreach (HtmlElement anchor in HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                String href = anchor.OuterHtml;
                if (String.IsNullOrEmpty(href))
                {
                    continue;
                }

                // Both substrings are required and compared case-sensitively: an anchor with
                // onclick but no 場合 in its markup, or the reverse, is not listed.
                if (!href.Contains("場合") ||
                    !href.Contains("onclick"))
                {
                    continue;
                }

                // Both constructor arguments are the same outer HTML, which is the value that
                // SelectSyozai later compares against.
                TJSWdSyozaiLinkItem item = new TJSWdSyozaiLinkItem(anchor.OuterHtml, anchor.OuterHtml);
                list.Add(item);
            }

            // Returns an empty array, not null, when no anchor qualifies; the items keep document
            // order.
            return list.ToArray();
        }

        public bool CanSentakuSyuuryou()
        {
            return false;
        }

        #endregion
    }
}
