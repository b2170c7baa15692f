/*
 * Base for actions that need online user credentials. It asks the context callback for a user ID
 * and password, opens the edit dialog if none are available, and asks once more before passing
 * them to OnActionCmdImpl. Cancelling the dialog or a second failure ends the action without doing
 * anything.
 */
using System.Windows;

using JalsaLia.NAuth;
using JalsaLia.NAuth.Model;
using Legal.Tokinet.KobunshoValidate;
using JalsaLia.Util.Logging;
using JalsaLia.UI.Core.Util;


namespace JalsaLia.NAuth.UI.Main
{
    /// <summary>
    /// MOJブラウザ等を起動するアクションの基本クラス
    /// </summary>
    public class ActionFenrobexOnlineVM : ActionBaseVM
    {
        // ロガー
        protected static ILog Log = Logger.GetLog(typeof(ActionFenrobexOnlineVM));

        protected AuthCtx _ctx;
        public ActionFenrobexOnlineVM(ActionSetting setting, AuthCtx ctx, Window owner)
            : base(setting, owner)
        {
            _ctx = ctx;
        }
        protected override void OnActionCmd(object par)
        {
            string userId;
            string userPassword;

            // 認証情報の取得
            if (!_ctx.GetTokinetUser(_owner, out userId, out userPassword))
            {
                // 認証画面に遷移
                if (!_ctx.EditTokinetUser(_owner))
                {
                    // 認証画面キャンセル
                    return;
                }

                // 認証情報の取得
                if (!_ctx.GetTokinetUser(_owner, out userId, out userPassword))
                    return;
            }
            

            // Reached only with credentials the callback returned successfully.
            OnActionCmdImpl(par, userId, userPassword);
            DispatcherHelper.DoEvents();
        }

        /// <summary>
        /// Empty by default; subclasses put the real work here.
        /// </summary>
        protected virtual void OnActionCmdImpl(object par, string userId, string userPassword)
        {
        }
    }
}
