using System;
using System.IO;
using System.Text;
using Legal.Tests.JalsaLiaUtil;
using Legal.Tokinet.OnlineShinsei.Shinsei;
using Xunit;

namespace Legal.Tests.LegalTokinet
{
    /// <summary>
    /// The lock an online application takes before it is edited, signed or sent (one lock file an
    /// application ID under the data folder).
    /// </summary>
    public class ShinseiLockTests
    {
        [Fact]
        public void GetLockShinsei_LocksAndReleasesTheApplication()
        {
            using (var t = new TempDir())
            {
                var locks = new ShinseiLock(t.Path);
                string lockFile = t.Combine("Lock", "abc.lock");
                using (OLShinseiLock l = locks.GetLockShinsei("abc"))
                {
                    Assert.True(l.IsLocked);
                    Assert.True(File.Exists(lockFile));
                    Assert.Equal(Environment.MachineName, l.LockedMachineName);
                }
                Assert.False(File.Exists(lockFile));
            }
        }

        [Fact]
        public void GetLockShinsei_HeldByAnother_IsNotLocked()
        {
            using (var t = new TempDir())
            {
                Directory.CreateDirectory(t.Combine("Lock"));
                string lockFile = t.Combine("Lock", "abc.lock");
                using (var other = new FileStream(lockFile, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    byte[] b = Encoding.UTF8.GetBytes("OTHERPC：bob");
                    other.Write(b, 0, b.Length);
                    other.Flush();

                    using (OLShinseiLock l = new ShinseiLock(t.Path).GetLockShinsei("abc"))
                    {
                        Assert.False(l.IsLocked);
                    }
                }
                // The failed lock leaves the other holder's file alone.
                Assert.True(File.Exists(lockFile));
            }
        }
    }
}
