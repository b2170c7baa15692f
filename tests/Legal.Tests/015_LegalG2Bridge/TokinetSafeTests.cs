/*
 * Stores a user in the 登記情報 safe, changes the password, and checks the stored fields, the password
 * history, the absence of the plain password in the safe file, and deletion. Each test points
 * XDG_DATA_HOME and XDG_CONFIG_HOME at subfolders of its own temporary root. Dispose restores both
 * variables and deletes the root. The VendorWork folder made in the constructor is left in place.
 */
using System;
using System.IO;
using System.Linq;
using Legal.G2Bridge.Tokinet.DataModel;
using Xunit;

namespace Legal.Tests.LegalG2Bridge
{
    /// <summary>
    /// The 登記情報 safe keeps its files under the user's folders (SymbolMap.xml), pointed here at a
    /// folder of the test's own (see G2ENVTests).
    /// </summary>
    [Collection("UserFolders")]
    public class TokinetSafeTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "TokinetSafeTests_" + Guid.NewGuid().ToString("N"));
        private readonly string _oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        /// <summary>
        /// Both variables are saved, because the safe's files are placed through both of them.
        /// </summary>
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public TokinetSafeTests()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(_root, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(_root, "config"));
            // The host's work folder, where the safe writes a user's history before importing it.
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "VendorWork"));
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        [Fact]
        public void ToukiJouhouSafe_StoresAUserAndReadsItBackWithItsPasswordHistory()
        {
            ToukiJouhouSafe.SetUserInfo(new ToukijouhouUserInfo("user01") { Password = "abcdefg1", UserType = "法人用", Memo = "本店" });
            // A second password for the same user: GetUserInfo then reports this one, and the
            // history, read with true, holds both in the order they were set.
            ToukiJouhouSafe.SaveUserPassword("user01", "abcdefg2");

            Assert.Equal(new[] { "user01" }, ToukiJouhouSafe.GetUserNameList());
            var info = ToukiJouhouSafe.GetUserInfo("user01");
            Assert.Equal("abcdefg2", info.Password);
            Assert.Equal("法人用", info.UserType);
            Assert.Equal("本店", info.Memo);
            // Modify is expected to be filled once the user has been stored.
            Assert.NotNull(info.Modify);
            Assert.Equal(new[] { "abcdefg1", "abcdefg2" }, ToukiJouhouSafe.GetUserPasswords("user01", true).Select(p => p.Password).ToArray());

            // The safe file holds no plain text.
            string safeFile = Legal.G2Bridge.G2ENV.G2ConnectionPath.TkjIDPasswordSafeFilePath;
            // Only the current password is looked for, with the file read as text.
            Assert.DoesNotContain("abcdefg2", File.ReadAllText(safeFile));

            ToukiJouhouSafe.DeleteUserInfo("user01");
            Assert.Empty(ToukiJouhouSafe.GetUserNameList());
            // An unknown user, after deletion, reads as an empty string and an empty history, not
            // as null.
            Assert.Equal(string.Empty, ToukiJouhouSafe.GetUserPassword("user01"));
            Assert.Empty(ToukiJouhouSafe.GetUserPasswords("user01", false));
        }
    }
}
