using System;
using System.IO;
using Legal.Tests.JalsaLiaUtil;
using Legal.Tokinet.ToukiOnline;
using Xunit;

namespace Legal.Tests.LegalTokinet
{
    /// <summary>
    /// AnkenInfo.xml, the case info of an online application that the case list and the editor save
    /// through AnkenCtxManager.
    /// </summary>
    public class AnkenInfoTests
    {
        [Fact]
        public void CaseInfo_ThatCannotBeBuiltIsReportedAndTheSavedFileStays()
        {
            using (var t = new TempDir())
            {
                var ctx = new AnkenCtx { AnkenMei = "案件A" };
                ctx.Save(t.Path);
                string file = AnkenCtxManager.Instance.GetAnkenInfoXml(t.Path);
                byte[] saved = File.ReadAllBytes(file);

                ctx.AnkenMei = "案件B";
                ctx.TetsudukiMei = null;
                Assert.ThrowsAny<Exception>(() => ctx.Save(t.Path));
                Assert.Equal(saved, File.ReadAllBytes(file));
            }
        }
    }
}
