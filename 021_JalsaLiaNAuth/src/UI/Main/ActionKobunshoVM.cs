/*
 * Runs official document validation with the credentials supplied by the base class, owned by the
 * action's window.
 */
using System;
using System.Windows;

using JalsaLia.NAuth;
using JalsaLia.NAuth.Model;
using Legal.Tokinet.KobunshoValidate;

namespace JalsaLia.NAuth.UI.Main
{
    /// <summary>
    /// 公文書のアクション
    /// </summary>
    public class ActionKobunshoVM : ActionFenrobexOnlineVM
    {
        public ActionKobunshoVM(ActionSetting setting, AuthCtx ctx, Window owner):base(setting, ctx, owner)
        {    
        }
        protected override void OnActionCmdImpl(object par, string userId, string userPassword)
        {
            //検証処理
            try
            {
                var validateCtx = new KobunshoValidateCtx(userId, userPassword);
                validateCtx.Owner = _owner;
                validateCtx.Run();
            }
            catch (Exception ex)
            {
                // Any failure is logged and its message shown to the user, so validation errors do
                // not escape the command.
                Log.Write(ex);
                MessageBox.Show(ex.Message, "公文書検証");
            }
        }
    }
}
