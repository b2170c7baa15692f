/*
 * Failure to access the online application user's electronic safe, always built with a message and
 * its underlying cause.
 */
using System;

namespace JalsaLia.Tokinet
{
    /// <summary>
    /// オンライン申請利用者電子金庫へのアクセスの失敗。原因は InnerException に残す。
    /// </summary>
    public class TokinetShinseiUserSafeException : Exception
    {
        public TokinetShinseiUserSafeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
