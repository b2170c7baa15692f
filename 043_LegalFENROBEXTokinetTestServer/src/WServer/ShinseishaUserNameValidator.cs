/*
 * Checks a request's user name and password against the applicant registry that ModelManager
 * holds, and rejects the request with a SecurityTokenException on any mismatch.
 */
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    /// <summary>
    /// 要求のユーザー名トークン（WS-Security UsernameToken）を申請者レジストリの利用者と照合します。
    /// 照合できた利用者名が ServiceSecurityContext の利用者名になります（App.config の serviceCredentials で指定）。
    /// </summary>
    public class ShinseishaUserNameValidator : UserNamePasswordValidator
    {
        public override void Validate(string userName, string password)
        {
            IShinseishaJoho joho = ModelManager.Instance.ShinseishaJohoManager.GetShinseishaJoho(userName);
            // An unknown user name and a wrong password throw the same exception, and the
            // comparison is ordinal and case-sensitive.
            if (joho == null || joho.Password != password)
            {
                throw new SecurityTokenException("申請者IDまたはパスワードが正しくありません");
            }
        }
    }
}
