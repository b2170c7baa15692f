using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Legal.Tests.JalsaLia36
{
    public class SyncHostTests
    {
        /// <summary>
        /// Starts LTNextSyncHost (beside this assembly) as the expert system does and waits for it;
        /// a dialog left open would keep it running, so a run past the limit fails.
        /// </summary>
        private static int Run(string args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LTNextSyncHost.exe");
            using (var p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false }))
            {
                if (!p.WaitForExit(60000))
                {
                    p.Kill();
                    Assert.Fail("LTNextSyncHost " + args + " did not end (a message box is open)");
                }
                return p.ExitCode;
            }
        }

        [Fact]
        public void CloudActionsEndQuietlyWithoutAStoredCustomerNumber()
        {
            // No customer number and password are stored on this machine: AuthenticateReady is false,
            // so each cloud action returns before any licence check, sync or message.
            Assert.Equal(0, Run("/action=sync_lcloud_schedule /entitytype=mmrschedule"));
            Assert.Equal(0, Run("/action=\"ShowMypageUrl\" /staffid=3"));
        }

        [Fact]
        public void AnUnknownActionDoesNothing()
        {
            Assert.Equal(0, Run("/action=nosuchaction /basepath=" + Path.GetTempPath()));
        }
    }
}
