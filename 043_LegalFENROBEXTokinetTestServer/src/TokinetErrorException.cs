/*
 * Exception that carries a numeric error code, read back through TokinetErrorCode, and keeps the
 * base default message.
 */
using System;

namespace Legal.FENROBEX.Tokinet.TestServer
{
    /// <summary>
    /// トキネットエラー例外情報
    /// </summary>
    public class TokinetErrorException : Exception
    {
        private int _code;

        public TokinetErrorException(int code)
        {
            _code = code;
        }

        public int TokinetErrorCode { get { return _code; } }
    }
}
