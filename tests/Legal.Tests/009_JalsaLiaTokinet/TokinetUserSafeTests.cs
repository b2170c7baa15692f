/*
 * Tests TokinetUserSafe, which keeps applicant IDs and passwords in an encrypted key-safe file
 * opened through PkiKeySafeMgr. Each test gets its own temporary folder, and the safe file lives
 * in a Safe subfolder that the first successful add brings into being. The tests cover storing,
 * replacing and reading entries back through a fresh instance, a file that holds no plain text,
 * and refusal of a wrong password. They also cover a damaged stored list that makes an add fail
 * without touching the file, and the separate exceptions for an absent safe and an unknown user.
 */
using System;
using System.IO;
using System.Text;
using JalsaLia.Tokinet;
using Legal.LibComWrapper.PKI;
using Xunit;

namespace Legal.Tests.JalsaLiaTokinet
{
    public class TokinetUserSafeTests : IDisposable
    {
        /// <summary>
        /// This is the HResult expected when the key safe is opened with a wrong password.
        /// </summary>
        private const int E_ACCESSDENIED = unchecked((int)0x80070005);
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "legal-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A property rather than a field, so the path is built after _dir is set; the constructor
        /// creates only _dir, not the Safe subfolder.
        /// </summary>
        private string SafePath { get { return Path.Combine(_dir, "Safe", "tokinet.safe"); } }

        public TokinetUserSafeTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void StoresApplicantIdsAndReadsThemBackFromTheKeySafe()
        {
            var safe = new TokinetUserSafe(SafePath);
            Assert.True(safe.AddTokinetShinseiUserID(new TokinetShinseiUserID { id = "shinsei01", password = "pass-01", hidden = false, Memo = "本店" }));
            Assert.True(safe.AddTokinetShinseiUserID(new TokinetShinseiUserID { id = "shinsei02", password = "pass-02", hidden = true }));
            // The same id again replaces the entry and moves it to the end.
            Assert.True(safe.AddTokinetShinseiUserID(new TokinetShinseiUserID { id = "shinsei01", password = "pass-01b", hidden = false, Memo = "本店" }));

            var reread = new TokinetUserSafe(SafePath);
            // The spaces around the id are trimmed before lookup, so " shinsei01 " finds the
            // replaced entry.
            Assert.Equal("pass-01b", reread.GetShinseiUserPassword(" shinsei01 "));
            Assert.Equal("pass-02", reread.GetShinseiUserPassword("shinsei02"));
            var all = reread.GetShinseisyaIDsALL();
            // shinsei02 comes first because the replaced shinsei01 was moved to the end; hidden
            // and Memo survive the reread.
            Assert.Equal(new[] { "shinsei02", "shinsei01" }, Array.ConvertAll(all, i => i.id));
            Assert.True(all[0].hidden);
            Assert.Equal("本店", all[1].Memo);
            string user, password;
            // The last entry in stored order is shinsei01, so its id and new password are
            // returned.
            reread.GetLastShinseiUserPassword(out user, out password);
            Assert.Equal("shinsei01", user);
            Assert.Equal("pass-01b", password);

            // The file keeps no plain text, and the safe refuses another password.
            byte[] raw = File.ReadAllBytes(SafePath);
            Assert.DoesNotContain("pass-01b", Encoding.UTF8.GetString(raw));
            Assert.DoesNotContain("shinsei01", Encoding.UTF8.GetString(raw));
            // The safe is opened directly with a different password so the failure comes from the
            // key safe itself rather than from TokinetUserSafe.
            using (var mgr = PkiKeySafeMgr.Instance)
            {
                var refused = Assert.ThrowsAny<Exception>(() => mgr.openKeySafeEz(false, SafePath, "KEY_SAFE_USER_ID_PLACEHOLDER", "wrong", IntPtr.Zero));
                Assert.Equal(E_ACCESSDENIED, refused.HResult);
            }
        }

        [Fact]
        public void AddLeavesAStoredListThatCannotBeReadAsItIs()
        {
            // The stored list is cut short, so it cannot be read back.
            string staged = Path.Combine(_dir, "idpassword.xml");
            File.WriteAllText(staged, "<IDPassword><Item id=\"shinsei01\" password=\"pass-01\"");
            Directory.CreateDirectory(Path.GetDirectoryName(SafePath));
            using (var mgr = PkiKeySafeMgr.Instance)
            using (var keySafe = mgr.openKeySafeEz(true, SafePath, "KEY_SAFE_USER_ID_PLACEHOLDER", "KEY_SAFE_USER_PW_PLACEHOLDER", IntPtr.Zero))
            using (var folder = keySafe.openKeySafeFolder("tokinet"))
            {
                // Adding the staged file as a token to the folder named tokinet puts the broken
                // list where TokinetUserSafe reads it.
                folder.addFileDataToken(staged, IntPtr.Zero);
            }
            // This snapshot is compared byte for byte after the failed add, which shows that a
            // failing add writes nothing to the file.
            byte[] stored = File.ReadAllBytes(SafePath);

            var safe = new TokinetUserSafe(SafePath);
            Assert.Throws<TokinetShinseiUserSafeException>(() => safe.AddTokinetShinseiUserID(new TokinetShinseiUserID { id = "shinsei02", password = "pass-02" }));
            Assert.Equal(stored, File.ReadAllBytes(SafePath));
        }

        [Fact]
        public void UnknownUserAndMissingSafeAreReportedApart()
        {
            var safe = new TokinetUserSafe(SafePath);
            // With no safe file present, the lookup wraps the underlying error in
            // TokinetShinseiUserSafeException, and its inner HResult is checked.
            var missing = Assert.Throws<TokinetShinseiUserSafeException>(() => safe.GetShinseiUserPassword("nobody"));
            Assert.Equal(unchecked((int)0x80070002), missing.InnerException.HResult);
            // The full list, by contrast, comes back empty instead of throwing when there is no
            // safe.
            Assert.Empty(safe.GetShinseisyaIDsALL());
            // An empty id is rejected with false rather than an exception.
            Assert.False(safe.AddTokinetShinseiUserID(new TokinetShinseiUserID { id = "" }));

            safe.AddTokinetShinseiUserID(new TokinetShinseiUserID { id = "shinsei01", password = "p" });
            // Lookup is case sensitive, so Shinsei01 does not match shinsei01, and the exception
            // keeps the name exactly as it was asked for.
            var notFound = Assert.Throws<TokinetShinseiUserNotFoundException>(() => safe.GetShinseiUserPassword("Shinsei01"));
            Assert.Equal("Shinsei01", notFound.UserName);
        }
    }
}
