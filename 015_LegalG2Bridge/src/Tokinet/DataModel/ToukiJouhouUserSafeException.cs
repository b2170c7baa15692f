/*
 * Defines an exception type that passes its message unchanged to the base Exception and can also
 * carry an underlying cause.
 */
using System;

namespace Legal.G2Bridge.Tokinet.DataModel
{
    /// <summary>
    ///   ユーザー向けに安全な例外
    /// </summary>
    public class ToukiJouhouUserSafeException : Exception
    {
        public ToukiJouhouUserSafeException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying exception as InnerException.
        /// </summary>
        public ToukiJouhouUserSafeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
