/*
 * Hands out ILog objects bound to a type and funnels all their writes into one static method that
 * formats a line and appends it to a per-process UTF-8 log file under the temporary folder. Each
 * FileLog only fixes the type and fills in Error where no severity is given, and Append builds the
 * text outside the lock, then takes a shared lock around the folder creation and file append so
 * writes from threads in one process do not interleave.
 */
using System;
using System.IO;
using System.Text;

namespace JalsaLia.Util.Logging
{
    /// <summary>
    /// ログの取得口。全てのログは一つのファイルに追記される。
    /// </summary>
    public static class Logger
    {
        private static readonly object _sync = new object();

        /// <summary>
        /// ログファイル: %TEMP%\Legal\Log\(プロセス名).log
        /// </summary>
        public static string LogFilePath
        {
            get
            {
                // For a domain named MyApp.exe this gives MyApp, so the log is MyApp.log; the
                // fallback covers an empty name.
                string name = Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
                if (string.IsNullOrEmpty(name))
                {
                    name = "Legal";
                }
                // The path is recomputed on every call, so it follows any change to the temporary
                // folder setting.
                return Path.Combine(Path.Combine(Path.Combine(Path.GetTempPath(), "Legal"), "Log"), name + ".log");
            }
        }

        public static ILog GetLog(Type type)
        {
            return new FileLog(type);
        }

        internal static void Append(Type type, LogSeverity severity, string message, Exception ex)
        {
            var sb = new StringBuilder();
            // Each line holds the local time to the millisecond, the severity in brackets and the
            // type's full name, or - when the type is null.
            sb.Append(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff"));
            sb.Append(" [").Append(severity.ToString().ToUpper()).Append("] ");
            sb.Append(type != null ? type.FullName : "-");
            if (!string.IsNullOrEmpty(message))
            {
                sb.Append(" ").Append(message);
            }
            sb.AppendLine();
            if (ex != null)
            {
                // The exception's ToString, with its type, message and stack trace, follows on its
                // own lines.
                sb.AppendLine(ex.ToString());
            }
            try
            {
                // The lock orders appends among threads of this process.
                lock (_sync)
                {
                    string path = LogFilePath;
                    // Creating the folder on every write does nothing when it already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, sb.ToString(), Encoding.UTF8);
                }
            }
            catch (IOException)
            {
                // ログが書けなくても処理は止めない
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Keeps only the type; every overload forwards to Append, using Error when the caller
        /// gives no severity and null for a missing message or exception.
        /// </summary>
        private class FileLog : ILog
        {
            private readonly Type _type;

            public FileLog(Type type)
            {
                _type = type;
            }

            public void Write(Exception ex)
            {
                Append(_type, LogSeverity.Error, null, ex);
            }

            public void Write(Exception ex, string message)
            {
                Append(_type, LogSeverity.Error, message, ex);
            }

            public void Write(Exception ex, string message, LogSeverity severity)
            {
                Append(_type, severity, message, ex);
            }

            public void Write(LogSeverity severity, string message)
            {
                Append(_type, severity, message, null);
            }
        }
    }
}
