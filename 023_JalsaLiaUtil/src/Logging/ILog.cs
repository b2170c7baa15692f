/*
 * Interface for per-class logging whose overloads take an exception, a message, a severity or a
 * combination; Logger writes the forms without a severity at Error.
 */
using System;

namespace JalsaLia.Util.Logging
{
    /// <summary>
    /// クラス単位のログ出力
    /// </summary>
    public interface ILog
    {
        void Write(Exception ex);
        void Write(Exception ex, string message);
        void Write(Exception ex, string message, LogSeverity severity);
        void Write(LogSeverity severity, string message);
    }
}
