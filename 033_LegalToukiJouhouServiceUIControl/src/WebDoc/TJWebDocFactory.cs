/*
 * Chooses the page class for a document shown in the browser by testing its title against each
 * page class's IsMatchTitle in a fixed order, then hands the document to the chosen page through
 * Init. The first matching test wins, so the order matters whenever two classes could accept the
 * same title. A title that matches none of them yields TJWdUnknownPage, so Create returns a page
 * object rather than null. Creating TJWdLogoutPage already runs its cached logout before Init is
 * called.
 */
using System;
using System.Windows.Forms;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// <see cref="ITJSWebDoc"/>
    /// を実装した、
    /// 情報サービスのページを表すクラスのインスタンスを生成する
    /// <see cref="TJWebDocFactory"/>
    /// クラスです。
    /// </summary>
    internal class TJWebDocFactory
    {
        /// <summary>
        /// 指定したHTML文書を表す
        /// <see cref="ITJSWebDoc"/>
        /// を実装したクラスのインスタンスを生成します。
        /// </summary>
        /// <param name="doc">
        /// ブラウザコントロールに表示されている、
        /// 情報サービスのHTML文書を表す
        /// <see cref="HtmlDocument"/>
        /// クラスのインスタンス
        /// </param>
        /// <returns>
        /// <see cref="ITJSWebDoc"/>
        /// を実装したクラスのインスタンスが返されます。
        /// </returns>
        public static ITJSWebDoc Create(HtmlDocument doc)
        {
            // Declared as TJWdPageBase so that Init can be called through one variable, whichever
            // branch assigned it.
            TJWdPageBase webdoc = null;
            // A null doc throws NullReferenceException here; the title is read once and reused for
            // every test.
            String title = doc.Title;

            //「情報サービス」のトップページ
            if (TJWdEntrancePage.IsMatchTitle(title))
            {
                // Tested first; a document that passes this test never reaches any of the later
                // title tests.
                webdoc = new TJWdEntrancePage();
            }
            //「情報サービス」のログインページ
            else if (TJWdLoginPage.IsMatchTitle(title))
            {
                webdoc = new TJWdLoginPage();
            }
            //「情報サービス」のログアウトページ
            else if (TJWdLogoutPage.IsMatchTitle(title))
            {
                // Constructing this page loads and runs the logout cache if one exists, before
                // Init receives the document.
                webdoc = new TJWdLogoutPage();
            }
            //「情報サービス」の利用件数超過ページ
            else if (TJWdCapacityOverPage.IsMatchTitle(title))
            {
                webdoc = new TJWdCapacityOverPage();
            }
            //「情報サービス」の商業・法人登記情報請求確認ページ
            else if (TJWdSyogyoSeikyuuKakuninPage.IsMatchTitle(title))
            {
                webdoc = new TJWdSyogyoSeikyuuKakuninPage();
            }
            //「情報サービス」の請求情報受付メニューページ
            else if (TJWdServiceMenuPage.IsMatchTitle(title))
            {
                webdoc = new TJWdServiceMenuPage();
            }
            //「情報サービス」のマイページ
            else if (TJWdMyPage.IsMatchTitle(title))
            {
                webdoc = new TJWdMyPage();
            }
            //「情報サービス」　請求情報確認ページ
            else if (TJWdSeikyuujikouKakuninPage.IsMatchTitle(title))
            {
                webdoc = new TJWdSeikyuujikouKakuninPage();
            }
            //「情報サービス」@不動産請求-物件の選択のページ
            else if (TJWdFudousanSyozaiSentakuPage.IsMatchTitle(title))
            {
                webdoc = new TJWdFudousanSyozaiSentakuPage();
            }
            //「情報サービス」@不動産請求-請求情報入力のページ
            else if (TJWdFudousanSeikyuuKakuninPage.IsMatchTitle(title))
            {
                webdoc = new TJWdFudousanSeikyuuKakuninPage();
            }
            //「情報サービス」@不動産請求-山地番・耕地番選択のページ
            else if (TJWdYamachiKouchibanSentakuPage.IsMatchTitle(title))
            {
                webdoc = new TJWdYamachiKouchibanSentakuPage();
            }
            // 法務省の検索画面ページ
            else if (MOJOTGSearchPage.IsMatchTitle(title))
            {
                webdoc = new MOJOTGSearchPage();
            }
            // 法務省の申請入口画面のページ
            else if (MOJOPSWdEntrancePage.IsMatchTitle(title))
            {
                webdoc = new MOJOPSWdEntrancePage();
            }
            // 法務省の入力画面ページ
            else if (MOJOPSWdImmInputPage.IsMatchTitle(title))
            {
                webdoc = new MOJOPSWdImmInputPage();
            }
            // 法務省の確認画面ページ
            else if (MOJOPSWdImmKakuninPage.IsMatchTitle(title))
            {
                webdoc = new MOJOPSWdImmKakuninPage();
            }
            // エラーページ
            else if (TJWdErrorPage.IsMatchTitle(title))
            {
                webdoc = new TJWdErrorPage();
            }
            //「情報サービス」　利用者情報確認
            else if (TJWdUserInfoRemindPage.IsMatchTitle(title))
            {
                webdoc = new TJWdUserInfoRemindPage();
            }
            //「情報サービス」　利用者情報変更確認ページ
            else if (TJWdUserInfoHenkouKakuninPage.IsMatchTitle(title))
            {
                webdoc = new TJWdUserInfoHenkouKakuninPage();
            }
            else if (TJWdUserConfigPage.IsMatchTitle(title))
            {
                // This is the last title test; only titles rejected by every earlier class reach
                // it.
                webdoc = new TJWdUserConfigPage();
            }
            // 対応していないページ
            else
            {
                // Fallback when no title test matched, so webdoc is never null by the time Init is
                // called.
                webdoc = new TJWdUnknownPage();
            }

            // Every constructor called here takes no arguments, so Init is the only place the
            // document reaches the page; it runs once, after the choice, for whichever class was
            // picked.
            webdoc.Init(doc);
            return webdoc;
        }
    }
}
