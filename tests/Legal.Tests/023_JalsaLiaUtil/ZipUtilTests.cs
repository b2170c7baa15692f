using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using JalsaLia.Util.Zip;
using Xunit;

namespace Legal.Tests.JalsaLiaUtil
{
    public class ZipUtilTests
    {
        private static void MakeSource(string dir)
        {
            Directory.CreateDirectory(Path.Combine(dir, "添付書類"));
            File.WriteAllText(Path.Combine(dir, "申請書.xml"), "<申請書/>");
            File.WriteAllText(Path.Combine(dir, "添付書類", "登記原因証明情報.pdf"), "pdf");
        }

        [Fact]
        public void CreateZipFile932_WritesShiftJisNames_AndExtractsBack()
        {
            using (var t = new TempDir())
            {
                string src = t.Combine("src"), zip = t.Combine("out.zip"), dst = t.Combine("dst");
                MakeSource(src);

                ZipUtil.CreateZipFile932(zip, src, string.Empty);

                // The names are stored as code page 932 bytes, without the UTF-8 flag.
                byte[] raw = File.ReadAllBytes(zip);
                byte[] sjis = Encoding.GetEncoding(932).GetBytes("添付書類/登記原因証明情報.pdf");
                Assert.True(IndexOf(raw, sjis) >= 0);
                using (var archive = ZipFile.Open(zip, ZipArchiveMode.Read, Encoding.GetEncoding(932)))
                {
                    Assert.Equal(new[] { "添付書類/登記原因証明情報.pdf", "申請書.xml" },
                        archive.Entries.Select(e => e.FullName).OrderBy(n => n, System.StringComparer.Ordinal).ToArray());
                }
                Assert.True(ZipUtil.IsZipFile(zip, ZipUtil.GetCreateParam932()));

                ZipUtil.ExtractZipAll(zip, dst);
                Assert.Equal("<申請書/>", File.ReadAllText(Path.Combine(dst, "申請書.xml")));
                Assert.Equal("pdf", File.ReadAllText(Path.Combine(dst, "添付書類", "登記原因証明情報.pdf")));
            }
        }

        [Fact]
        public void IsZipFile_RejectsAFileThatIsNotAZip()
        {
            using (var t = new TempDir())
            {
                string file = t.Combine("yoshiki.zip");
                File.WriteAllText(file, "<html>maintenance</html>");
                Assert.False(ZipUtil.IsZipFile(file, ZipUtil.GetCreateParam932()));
            }
        }

        [Fact]
        public void PasswordZip_NeedsTheRightPassword()
        {
            using (var t = new TempDir())
            {
                string src = t.Combine("src"), zip = t.Combine("export.zip");
                MakeSource(src);
                ZipToolCreateParam param = ZipUtil.GetCreateParam932();
                param.Password = "pass1234";
                ZipUtil.CreateZipFile932(zip, src, null, param);

                // No password and a wrong password are both told apart from other failures.
                Assert.Throws<ZipUtil.MyBadPasswordException>(() => ZipUtil.ExtractZipAll(zip, t.Combine("none")));
                ZipToolCreateParam wrong = ZipUtil.GetCreateParam932();
                wrong.Password = "other";
                Assert.Throws<ZipUtil.MyBadPasswordException>(() => ZipUtil.ExtractZipAll(zip, t.Combine("wrong"), wrong));

                ZipToolCreateParam right = ZipUtil.GetCreateParam932();
                right.Password = "pass1234";
                ZipUtil.ExtractZipAll(zip, t.Combine("ok"), right);
                Assert.Equal("pdf", File.ReadAllText(t.Combine("ok", "添付書類", "登記原因証明情報.pdf")));
            }
        }

        [Fact]
        public void ZipCreator_PutsEachItemUnderItsFolderInTheArchive()
        {
            using (var t = new TempDir())
            {
                string src = t.Combine("src"), zip = t.Combine("submit.zip");
                MakeSource(src);
                using (IZipCreator zc = ZipUtil.CreateDefaultZipCreator(new ZipToolCreateParam()))
                {
                    zc.AddItem(Path.Combine(src, "申請書.xml"), "");
                    zc.AddItem(Path.Combine(src, "添付書類", "登記原因証明情報.pdf"), "offdoc");
                    zc.Save(zip);
                }
                using (var archive = ZipFile.OpenRead(zip))
                {
                    Assert.Equal(new[] { "offdoc/登記原因証明情報.pdf", "申請書.xml" },
                        archive.Entries.Select(e => e.FullName).OrderBy(n => n, System.StringComparer.Ordinal).ToArray());
                }
            }
        }

        private static int IndexOf(byte[] hay, byte[] needle)
        {
            for (int i = 0; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }
    }
}
