/*
 * Checks the group and action definition files behind the authentication window. Every group and
 * action key in the lists must have a title in the shipped Config files. The test also shows that
 * GroupSettingFolder compares keys without regard to case, lets a later duplicate replace an
 * earlier entry whole, and keeps its entries when a file is missing. Each test has its own
 * temporary folder path; the folder is made only by the test that uses it and removed in Dispose.
 */
using System;
using System.IO;
using JalsaLia.NAuth.Model;
using JalsaLia.Util;
using Xunit;

namespace Legal.Tests.JalsaLiaNAuth
{
    /// <summary>
    /// The definitions the authentication window reads from &lt;ResourceDir&gt;\Config (AuthMainWindowVM
    /// builds each group and action from them and fails on a missing key).
    /// </summary>
    public class AuthConfigTests : IDisposable
    {
        /// <summary>
        /// The shipped files are read from beside the test assembly, under
        /// 021_JalsaLiaNAuth/Config.
        /// </summary>
        private static readonly string ConfigDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "021_JalsaLiaNAuth", "Config");
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "nauth-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The first test never creates the folder, so the delete throws
            // DirectoryNotFoundException, an IOException, which is ignored.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void ShippedDefinitionsHoldEveryGroupAndActionTheWindowAsksFor()
        {
            var groups = new GroupSettingFolder();
            groups.Load(Path.Combine(ConfigDir, "Groups.xml"));
            foreach (var key in new[] { "法人証明書", "証明書確認", "電子金庫", "PDF署名", "XML署名", "PKCS#7署名", "暗号化" })
            {
                // GetSetting returns null for an unknown key, so a missing key fails by throwing
                // on Title, not by this assert; the key is the assert's message.
                Assert.False(string.IsNullOrEmpty(groups.GetSetting(key).Title), key);
            }

            var actions = new ActionSettingFolder();
            actions.Load(Path.Combine(ConfigDir, "Actions.xml"));
            foreach (var key in new[] { "電子金庫", "申請ＦＤ作成", "申請ＦＤ確認", "証明書取得", "証明書確認", "結果ファイル確認", "証明書操作",
                "PKCS#7署名", "PKCS#7署名検証", "暗号化", "復号化", "XML署名検証", "公文書検証", "Acrobatプラグイン", "SkyPDFプラグイン", "嘱託文書検証" })
            {
                Assert.False(string.IsNullOrEmpty(actions.GetSetting(key).Title), key);
            }
        }

        [Fact]
        public void GroupKeysIgnoreCaseALaterDuplicateWinsAndAMissingFileKeepsWhatWasLoaded()
        {
            Directory.CreateDirectory(_dir);
            string file = Path.Combine(_dir, "Groups.xml");
            File.WriteAllText(file,
                "<Groups>" +
                "<Group><Key>Sign</Key><Title>first</Title><CommentAlways>true</CommentAlways></Group>" +
                "<Group><Key>SIGN</Key><Title>second</Title></Group>" +
                "</Groups>");
            var groups = new GroupSettingFolder();
            groups.Load(file);

            // The lookup uses lowercase, while the file holds Sign and SIGN.
            var s = groups.GetSetting("sign");
            Assert.Equal("second", s.Title);
            // CommentAlways is false because the second entry replaced the first whole; no fields
            // were merged.
            Assert.False(s.CommentAlways);
            Assert.Null(groups.GetSetting("Crypto"));

            // Loading a file that doesn't exist throws nothing and leaves the loaded entries in
            // place.
            groups.Load(Path.Combine(_dir, "none.xml"));
            Assert.Equal("second", groups.GetSetting("Sign").Title);
        }
    }
}
