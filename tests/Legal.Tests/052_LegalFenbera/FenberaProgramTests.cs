using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Legal.Tests.LegalFenbera
{
    public class FenberaProgramTests
    {
        [Fact]
        public void ExitsWithMinusOneWhenNoStaffIsChosen()
        {
            // The partner product's DB (MmrMain) is not here, so no staff is remembered, and the
            // staff picker cannot open under Mono: the program reports "no staff ID" as its exit code.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LegalFenbera.exe");
            using (var p = Process.Start(new ProcessStartInfo(exe) { UseShellExecute = false }))
            {
                Assert.True(p.WaitForExit(60000), "LegalFenbera did not end");
                // -1 as the OS keeps an exit code: 255 on Linux, -1 on Windows.
                Assert.Equal(255, p.ExitCode & 0xFF);
            }
        }
    }
}
