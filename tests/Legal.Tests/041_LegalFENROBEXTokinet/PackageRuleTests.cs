/*
 * Tests the package rules that gate an application before it is sent. ShinseiFolderMaker writes a
 * minimal 申請 folder and rule files. YoshikiResource installs a form resource with its
 * PackageRule.xml where G2TokinetResourceManager reads it. The engine test loads a session for one
 * case folder and expects PrepareSubmitters to throw a single message that lists the broken rules.
 * Other tests read a rule file through SdsPackageRule and build a submission zip through
 * SdsShinseiFolder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.G2Bridge.LTokinetSubmit;
using Legal.G2Bridge.Tokinet.DataModel;
using Legal.G2Bridge.Tokinet.DataModel.DownloadResource;
using Legal.Tests.LegalG2Bridge;
using Xunit;

namespace Legal.Tests.FENROBEXTokinet
{
    /// <summary>
    /// A 申請 folder as the creator leaves it: index.rdf naming the form XML and the attachments, the form XML, and
    /// the attachment files.
    /// </summary>
    internal static class ShinseiFolderMaker
    {
        /// <summary>
        /// Each annex name goes into index.rdf twice, as a DocumentResource and as attachment
        /// attribute info, and a three-byte file with that name is written.
        /// </summary>
        public static string Make(string tetsuzukiId, string formText, params string[] annexFiles)
        {
            // Nothing here deletes the folder; callers move it or leave it in temp.
            string dir = Path.Combine(Path.GetTempPath(), "p041-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><RDF>");
            foreach (var f in annexFiles)
                sb.AppendFormat("<DocumentResource about=\"{0}\"><DocumentType>annex</DocumentType><Title>添付</Title></DocumentResource>", f);
            sb.Append("<PackageResource><管理情報><Resource><手続ID>").Append(tetsuzukiId)
              .Append("</手続ID><手続名称>登記申請</手続名称><手続様式名称>登記申請書</手続様式名称><申請番号/><初回申請番号/><テンプレートバージョン>1</テンプレートバージョン></Resource></管理情報>")
              .Append("<申請書属性情報><Resource><申請書様式ID>1</申請書様式ID><申請書様式名称>登記申請書</申請書様式名称><申請書ファイル名称>shinsei.xml</申請書ファイル名称></Resource></申請書属性情報>");
            foreach (var f in annexFiles)
            {
                sb.AppendFormat("<添付書類属性情報><添付書類名称>添付</添付書類名称><添付書類ファイル名称>{0}</添付書類ファイル名称></添付書類属性情報>", f);
                File.WriteAllBytes(Path.Combine(dir, f), new byte[] { 1, 2, 3 });
            }
            sb.Append("<署名情報/></PackageResource></RDF>");
            // Written as UTF-8 without a BOM, in line with the declared encoding.
            File.WriteAllText(Path.Combine(dir, "index.rdf"), sb.ToString(), new UTF8Encoding(false));
            File.WriteAllText(Path.Combine(dir, "shinsei.xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><登記申請書><申請書情報>" + formText + "</申請書情報></登記申請書>", new UTF8Encoding(false));
            return dir;
        }

        public static string Rule(string body)
        {
            // Returns the path of a new rule file with the given body inside a PackageRule root.
            string path = Path.Combine(Path.GetTempPath(), "p041-rule-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><PackageRule>" + body + "</PackageRule>", new UTF8Encoding(false));
            return path;
        }
    }

    /// <summary>
    /// The form resource (様式) of one procedure as the downloader leaves it in the user folders: the shared and
    /// the local feed name the same version, whose folder holds the form's index.rdf and its PackageRule.xml. The
    /// program's own resource classes (015's G2TokinetResourceManager and YoshikiManager) read the rule from there.
    /// </summary>
    internal static class YoshikiResource
    {
        public static void Install(string tetsuzukiId, string ruleBody)
        {
            // Points the user folders at the test location before any resource path is resolved.
            G2Folders.Use();
            var info = ResourceInfo.Create(DownloadResourceType.Yoshiki);
            // Both feeds name the same Link, v1, so the shared and local copies agree on the
            // current version folder.
            var feed = new ResourceFeed { Title = "様式", Updated = new DateTime(2026, 1, 1), Link = "v1" };
            feed.SaveTo(info.ShareFeedPath);
            feed.SaveTo(info.LocalFeedPath);
            string rule = ShinseiFolderMaker.Rule(ruleBody);
            // A procedure's rule sits under 様式/不動産/<procedure ID> in the current local version
            // folder.
            string folder = Path.Combine(info.CurrentLocalResouceFolder, "様式", "不動産", tetsuzukiId);
            // Any folder left by an earlier run is removed, because Directory.Move fails when the
            // target already exists.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(Path.GetDirectoryName(folder));
            Directory.Move(ShinseiFolderMaker.Make(tetsuzukiId, ""), folder);
            File.Copy(rule, Path.Combine(folder, "PackageRule.xml"));
            // Init runs after the files are in place, so the manager sees the new rule.
            G2TokinetResourceManager.Init();
        }
    }

    [Collection("UserFolders")]
    public class PackageRuleTests
    {
        /// <summary>
        /// One procedure ID serves both the installed form resource and each test's index.rdf.
        /// </summary>
        const string FudosanKenri = "HM0501200110001";

        /// <summary>
        /// Baseline rules: a 100000 size limit, only pdf and jpg attachments, the character check
        /// on, the representation check off, and payment flag 9.
        /// </summary>
        internal const string Rules =
            "<SizeCheck check=\"true\">100000</SizeCheck>" +
            "<AnnexMarkCheck check=\"true\"><li>pdf</li><li>jpg</li></AnnexMarkCheck>" +
            "<CharCheck check=\"true\"/>" +
            "<Represent check=\"false\"/>" +
            "<PaymentFlag>9</PaymentFlag>";

        /// <summary>
        /// A case folder (案件) whose 申請 folder holds the form text and attachments, as LTokinetSubmit's
        /// session names it.
        /// </summary>
        internal static string AnkenFolder(string formText, params string[] annexes)
        {
            string anken = Path.Combine(Path.GetTempPath(), "p041-anken-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(anken);
            // The form text starts with a delivery-method element, followed by the caller's text.
            Directory.Move(ShinseiFolderMaker.Make(FudosanKenri, "<登記完了証の交付方法>送付</登記完了証の交付方法>" + formText, annexes),
                Path.Combine(anken, "Shinsei"));
            return anken;
        }

        /// <summary>The session file that starts LTokinetSubmit: one single application to the given server.</summary>
        internal static string Session(string serverType, string anken)
        {
            string file = Path.Combine(anken, "session.xml");
            // One 単件 request for case A-1, pointing back at the case folder that holds the session
            // file.
            new XElement("Session",
                new XElement("Header", new XElement("UserID", "user01"), new XElement("ServerType", serverType)),
                new XElement("Requests", new XElement("Request", new XAttribute("Type", "単件"),
                    new XElement("Anken", new XElement("AnkenFolder", anken), new XElement("AnkenID", "A-1"))))).Save(file);
            return file;
        }

        [Fact]
        public void Each_broken_rule_stops_the_sending_with_its_name_and_message()
        {
            // Combines a size limit of 10, an .exe attachment outside pdf/jpg, and 髙 in the form,
            // so several checks fail together.
            YoshikiResource.Install(FudosanKenri, Rules.Replace(">100000<", ">10<"));
            string anken = AnkenFolder("山田髙太郎", "a.exe");

            TokinetDownloaderTests.WithFeedSetting("http://127.0.0.1:9/feed.xml", () =>
            {
                using (var engine = new AnkenSubmitEngine())
                {
                    engine.LoadSessionFile(Session("代行", anken));
                    var ex = Assert.Throws<Exception>(() => engine.PrepareSubmitters());

                    // The message is a header line followed by one line per failure; either line
                    // ending is accepted and empty lines are dropped.
                    string[] lines = ex.Message.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    Assert.StartsWith("データチェックエラーがあります：", lines[0]);
                    Assert.Equal(4, lines.Length);
                    Assert.Contains(".exe", lines[1]);
                    Assert.Contains("髙", lines[2]);
                    Assert.StartsWith("受付代行(", lines[3]);
                }
            });
            // A failed check leaves no submission zip in the case folder.
            Assert.False(File.Exists(SdsAnkenFolder.Open(anken).SubmitZipFullPath));
        }

        [Fact]
        public void The_rule_file_gives_each_rule_its_values_and_refuses_a_tag_twice()
        {
            // Known tags are mixed with an Unknown one, which Open accepts without error.
            var rule = SdsPackageRule.Open(ShinseiFolderMaker.Rule(
                "<SizeCheck check=\"true\">2048</SizeCheck><PaymentFlag>9</PaymentFlag><Withdraw><li>HM0505000100001</li></Withdraw>" +
                "<PackageChain check=\"true\"><SequentialOrder><li>HM0501200110001</li></SequentialOrder></PackageChain><Unknown/>"));

            Assert.Equal(2048, rule.SizeCheck.MaxSize);
            Assert.True(rule.SizeCheck.CheckOn);
            // PaymentFlag 9 reads as IsMuzeiAriZennou; the element has no check attribute, so
            // CheckAttr is null and CheckOn is false.
            Assert.True(rule.PaymentFlag.IsMuzeiAriZennou);
            Assert.False(rule.PaymentFlag.CheckOn);
            Assert.Null(rule.PaymentFlag.CheckAttr);
            Assert.Equal("HM0505000100001", rule.Withdraw.TorisageTetsuzukiID);
            Assert.True(rule.PackageChain.IsInSequentialOrders("HM0501200110001"));
            // A rule missing from the file comes back as null rather than an empty object.
            Assert.Null(rule.Correct);

            // A tag given twice makes Open throw.
            Assert.Throws<Exception>(() => SdsPackageRule.Open(ShinseiFolderMaker.Rule("<CharCheck/><CharCheck/>")));
        }

        [Fact]
        public void Attachments_added_to_a_folder_are_registered_in_index_rdf_and_zipped_for_sending()
        {
            // A fresh folder with no annexes, to which the files below are added.
            string dir = ShinseiFolderMaker.Make(FudosanKenri, "山田太郎");
            string src = Path.Combine(Path.GetTempPath(), "p041-src-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(src, "OFF1"));
            File.WriteAllText(Path.Combine(src, "ininjo.pdf"), "pdf");
            File.WriteAllText(Path.Combine(src, "OFF1", "doc.xml"), "<doc/>");

            var folder = SdsShinseiFolder.Open(dir);
            folder.AddAnnexFile(Path.Combine(src, "ininjo.pdf"));
            // An OFF folder is added as one whole directory item.
            folder.AddOffDoc(Path.Combine(src, "OFF1"));
            // Adding the same file a second time throws.
            Assert.Throws<Exception>(() => folder.AddAnnexFile(Path.Combine(src, "ininjo.pdf")));

            // Reopening shows that the additions were written to index.rdf, not only kept in
            // memory.
            var reopened = SdsShinseiFolder.Open(dir);
            var kinds = reopened.GetSubmitItems().Select(i => i.Shubetsu + ":" + i.RelPath + ":" + i.IsAttachment).ToArray();
            // Items come in the order index.rdf, form, annexes, OFF folders, and only the last two
            // count as attachments.
            Assert.Equal(new[] { "IndexRDF:index.rdf:False", "Shinseisho:shinsei.xml:False", "AttachmentAnnex:ininjo.pdf:True", "AttachmentOffdoc:OFF1:True" }, kinds);

            string zip = Path.Combine(src, "Application.zip");
            reopened.CreateSubmitZipFile(zip);
            using (var z = System.IO.Compression.ZipFile.OpenRead(zip))
            {
                // Backslashes are normalised and directory entries dropped, so the check does not
                // depend on how the zip stores paths.
                var names = z.Entries.Select(e => e.FullName.Replace('\\', '/')).Where(n => !n.EndsWith("/")).OrderBy(n => n, StringComparer.Ordinal).ToArray();
                // The OFF folder keeps its relative path inside the zip; the other files sit at
                // the root.
                Assert.Equal(new[] { "OFF1/doc.xml", "index.rdf", "ininjo.pdf", "shinsei.xml" }, names);
            }
        }
    }
}
