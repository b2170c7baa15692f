/*
 * Validates exported XML-signed case data with the base class's credentials, owned by the action's
 * window.
 */
using System;
using System.Windows;

using JalsaLia.NAuth;
using JalsaLia.NAuth.Model;
using Legal.XDsigValidator;

namespace JalsaLia.NAuth.UI.Main
{
    /// <summary>
    /// XML署名のアクション
    /// </summary>
    public class ActionXmlSignVM : ActionFenrobexOnlineVM
    {
        public ActionXmlSignVM(ActionSetting setting, AuthCtx ctx, Window owner):base(setting, ctx, owner)
        {    
        }
        protected override void OnActionCmdImpl(object par, string userId, string userPassword)
        {
            //検証処理
            try
            {
                var exported = new ExportedAnkenValidator(userId, userPassword);
                exported.DoValidate(_owner);
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                // Any failure is logged, and the user sees a fixed message rather than the
                // exception text.
                MessageBox.Show("指定されたファイルは検証できません。", "XML署名");
            }
        }
    }
}
