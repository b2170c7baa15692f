using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JalsaLia.Util.Zip;
using Legal.Tokinet.Exchanger.DataModel;
using Legal.Tokinet.Exchanger.DataModel.Exchange;
using Xunit;

namespace Legal.Tests.TokinetExchanger
{
    /// <summary>
    /// What the case export and import (LTokinetExchanger /Action=OlAnkenExport|OlAnkenImport) rest on: the
    /// session file that 038 writes and reads back, and the work folders that zip the package, with or without
    /// a password. The password dialogs themselves are WPF windows and do not run here.
    /// </summary>
    public class ExchangePackageTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ExchangePackageTests", Guid.NewGuid().ToString("N"));

        public ExchangePackageTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void PasswordPackage_ExtractsOnlyWithItsPassword()
        {
            string zip = Path.Combine(_dir, "外部出力.zip");
            string workDir;
            using (var wd = new ZipWorkDirTransaction())
            {
                workDir = wd.WorkDirPath;
                Directory.CreateDirectory(Path.Combine(workDir, "署名・送信"));
                File.WriteAllText(Path.Combine(workDir, "署名・送信", "申請書.xml"), "<申請書/>");
                File.WriteAllText(Path.Combine(workDir, "export.xml"), "<export/>");
                wd.ToZipFile(zip, "秘密pass");
                // An existing package is never overwritten.
                Assert.Throws<ArgumentException>(() => wd.ToZipFile(zip));
            }
            // Disposing removes the work folder.
            Assert.False(Directory.Exists(workDir));

            using (var wd = new ZipWorkDirTransaction())
            {
                // Without a password, and with a wrong one, the importer gets MyBadPasswordException (and asks again).
                Assert.Throws<ZipUtil.MyBadPasswordException>(() => wd.ExtractZip(zip));
                Assert.Throws<ZipUtil.MyBadPasswordException>(() => wd.ExtractZip(zip, "違う"));

                string dst = wd.ExtractZip(zip, "秘密pass");
                Assert.StartsWith(wd.WorkDirPath, dst);
                Assert.Equal("<申請書/>", File.ReadAllText(Path.Combine(dst, "署名・送信", "申請書.xml")));
                Assert.Equal("<export/>", File.ReadAllText(Path.Combine(dst, "export.xml")));

                // A package that is not there gives no folder.
                Assert.Equal(string.Empty, wd.ExtractZip(Path.Combine(_dir, "none.zip")));
            }
        }

        [Fact]
        public void ExportSession_IsReadAndAnswered()
        {
            string session = Path.Combine(_dir, "session.xml");
            new XElement("ExportSession",
                new XElement("Request", new XElement("AnkenFolder", @"C:\Anken\1"), new XElement("AnkenMei", "案件1"), new XElement("CategoryID", "7")),
                new XElement("Request", new XElement("AnkenFolder", @"C:\Anken\2"), new XElement("Kemmei", "件名2")),
                new XElement("Results", new XElement("State", "0"))).Save(session);

            var ctx = new ExportRequestCtx { SessionFile = session };
            Assert.Equal(0, ctx.Load());
            Assert.Equal(new[] { @"C:\Anken\1", @"C:\Anken\2" }, ctx.Items.Select(i => i.AnkenFolder).ToArray());
            Assert.Equal("7", ctx.Items[0].CategoryID);
            Assert.Equal("件名2", ctx.Items[1].Kemmei);

            // Nothing was saved, so the state written back for the caller is -1; the old Results block goes.
            Assert.Equal(-1, ctx.Save());
            XElement results = XElement.Load(session).Elements("Results").Single();
            Assert.Equal("-1", results.Element("State").Value);
            Assert.Equal(2, results.Elements("Result").Count());
            Assert.Equal("案件1", results.Elements("Result").First().Element("AnkenMei").Value);

            Assert.Equal(-1, new ExportRequestCtx().Load());
        }
    }
}
