/*
 * Recognises the entrance page by its exact title and turns the MoveToLoginPage command into a
 * click on the anchor whose inner image alt text contains "登記情報を請求する". If no such anchor exists,
 * it throws a TJSNavigationException with reason OutOfService. Any other command type falls
 * through to the base GetCmd.
 */
using System;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    internal class TJWdEntrancePage : TJWdPageBase
    {
        private const string PageTitle = "登記情報提供サービス";

        /// <summary>
        /// Ordinal, case-sensitive whole-string comparison, so surrounding text or spaces in the
        /// title make it fail; a null title throws NullReferenceException.
        /// </summary>
        public static bool IsMatchTitle(string htmlTitle)
        {
            if (htmlTitle.Equals(PageTitle))
            {
                return true;
            }
            return false;
        }

        public TJWdEntrancePage()
            : base(TJSWebDocType.TJWdEntrance)
        {
        }

        #region TJWdPageBase ( WebDocument ) 実装

        public override ITJSCmd GetCmd(TJSCmdType cmdType, object args)
        {
            switch (cmdType)
            {
                case TJSCmdType.MoveToLoginPage:
                    // The flag defaults to false. It stays false when args is null or when
                    // Convert.ToBoolean fails, because that exception is swallowed.
                    bool b = false;
                    if (args != null)
                    {
                        try { b = Convert.ToBoolean(args); }
                        catch { }
                    }
                    System.Windows.Forms.HtmlElement elSeikyuu = GetSeikyuuPageAnchorElement(b);
                    // No matching anchor is reported as a likely out-of-hours condition, not as a
                    // generic navigation error.
                    if (elSeikyuu == null)
                    {
                        throw new TJSNavigationException("利用時間外の可能性があります", TJSNavigationFinishReason.OutOfService);
                    }
                    return new TJCmdClickOrOnClick(elSeikyuu);
            }
            return base.GetCmd(cmdType, args);
        }

        #endregion

        // 登記情報を請求する
        private System.Windows.Forms.HtmlElement GetSeikyuuPageAnchorElement(bool withSyoukaiBangou)
        {
            // Anchors are scanned in document order and the first match wins. An anchor with an
            // empty href is skipped even if its image alt text matches.
            foreach (System.Windows.Forms.HtmlElement el in Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc.HtUtil.GetAnchorElements(this.HtmlDocument))
            {
                string href = Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc.HtUtil.GetAttrHRef(el);
                if (!String.IsNullOrEmpty(href))
                {
                    string t = Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc.HtUtil.GetInnerImageAttrAlt(el);
                    if (!String.IsNullOrEmpty(t))
                    {
                        if (t.IndexOf("登記情報を請求する") >= 0)
                        {
                            // An empty target makes HTML open the link in the current browsing
                            // context, so the following click keeps navigating in this document's
                            // window.
                            el.SetAttribute("target", "");
                            return el;
                        }
                    }
                }
            }
            return null;
        }

    }
}
