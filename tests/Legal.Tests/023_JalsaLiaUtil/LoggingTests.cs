using System;
using System.IO;
using JalsaLia.Util.Logging;
using Xunit;

namespace Legal.Tests.JalsaLiaUtil
{
    public class LoggingTests
    {
        [Fact]
        public void Write_AppendsSeverityTypeMessageAndExceptionToTheLogFile()
        {
            ILog log = Logger.GetLog(typeof(LoggingTests));
            string marker = Guid.NewGuid().ToString("N");

            log.Write(new InvalidOperationException("boom-" + marker), "DispatcherUnhandledException", LogSeverity.Fatal);
            log.Write(LogSeverity.Warn, "warn-" + marker);

            string text = File.ReadAllText(Logger.LogFilePath);
            Assert.Contains("[FATAL] " + typeof(LoggingTests).FullName + " DispatcherUnhandledException", text);
            Assert.Contains("System.InvalidOperationException: boom-" + marker, text);
            Assert.Contains("[WARN] " + typeof(LoggingTests).FullName + " warn-" + marker, text);
        }
    }
}
