/*
 * Runs SymbolMap, G2ConnectionPath, G2ProfileService, UserLic, AdminAuthService,
 * Jis2004FontChecker and ProfileUtil against user folders that exist only for one test. The
 * constructor points both XDG variables at a fresh root, and Dispose restores the earlier values
 * and removes the root. The tests cover macro expansion, shared and user profile layering, an INI
 * read without a system folder, password hashing, and Shift_JIS INI editing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using JalsaLia.Util;
using Legal.G2Bridge.G2ENV;
using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using Xunit;

namespace Legal.Tests.LegalG2Bridge
{
    /// <summary>
    /// The symbols of SymbolMap.xml resolve under this machine's user folders, which Mono takes
    /// from XDG_DATA_HOME and XDG_CONFIG_HOME: each test points them at a folder of its own. Tests
    /// that do the same join the collection "UserFolders", so that they do not run side by side.
    /// </summary>
    [Collection("UserFolders")]
    public class G2ENVTests : IDisposable
    {
        /// <summary>
        /// A new root is used for each test, so no earlier test's files are visible.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "G2ENVTests_" + Guid.NewGuid().ToString("N"));
        private readonly string _data;
        private readonly string _config;
        /// <summary>
        /// The earlier values are captured when the fields are initialized, before the constructor
        /// changes the variables; if a variable was unset, restoring null removes it again.
        /// </summary>
        private readonly string _oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string _oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public G2ENVTests()
        {
            _data = Path.Combine(_root, "data");
            _config = Path.Combine(_root, "config");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _data);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _config);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _oldData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfig);
            // Some tests write nothing, so the root may not exist when Dispose runs.
            if (Directory.Exists(_root))
            {
                Directory.Delete(_root, true);
            }
        }

        [Fact]
        public void PathMacros_ExpandToFoldersUnderTheUsersDataFolder()
        {
            // Both paths are expected under the data folder, which shows that the connection paths
            // resolve through the redirected XDG_DATA_HOME.
            Assert.Equal(Path.Combine(_data, "Legal", "LglData", "UsrData", "Safe", "tokinet"), G2ConnectionPath.IDPasswordSafeFilePath);
            Assert.Equal(Path.Combine(_data, "Legal", "LglLocal", "Work", "Tokinet", "Shorijokyo"), G2ConnectionPath.ShoriJokyoSessionRootPath);
            // A symbol built on another one: SysDataDir is under LglOrgFilesDir.
            Assert.Equal(Path.Combine(_data, "Legal", "OrgFiles", "SysData", "Rights", "Default"),
                SymbolMap.Instance.GetEvalString("$(SysDataDir)Rights\\Default"));
        }

        [Fact]
        public void UnknownMacro_IsLeftAsWritten()
        {
            // A macro with no matching symbol stays in the string unchanged instead of becoming
            // empty.
            Assert.Equal("$(NoSuchDir)Safe\\tokinet", SymbolMap.Instance.GetEvalString("$(NoSuchDir)Safe\\tokinet"));
        }

        [Fact]
        public void Profile_SavedAndLoadedBack_UserLayerWinsAndSymbolsExpand()
        {
            IKVBag shared = new KVBag();
            shared.SetValue("Mode", "shared");
            shared.SetValue("Folder", "$(UsrDataDir)Sync");
            // The shared layer holds a Mode and a Folder that contains a macro; the user layer
            // then sets only Mode.
            G2ProfileService.SaveSharedProfile("Sync\\Session.ini", "Jiken", shared);
            IKVBag user = new KVBag();
            user.SetValue("Mode", "user");
            G2ProfileService.SaveProfile("Sync\\Session.ini", "Jiken", user);

            // The section is asked for as "jiken" after being saved as "Jiken", so section names
            // are expected to match without regard to case.
            IKVBag loaded = G2ProfileService.LoadProfile("Sync\\Session.ini", "jiken");
            // The shared save is expected to land under the data root's SysConfig\Profile folder,
            // keeping the relative path.
            Assert.True(File.Exists(Path.Combine(SymbolMap.Instance.GetEvalString("$(LglDataRootDir)"), "SysConfig", "Profile", "Sync", "Session.ini")));
            Assert.Equal("user", loaded["Mode"]);
            // Folder comes from the shared layer and its macro is expanded on load, so it points
            // into the user data folder.
            Assert.Equal(Path.Combine(_data, "Legal", "LglData", "UsrData", "Sync"), loaded["Folder"]);

            // Saving again replaces the user's whole section: the key it no longer has falls back.
            IKVBag again = new KVBag();
            again.SetValue("Count", "1");
            G2ProfileService.SaveProfile("Sync\\Session.ini", "Jiken", again);
            loaded = G2ProfileService.LoadProfile("Sync\\Session.ini", "Jiken");
            Assert.Equal("shared", loaded["Mode"]);
            Assert.Equal("1", loaded["Count"]);
        }

        [Fact]
        public void HoshuID_IsReadFromTheWhatsNewIni_WithoutASystemFolder()
        {
            // UserLic caches the value in a static field, so the field is cleared first to force a
            // read from the file. It is cleared again afterwards so that no other test sees this
            // value.
            FieldInfo cached = typeof(UserLic).GetField("_hoshuID", BindingFlags.NonPublic | BindingFlags.Static);
            cached.SetValue(null, null);
            Directory.CreateDirectory(Path.GetDirectoryName(G2ConnectionPath.WhatsNewIniFilePath));
            File.WriteAllText(G2ConnectionPath.WhatsNewIniFilePath, "[UserLicense]\r\nUID=123456\r\n");

            Assert.Equal("123456", UserLic.HoshuID);
            cached.SetValue(null, null);
        }

        [Fact]
        public void AdminPassword_IsStoredAsHashAndAuthenticates()
        {
            // The fresh folder has no admin settings yet, so no password is in use.
            Assert.False(AdminAuthService.Instance.IsUsing);
            AdminAuthService.Instance.SetPasswordHash(AdminAuthService.CreateHashString("secret"));

            Assert.True(File.Exists(G2ConnectionPath.AdminSettingPath));
            // Only the hash is written to the settings file; the plain password never appears in
            // it.
            Assert.DoesNotContain("secret", File.ReadAllText(G2ConnectionPath.AdminSettingPath));
            Assert.True(AdminAuthService.Instance.IsUsing);
            Assert.True(AdminAuthService.Instance.Authenticate("secret"));
            // Authentication is case-sensitive, so "Secret" is refused.
            Assert.False(AdminAuthService.Instance.Authenticate("Secret"));
        }

        [Fact]
        public void Jis2004Setting_IsReadFromTheWinProfileIni()
        {
            string dir = SymbolMap.Instance.GetEvalString("$(WinProfile)");
            Directory.CreateDirectory(dir);
            // The other section sets jis2004=1, and EnvData has a comment line and a padded,
            // upper-case key set to 0. A false result shows that only EnvData is read and that the
            // key is trimmed and matched without regard to case.
            File.WriteAllText(Path.Combine(dir, "LglWdCmd.ini"), "[Other]\r\njis2004=1\r\n[EnvData]\r\n; 0 = none\r\n JIS2004 = 0 \r\n");

            Assert.False(Jis2004FontChecker.IsInstalled2004());
        }

        [Fact]
        public void WriteProfile_ReplacesTheKeyAndKeepsOtherSectionsInShiftJis()
        {
            Directory.CreateDirectory(_root);
            string file = Path.Combine(_root, "UserInfo.ini");
            // Code page 932 is Shift_JIS, the encoding the profile functions are expected to keep.
            Encoding sjis = Encoding.GetEncoding(932);
            File.WriteAllText(file, "[LastUser]\r\nid=\"old\"\r\n\r\n[Users]\r\n1=山田\r\n", sjis);

            // "lastuser" and "ID" match "[LastUser]" and "id" without regard to case, so the value
            // is replaced in place. Writing to "New" adds a section that did not exist.
            Assert.True(ProfileUtil.WriteProfile(file, "lastuser", "ID", "田中"));
            Assert.True(ProfileUtil.WriteProfile(file, "New", "k", "v"));

            var users = new Dictionary<string, string>();
            ProfileUtil.LoadProfile(file, "Users", users);
            Assert.Equal("山田", users["1"]);
            var last = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            ProfileUtil.LoadProfile(file, "LastUser", last);
            // The existing key is replaced, not added a second time under its new spelling.
            Assert.Single(last);
            Assert.Equal("田中", last["id"]);
            Assert.Contains("[New]\r\nk=v\r\n", File.ReadAllText(file, sjis));

            // A section removed with a null key, and a file that is not there, give nothing.
            ProfileUtil.WritePrivateProfileString("Users", null, null, file);
            users.Clear();
            ProfileUtil.LoadProfile(file, "Users", users);
            // Loading from a missing file adds nothing and does not throw.
            ProfileUtil.LoadProfile(Path.Combine(_root, "none.ini"), "Users", users);
            Assert.Empty(users);
        }
    }
}
