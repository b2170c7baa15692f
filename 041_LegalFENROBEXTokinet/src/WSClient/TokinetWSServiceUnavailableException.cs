/*
 * Exception for the filing server being unreachable or unavailable that carries the requesting
 * user ID; TokinetSession raises it directly for timeouts.
 */
using System;

namespace Legal.FENROBEX.Tokinet.WSClient
{
    /// <summary>
    /// 申請用サーバに接続できない(通信エラー、利用可能時間帯以外)。
    /// </summary>
    public class TokinetWSServiceUnavailableException : Exception
    {
        public TokinetWSServiceUnavailableException(string message, string userID, Exception inner)
            : base(message, inner)
        {
            this.UserID = userID;
        }

        /// <summary>
        /// 要求したユーザID
        /// </summary>
        public string UserID { get; private set; }
    }
}
