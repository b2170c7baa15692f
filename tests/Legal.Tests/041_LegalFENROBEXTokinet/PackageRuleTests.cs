using System;
using System.IO;
using System.Linq;
using System.Text;
using Legal.FENROBEX.Tokinet.DataModel;
using Xunit;

namespace Legal.Tests.FENROBEXTokinet
{
    /// <summary>
    /// The resources the host (the model manager) hands to TokinetResources once per process: every procedure's
    /// latest form has the package rule that the running test put in Rule.
    /// </summary>
    internal class FakeResources : ITokinetResources, IYoshikiManager
    {
        static readonly object _lock = new object();
        public static ISdsPackageRule Rule;

        public static void Install()
        {
            lock (_lock)
            {
                if (!TokinetResources.HasResources) TokinetResources.Resources = new FakeResources();
            }
        }

        public IYoshikiManager YoshikiManager { get { return this; } }
        public ITokishoSiteManager TokishoSiteManager { get { return null; } }
        public ITokishoSiteManager FenrobexSCSiteManager { get { return null; } }

        public IYoshiki GetLatestYoshikiByTetsuzukiID(string tetsuzukiID) { return new Yoshiki(tetsuzukiID, Rule); }
        public string GetLatestTemplateVersionByTetsuzukiID(string tetsuzukiID) { return "1"; }
        public string GetLastestResouceFolder() { return Path.GetTempPath(); }
        public string GetLastestYoshikiFolder(string tetsuzukiID) { return Path.GetTempPath(); }

        class Yoshiki : IYoshiki
        {
            public Yoshiki(string id, ISdsPackageRule rule) { TetsuzukiID = id; PackageRule = rule; }
            public string TetsuzukiID { get; private set; }
            public string TetsuzukiMeisho { get { return "テスト"; } }
            public string TetsuzukiYoshikiMeisho { get { return "テスト"; } }
            public string TemplateVersion { get { return "1"; } }
            public void CopySubmitItems(string targetDir) { }
            public ISdsPackageRule PackageRule { get; private set; }
            public void ExtractTo(string destinationDir) { }
        }
    }

    /// <summary>
    /// A 申請 folder as the creator leaves it: index.rdf naming the form XML and the attachments, the form XML, and
    /// the attachment files.
    /// </summary>
    internal static class ShinseiFolderMaker
    {
        public static string Make(string tetsuzukiId, string formText, params string[] annexFiles)
        {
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
            File.WriteAllText(Path.Combine(dir, "index.rdf"), sb.ToString(), new UTF8Encoding(false));
            File.WriteAllText(Path.Combine(dir, "shinsei.xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><登記申請書><申請書情報>" + formText + "</申請書情報></登記申請書>", new UTF8Encoding(false));
            return dir;
        }

        public static string Rule(string body)
        {
            string path = Path.Combine(Path.GetTempPath(), "p041-rule-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><PackageRule>" + body + "</PackageRule>", new UTF8Encoding(false));
            return path;
        }
    }

    public class PackageRuleTests
    {
        const string FudosanKenri = "HM0501200110001";

        static IPkgCheckCtx Check(string ruleBody, WsTokinetEndPoint endPoint, string formText, params string[] annexes)
        {
            FakeResources.Install();
            FakeResources.Rule = SdsPackageRule.Open(ShinseiFolderMaker.Rule(ruleBody));
            var folder = SdsShinseiFolder.Open(ShinseiFolderMaker.Make(FudosanKenri, formText, annexes));
            return new SdsPackageRuleChecker(folder, SdsPackageRuleCheckCtxStateType.BeforeSubmit, endPoint).DoCheck();
        }

        const string Rules =
            "<SizeCheck check=\"true\">100000</SizeCheck>" +
            "<AnnexMarkCheck check=\"true\"><li>pdf</li><li>jpg</li></AnnexMarkCheck>" +
            "<CharCheck check=\"true\"/>" +
            "<Represent check=\"false\"/>" +
            "<PaymentFlag>9</PaymentFlag>";

        [Fact]
        public void A_package_that_keeps_the_rules_passes_the_check_before_sending()
        {
            var ctx = Check(Rules, WsTokinetEndPoint.FenrobexHonbanSite, "東京都千代田区　山田太郎", "a.pdf");

            Assert.Equal(PkgCheckItemResultStatus.Success, ctx.TotalResult);
            Assert.Empty(ctx.GetErrorItemResults());
            Assert.Equal(new[] { "SizeCheck", "AnnexMarkCheck", "CharCheck", "Represent", "PaymentFlag" },
                ctx.GetItemResults().Select(r => r.TagName).ToArray());
            Assert.Equal(3, ctx.SubmitItems.ItemsCount);
        }

        [Fact]
        public void Each_broken_rule_is_reported_with_its_name_and_message()
        {
            var ctx = Check(Rules.Replace(">100000<", ">10<"), WsTokinetEndPoint.FenrobexDaikoSite, "山田髙太郎", "a.exe");

            Assert.Equal(PkgCheckItemResultStatus.Fail, ctx.TotalResult);
            var errors = ctx.GetErrorItemResults();
            Assert.Equal(new[] { "SizeCheck", "AnnexMarkCheck", "CharCheck", "Represent" }, errors.Select(r => r.TagName).ToArray());
            Assert.Contains(".exe", errors[1].Message);
            Assert.Contains("髙", errors[2].Message);
            Assert.Equal("受付代行", errors[3].JpName);
        }

        [Fact]
        public void The_rule_file_gives_each_rule_its_values_and_refuses_a_tag_twice()
        {
            var rule = SdsPackageRule.Open(ShinseiFolderMaker.Rule(
                "<SizeCheck check=\"true\">2048</SizeCheck><PaymentFlag>9</PaymentFlag><Withdraw><li>HM0505000100001</li></Withdraw>" +
                "<PackageChain check=\"true\"><SequentialOrder><li>HM0501200110001</li></SequentialOrder></PackageChain><Unknown/>"));

            Assert.Equal(2048, rule.SizeCheck.MaxSize);
            Assert.True(rule.SizeCheck.CheckOn);
            Assert.True(rule.PaymentFlag.IsMuzeiAriZennou);
            Assert.False(rule.PaymentFlag.CheckOn);
            Assert.Null(rule.PaymentFlag.CheckAttr);
            Assert.Equal("HM0505000100001", rule.Withdraw.TorisageTetsuzukiID);
            Assert.True(rule.PackageChain.IsInSequentialOrders("HM0501200110001"));
            Assert.Null(rule.Correct);

            Assert.Throws<Exception>(() => SdsPackageRule.Open(ShinseiFolderMaker.Rule("<CharCheck/><CharCheck/>")));
        }

        [Fact]
        public void Attachments_added_to_a_folder_are_registered_in_index_rdf_and_zipped_for_sending()
        {
            string dir = ShinseiFolderMaker.Make(FudosanKenri, "山田太郎");
            string src = Path.Combine(Path.GetTempPath(), "p041-src-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(src, "OFF1"));
            File.WriteAllText(Path.Combine(src, "ininjo.pdf"), "pdf");
            File.WriteAllText(Path.Combine(src, "OFF1", "doc.xml"), "<doc/>");

            var folder = SdsShinseiFolder.Open(dir);
            folder.AddAnnexFile(Path.Combine(src, "ininjo.pdf"));
            folder.AddOffDoc(Path.Combine(src, "OFF1"));
            Assert.Throws<Exception>(() => folder.AddAnnexFile(Path.Combine(src, "ininjo.pdf")));

            var reopened = SdsShinseiFolder.Open(dir);
            var kinds = reopened.GetSubmitItems().Select(i => i.Shubetsu + ":" + i.RelPath + ":" + i.IsAttachment).ToArray();
            Assert.Equal(new[] { "IndexRDF:index.rdf:False", "Shinseisho:shinsei.xml:False", "AttachmentAnnex:ininjo.pdf:True", "AttachmentOffdoc:OFF1:True" }, kinds);

            string zip = Path.Combine(src, "Application.zip");
            reopened.CreateSubmitZipFile(zip);
            using (var z = System.IO.Compression.ZipFile.OpenRead(zip))
            {
                var names = z.Entries.Select(e => e.FullName.Replace('\\', '/')).Where(n => !n.EndsWith("/")).OrderBy(n => n, StringComparer.Ordinal).ToArray();
                Assert.Equal(new[] { "OFF1/doc.xml", "index.rdf", "ininjo.pdf", "shinsei.xml" }, names);
            }
        }
    }
}
