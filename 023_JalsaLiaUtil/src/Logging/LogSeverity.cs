/*
 * Severity levels ordered from least to most serious; Logger writes the uppercased name, such as
 * WARN, into each line.
 */
namespace JalsaLia.Util.Logging
{
    /// <summary>
    /// ログの重要度
    /// </summary>
    public enum LogSeverity
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}
