using System.IO;
using System.Xml.Linq;
using JalsaLia.Util.IO;
using JalsaLia.Util.Xml;
using Xunit;

namespace Legal.Tests.JalsaLiaUtil
{
    public class IOUtilsTests
    {
        [Fact]
        public void CopyDirectory_CopiesNestedFilesAndOverwrites_DeleteDirectoryRemovesReadOnlyFiles()
        {
            using (var t = new TempDir())
            {
                string src = t.Combine("src"), dst = t.Combine("dst");
                Directory.CreateDirectory(Path.Combine(src, "Gaiji"));
                File.WriteAllText(Path.Combine(src, "a.xml"), "new");
                File.WriteAllText(Path.Combine(src, "Gaiji", "X1.bmp"), "bmp");
                Directory.CreateDirectory(dst);
                File.WriteAllText(Path.Combine(dst, "a.xml"), "old");
                File.SetAttributes(Path.Combine(dst, "a.xml"), FileAttributes.ReadOnly);

                IOUtils.CopyDirectory(src, dst);

                Assert.Equal("new", File.ReadAllText(Path.Combine(dst, "a.xml")));
                Assert.Equal("bmp", File.ReadAllText(Path.Combine(dst, "Gaiji", "X1.bmp")));

                File.SetAttributes(Path.Combine(dst, "Gaiji", "X1.bmp"), FileAttributes.ReadOnly);
                IOUtils.DeleteDirectory(dst);
                Assert.False(Directory.Exists(dst));
                IOUtils.DeleteDirectory(dst); // a missing folder is not an error
            }
        }

        [Fact]
        public void OverwriteMode_KeepsTheOldFileUntilTheStreamCloses()
        {
            using (var t = new TempDir())
            {
                string path = t.Combine("share", "20240101", "Yoshiki.zip");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "old");

                using (Stream s = IOUtils.OpenTransactStream(path, IOUtils.TransactStreamMode.Overwrite))
                {
                    s.Write(new byte[] { 0x6E, 0x65, 0x77 }, 0, 3);
                    Assert.Equal("old", File.ReadAllText(path));
                }
                Assert.Equal("new", File.ReadAllText(path));
                Assert.Single(Directory.GetFiles(Path.GetDirectoryName(path)));
            }
        }

        [Fact]
        public void LockModes_ShutOutASecondOpenUntilTheFirstCloses()
        {
            using (var t = new TempDir())
            {
                string lockFile = t.Combine("resource.lock");
                using (IOUtils.OpenTransactStream(lockFile, IOUtils.TransactStreamMode.WriteLock, 5))
                {
                    Assert.Throws<IOException>(() => IOUtils.OpenTransactStream(lockFile, IOUtils.TransactStreamMode.Exclude, 0));
                }
                using (IOUtils.OpenTransactStream(lockFile, IOUtils.TransactStreamMode.Exclude, 0))
                {
                }
                // Reading a file that does not exist fails at once instead of waiting.
                Assert.Throws<FileNotFoundException>(() => IOUtils.OpenTransactStream(t.Combine("none.xml"), IOUtils.TransactStreamMode.Read));
            }
        }

        [Fact]
        public void SaveByTransactStream_ThenLoadByTransactStream_RoundTrips()
        {
            using (var t = new TempDir())
            {
                string path = t.Combine("Patch.xml");
                new XElement("Patch", new XElement("Version", "1.2.3")).SaveByTransactStream(path);
                XElement loaded = path.LoadByTransactStream();
                Assert.Equal("1.2.3", loaded.GetStringValue("Version"));
            }
        }
    }
}
