/*
 * Tests that ExportExportCtx writes export.xml with a link between claim and rights forms that
 * share a timestamp, reads it back, and writes nothing when it has no forms. TSJKenrisyaCollection
 * is checked for renaming, removal of present and absent names, and a summary of trimmed names.
 * The last test stores a key-pair list that cannot be parsed in the key safe, calls
 * SikibetuUtility.SaveShikibetsuExportInfo for the same document, and expects it to throw while
 * the safe file's bytes stay the same. XDG_DATA_HOME is moved to a temp root for that test and put
 * back afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Legal.G2Bridge.G2ENV;
using Legal.LibComWrapper.PKI;
using Legal.Sikibetu.ExportData.Model;
using Legal.Sikibetu.Teikyou.Model;
using Legal.Sikibetu.Util;
using Xunit;

namespace Legal.Tests.Sikibetu
{
    /// <summary>
    /// export.xml of the identification export (one entry a form zip), and the rights-holder list of
    /// the offer form, and the key pairs kept with the exported forms in the key safe (under the
    /// user's folders, see G2ENVTests).
    /// </summary>
    [Collection("UserFolders")]
    public class ExportXmlTests
    {
        [Fact]
        public void ExportXml_LinksClaimAndRightsFilesOfOneTimestamp_AndReadsBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "export048_" + Guid.NewGuid().ToString("N") + ".xml");
            var export = new ExportExportCtx { Version = "1.0" };
            // The second argument is the form kind: 1 offer form, 2 claim form, 3 rights-specific
            // form.
            export.SetYousikiJouhou(new ExportYousikiJouhou("001offerform_20130409161312_0.zip", "1") { Tsuban = "001" });
            export.SetYousikiJouhou(new ExportYousikiJouhou("002claimform_20130409161312.zip", "2") { Tsuban = "002" });
            export.SetYousikiJouhou(new ExportYousikiJouhou("003rightspecific_20130409161312.zip", "3") { Tsuban = "003" });
            // This claim form's timestamp matches no rights file, so it should get no link.
            export.SetYousikiJouhou(new ExportYousikiJouhou("004claimform_20130410090000.zip", "2") { Tsuban = "004" });
            try
            {
                export.Create(file);

                var forms = XDocument.Load(file).Root.Elements("登記識別関係様式").ToList();
                // Next to the forms, the root holds a データ種類 element with the form list's name.
                Assert.Equal("登記識別関係様式", XDocument.Load(file).Root.Element("データ種類").Value);
                Assert.Equal(4, forms.Count);
                Assert.Null(forms[0].Element("関連通番"));
                // Claim 002 and rights file 003 share a timestamp, so each names the other's
                // Tsuban as 関連通番.
                Assert.Equal("003", forms[1].Element("関連通番").Value);
                Assert.Equal("002", forms[2].Element("関連通番").Value);
                Assert.Null(forms[3].Element("関連通番"));

                // A fresh context is filled by Import, so the assertions check what was read from
                // the file, not what was kept in memory.
                var read = new ExportExportCtx();
                read.Import(file);
                Assert.Equal("1.0", read.Version);
                Assert.Equal(new[] { "002claimform_20130409161312.zip", "2" },
                    new[] { ((ExportYousikiJouhou)read.YousikiList[1]).FileName, ((ExportYousikiJouhou)read.YousikiList[1]).YousikiKubun });
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ExportXml_NotWrittenWithoutForms()
        {
            string file = Path.Combine(Path.GetTempPath(), "export048_" + Guid.NewGuid().ToString("N") + ".xml");
            // A context with no forms is given a path, but Create leaves no file there.
            new ExportExportCtx().Create(file);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void RightsHolders_EditRenamesRemoveDropsAndSummaryJoinsTrimmedNames()
        {
            var holders = new TSJKenrisyaCollection();
            // The spaces around this name are gone in the summary.
            holders.Add(" 甲野太郎 ");
            holders.Add("乙野花子");
            holders.Add("丙川一郎");

            holders.Edit("乙野花子", "乙野次郎");
            holders.Remove("丙川一郎");
            // Removing a name that is not in the list is expected not to throw and to change
            // nothing.
            holders.Remove("いない人");

            // Of the three names, 丙川一郎 was removed and 乙野花子 became 乙野次郎; the rest are joined with
            // commas, in the order they were added.
            Assert.Equal("甲野太郎,乙野次郎", holders.GetSummaryStr());
        }

        [Fact]
        public void KeyPair_NotStoredOverAStoredListThatCannotBeRead()
        {
            string root = Path.Combine(Path.GetTempPath(), "kinko048_" + Guid.NewGuid().ToString("N"));
            string oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            // The safe path is read after this, so it is expected to fall under the temp root.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
            try
            {
                // The stored list is cut short, so it cannot be read back.
                string safePath = G2ConnectionPath.SikibetuKeyPairSafeFilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(safePath));
                string staged = Path.Combine(root, "keypair.xml");
                File.WriteAllText(staged, "<KeyPairCollection><KeyPair PublicKey=\"pub1\" PrivateKey=\"priv1\"");
                using (var mgr = PkiKeySafeMgr.Instance)
                using (var safe = mgr.openKeySafeEz(true, safePath, "<KEYSAFE_ID>", "<KEYSAFE_PASSWORD>", IntPtr.Zero))
                using (var folder = safe.openKeySafeFolder("doc1"))
                {
                    // The list is stored under the folder name doc1, the same name passed to
                    // SaveShikibetsuExportInfo below.
                    folder.addFileDataToken(staged, IntPtr.Zero);
                }
                // Bytes taken before the call, to compare after the failure.
                byte[] stored = File.ReadAllBytes(safePath);

                Assert.ThrowsAny<Exception>(() => SikibetuUtility.SaveShikibetsuExportInfo("doc1", "pub2", "priv2", "甲野太郎"));
                Assert.Equal(stored, File.ReadAllBytes(safePath));
            }
            finally
            {
                // The old value, even null, is restored so later tests see their own data folder.
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData);
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }
    }
}
