using System;
using System.IO;
using Legal.Tests.JalsaLiaUtil;
using Legal.Tokinet.Anken;
using Legal.Tokinet.Anken.Shinsei.Shintaku;
using Xunit;

namespace Legal.Tests.LegalTokinet
{
    /// <summary>
    /// Rules the case screens rest on: the payment status text of the payment notice, and the trust
    /// file view (/Action=ShintakuView), which opens a copy in the work folder.
    /// </summary>
    public class AnkenRulesTests
    {
        [Fact]
        public void GetNofuJokyoString_NamesUnpaidAndPaid()
        {
            Assert.Equal("未納付", SyoriJokyoUtility.GetNofuJokyoString(1));
            Assert.Equal("納付済", SyoriJokyoUtility.GetNofuJokyoString(2));
            Assert.Equal("9", SyoriJokyoUtility.GetNofuJokyoString(9));
        }

        [Fact]
        public void ShintakuPreview_CopiesTheFileIntoTheWorkFolderOnce()
        {
            using (var t = new TempDir())
            {
                Directory.CreateDirectory(t.Combine("src"));
                File.WriteAllText(t.Combine("src", "shintaku.xml"), "<a/>");
                var ctx = new PreviewCtx { Folderpath = t.Combine("src"), FileName = "shintaku.xml", WorkFolder = t.Combine("work") };

                string shown = ShintakuUtility.Instance.GetPreviewFile(ctx);
                Assert.Equal(Path.GetFullPath(t.Combine("work", "shintaku.xml")), shown);
                Assert.Equal("<a/>", File.ReadAllText(shown));

                // An existing copy is kept as it is.
                File.WriteAllText(shown, "<b/>");
                ShintakuUtility.Instance.GetPreviewFile(ctx);
                Assert.Equal("<b/>", File.ReadAllText(shown));
            }
        }

        [Fact]
        public void ShintakuPreview_RefusesNamesOutsideTheWorkFolderAndMissingFiles()
        {
            using (var t = new TempDir())
            {
                Directory.CreateDirectory(t.Combine("src", "sub"));
                File.WriteAllText(t.Combine("src", "x.xml"), "<a/>");
                var outside = new PreviewCtx { Folderpath = t.Combine("src", "sub"), FileName = Path.Combine("..", "x.xml"), WorkFolder = t.Combine("work") };
                Assert.Throws<ArgumentException>(() => ShintakuUtility.Instance.GetPreviewFile(outside));

                var missing = new PreviewCtx { Folderpath = t.Combine("src"), FileName = "none.xml", WorkFolder = t.Combine("work") };
                Assert.Throws<FileNotFoundException>(() => ShintakuUtility.Instance.GetPreviewFile(missing));
            }
        }
    }
}
