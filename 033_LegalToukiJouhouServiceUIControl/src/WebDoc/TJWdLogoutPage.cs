/*
 * Represents the logout confirmation page, recognised by its title. Creating an instance has a
 * side effect: if a logout cache exists, the constructor loads it and calls Logout on it, so
 * building this page object through TJWebDocFactory also performs that logout.
 */
using System;
using System.Windows.Forms;


namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// [入口>]ログアウトの情報サービス{ログアウト確認} ページを表します。
    /// </summary>
    internal class TJWdLogoutPage : TJWdPageBase
    {
        private const string PageTitle = "ログアウト確認";

        /// <summary>
        /// <paramref name="htmlTitle"/>が、本クラスが生成可能なページの
        /// タイトルかどうかを返します。
        /// </summary>
        /// <param name="htmlTitle">ページのタイトル</param>
        public static bool IsMatchTitle(String htmlTitle)
        {
            if (!IsMatchTitle(htmlTitle, PageTitle))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// <see cref="TJSWebDocType.TJWdLogout"/> 型の
        /// <see cref="TJWdLogoutPage"/>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TJWdLogoutPage()
            : base(TJSWebDocType.TJWdLogout)
        {
            // キャッシュがあれば、そのキャッシュを読んでログアウトする。

            if (LogoutCache.ExistCache())
            {
                // ExistCache is checked first so that Load runs only when a cache is present.
                LogoutCache cache = LogoutCache.Load();
                cache.Logout();
            }
        }
    }
}
