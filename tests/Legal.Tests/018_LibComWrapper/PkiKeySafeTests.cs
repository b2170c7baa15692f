using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Legal.LibComWrapper.PKI;
using Xunit;

namespace Legal.Tests.LibComWrapper
{
    public class PkiKeySafeTests : IDisposable
    {
        private const int E_ACCESSDENIED = unchecked((int)0x80070005);
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "legal-tests-" + Guid.NewGuid().ToString("N"));

        public PkiKeySafeTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private static List<string> Tokens(PkiKeySafeFolder folder)
        {
            var list = new List<string>();
            using (var e = folder.getEnumDataToken())
            {
                while (!e.isEndData())
                {
                    using (var data = e.getData())
                    {
                        list.Add(data.getDataTokenType() + ":" + e.getNVStr(PkiKeySafeConstants.KSDataTk_FN_Title) + "." +
                            e.getNVStr(PkiKeySafeConstants.KSDataTk_FN_Ext) + "=" + Encoding.UTF8.GetString(data.exportTo()));
                    }
                    e.nextData();
                }
            }
            return list;
        }

        [Fact]
        public void FoldersAndDataTokensPersistInTheSafeFile()
        {
            string path = Path.Combine(_dir, "keysafe.dat");
            string file = Path.Combine(_dir, "山田.xml");
            File.WriteAllText(file, "<AuthInfo/>");

            using (var safe = PkiKeySafeMgr.Instance.openKeySafeEz(true, path, "user", "pw", IntPtr.Zero))
            {
                Assert.Null(safe.findKeySafeFolderByName("idpwd"));
                using (var folder = safe.openKeySafeFolder("idpwd"))
                {
                    folder.addMemoDataToken("山田", "秘密1", IntPtr.Zero);
                    folder.addFileDataToken(file, IntPtr.Zero);
                }
                using (var other = safe.openKeySafeFolder("rireki"))
                {
                    other.addMemoDataToken("x", "y", IntPtr.Zero);
                }
            }

            using (var safe = PkiKeySafeMgr.Instance.openKeySafeEz(false, path, "user", "pw", IntPtr.Zero))
            {
                using (var folder = safe.findKeySafeFolderByName("idpwd"))
                {
                    Assert.Equal(new[] { "1:山田.=秘密1", "2:山田.xml=<AuthInfo/>" }, Tokens(folder));
                    using (var e = folder.getEnumDataToken())
                    {
                        DateTime updt = DateTime.ParseExact(e.getNVStr(PkiKeySafeConstants.KSDataTk_FN_LastUpdate), "yyyy/MM/dd HH:mm:ss", null);
                        Assert.True((DateTime.Now - updt).TotalMinutes < 5);
                        using (var data = e.getData()) data.destroy();
                    }
                    Assert.Equal(new[] { "2:山田.xml=<AuthInfo/>" }, Tokens(folder));
                }
                using (var rireki = safe.findKeySafeFolderByName("rireki"))
                {
                    safe.deleteFolder(rireki.FolderID);
                }
            }

            using (var safe = PkiKeySafeMgr.Instance.openKeySafeEz(false, path, "user", "pw", IntPtr.Zero))
            {
                Assert.Null(safe.findKeySafeFolderByName("rireki"));
                using (var folder = safe.findKeySafeFolderByName("idpwd"))
                {
                    Assert.Equal(new[] { "2:山田.xml=<AuthInfo/>" }, Tokens(folder));
                }
            }
            var refused = Assert.ThrowsAny<Exception>(() => PkiKeySafeMgr.Instance.openKeySafeEz(false, path, "other", "pw", IntPtr.Zero));
            Assert.Equal(E_ACCESSDENIED, refused.HResult);
        }
    }
}
