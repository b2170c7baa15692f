/*
 * Exception for a failed login on the filing server that keeps the user ID that was sent, so the
 * caller can report which account was refused.
 */
using System;

namespace Legal.FENROBEX.Tokinet.WSClient
{
    /// <summary>
    /// 申請用サーバでユーザの認証に失敗した。
    /// </summary>
    public class TokinetWSAuthException : Exception
    {
        public TokinetWSAuthException(string message, string userID, Exception inner)
            : base(message, inner)
        {
            this.UserID = userID;
        }

        /// <summary>
        /// 認証を要求したユーザID
        /// </summary>
        public string UserID { get; private set; }
    }
}
