/*
 * Represents the login page as a page object that can both build commands and relay a login
 * request. GetCmd turns a DoLogin request carrying a TJSUserAccount into a command: it finds the
 * element with id "login", writes the user ID and password into it through TJWdLoginForm, and
 * wraps that form's submit button in a click command, while other command types go to the base
 * class. Separately, DoSendLogin records an ID and password and raises SendLogin so that handlers
 * can read the pair back through GetID and GetPassword.
 */
using System;
using System.Windows.Forms;
using Legal.ToukiJouhouService.DataModel;

namespace Legal.ToukiJouhouService.UI.Controls.TJSNavigator.WinForms.WebDoc
{
    /// <summary>
    /// [入口>]ログインの情報サービス{ログイン} ページを表します。
    /// </summary>
    internal class TJWdLoginPage : TJWdPageBase, ITJSLogin
    {

        /// <summary>
        /// Title text passed to the base IsMatchTitle; TJWebDocFactory uses this check to decide
        /// whether a loaded document becomes a TJWdLoginPage.
        /// </summary>
        private const string PageTitle = "ログイン";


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
        /// <see cref="TJSWebDocType.TJWdLogin"/> 型の
        /// <see cref="TJWdLoginPage"/>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public TJWdLoginPage()
            : base(TJSWebDocType.TJWdLogin)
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
                case TJSCmdType.DoLogin:
                    {
                        // Checked before the cast because casting null to a class type succeeds
                        // without error and would only fail later at info.UserID.
                        if (args == null)
                        {
                            String message = "利用者情報が指定されていません";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason);
                        }

                        TJSUserAccount info;
                        // An argument of any other type makes the cast throw InvalidCastException,
                        // which is rethrown as a TJSNavigationException with the original as inner
                        // exception.
                        try
                        {
                            info = (TJSUserAccount)args;
                        }
                        catch (Exception excep)
                        {
                            const String message = "利用者情報が設定できませんでした";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason,
                                                                  excep);
                        }

                        // The fields are filled before the command is built, so the button wrapped
                        // below belongs to a form already holding these values; a page with no
                        // element of id "login" throws inside GetLoginForm.
                        TJWdLoginForm form = GetLoginForm();
                        form.UserID = info.UserID;
                        form.UserPassword = info.Password;

                        HtmlElement btn = form.GetSubmitButton();
                        if (btn == null)
                        {
                            String message = "ログインボタンが見つかりませんでした";
                            TJSNavigationFinishReason reason
                                = TJSNavigationFinishReason.NavigationError;
                            throw new TJSNavigationException(message,
                                                                  reason);
                        }

                        return new TJCmdClickOrOnClick(btn);
                    }

                // Any other command type is handed to the base class unchanged, together with its
                // args.
                default:
                    return base.GetCmd(cmdType, args);
            }
        }

        /// <summary>
        /// 入力フォームを取得します。
        /// </summary>
        /// <returns>
        /// ログイン情報の入力フォームとしての
        /// <see cref="TJWdLoginForm"/>
        /// クラスのインスタンスが返されます。
        /// </returns>
        private TJWdLoginForm GetLoginForm()
        {
            //<form name="login" method="post" action="systemservice/control/login"
            HtmlElement e = base.HtmlDocument.GetElementById("login");
            if (e == null)
            {
                // Formが存在しない
                throw new TJSNavigationException("入力フォームが見つかりません",
                                                      TJSNavigationFinishReason.NavigationError);
            }

            return new TJWdLoginForm(e, this);
        }


        /// <summary>
        /// ログイン要求を送出した時に発生するイベントです。
        /// </summary>
        public event EventHandler SendLogin;

        /// <summary>
        /// Holds the ID from the last DoSendLogin call; it stays null until the first call.
        /// </summary>
        private string _id;
        /// <summary>
        /// ログインIDを取得します。
        /// </summary>
        /// <returns>
        /// ログインIDが返されます。
        /// </returns>
        public String GetID()
        {
            return _id;
        }

        private String _password;
        /// <summary>
        /// パスワードを取得します。
        /// </summary>
        /// <returns>
        /// パスワードが返されます。
        /// </returns>
        public String GetPassword()
        {
            return _password;
        }

        /// <summary>
        /// ログイン要求を送出したことを示します（利用者からはログインすることを求められました）。
        /// </summary>
        /// <param name="id">ログインID</param>
        /// <param name="password">パスワード</param>
        public void DoSendLogin(String id, String password)
        {
            _id = id;
            _password = password;
            // Both values are stored before the event is raised, so handlers calling GetID and
            // GetPassword see the new pair; with no subscriber the values are still kept. The
            // event args passed to handlers are null.
            if (SendLogin != null)
            {
                SendLogin(this, null);
            }
        }
    }
}
