/*
 * Drives LXDSigValidator's internal ValidatorVM through reflection: it sets FileName, calls
 * Validate, then reads ResultAll and the HtmlData report. SignDig makes a file signed with the
 * test pfx. The tests cover a valid signature, one broken by editing the signed text after
 * signing, an unsigned file and a missing file. Each test instance gets its own temporary folder,
 * which Dispose deletes.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Legal.Security.Crypto;
using Legal.Security.PKIKitLib;
using Xunit;

namespace Legal.Tests.Legal51
{
    /// <summary>
    /// The signature check of LXDSigValidator: ValidatorCtx builds a ValidatorVM (internal) on the
    /// file, runs Validate and shows its HtmlData report; the window needs WPF, so the view model
    /// is driven here as ValidatorCtx drives it.
    /// </summary>
    public class ValidatorReportTests : IDisposable
    {
        private const string PfxPassword = "test1234";
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "legal-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The signer's pfx is read from the 011_LegalSecurity folder under the test assembly's
        /// base folder and opened with PfxPassword.
        /// </summary>
        private static string PfxPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "011_LegalSecurity", "signer.pfx"); }
        }

        public ValidatorReportTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>A file with one enveloped signature over its DIG element (as 011's tests sign it).</summary>
        private string SignDig()
        {
            // The file name is fixed, so each call writes index.xml afresh in this instance's
            // folder.
            string path = Path.Combine(_dir, "index.xml");
            File.WriteAllText(path, "<申請書><DIG Id=\"DIG\"><申請人>登記 太郎</申請人></DIG></申請書>");
            var template = new XmlDocument();
            // Template of a signature over the element with Id DIG, using C14N and SHA-256 with
            // RSA-SHA256; DigestValue and SignatureValue are left empty for the creator to fill
            // in.
            template.LoadXml(
                "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo>" +
                "<CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"/>" +
                "<SignatureMethod Algorithm=\"" + LXDSigConstants.Algorithm_rsa_sha256 + "\"/>" +
                "<Reference URI=\"#DIG\"><Transforms><Transform Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"/></Transforms>" +
                "<DigestMethod Algorithm=\"" + LXDSigConstants.Algorithm_sha256 + "\"/><DigestValue/></Reference>" +
                "</SignedInfo><SignatureValue/></Signature>");
            var doc = new LXDSigDocument();
            doc.Load(path);
            // The template is imported into the loaded document and appended under its root so the
            // creator can sign it in place; the signed element then replaces the template node.
            var inserted = (XmlElement)doc.Document.DocumentElement.AppendChild(doc.Document.ImportNode(template.DocumentElement, true));
            var creator = doc.CreateDSigElementCreator(inserted);
            // The key token is disposed as soon as the signature is made.
            using (var token = WCKeyPairToken.CreateFromFile(PfxPath, PfxPassword))
            {
                XmlElement sig = creator.Sign(token);
                inserted.ParentNode.ReplaceChild(doc.Document.ImportNode(sig, true), inserted);
            }
            // Save writes the signed document back to the path that was loaded.
            doc.Save();
            return path;
        }

        private static object Validate(string file)
        {
            // ValidatorVM is internal, so it is looked up by name in ValidatorCtx's assembly; the
            // true argument makes GetType throw if the type is not there, and CreateInstance with
            // true allows a non-public constructor.
            Type type = typeof(global::Legal.XDsigValidator.ValidatorCtx).Assembly.GetType("Legal.XDsigValidator.UI.ValidatorVM", true);
            object vm = Activator.CreateInstance(type, true);
            type.GetProperty("FileName").SetValue(vm, file);
            type.GetMethod("Validate").Invoke(vm, null);
            return vm;
        }

        private static string Get(object vm, string property)
        {
            // Reads a property through reflection and casts it to string; a property of another
            // type makes the cast throw.
            return (string)vm.GetType().GetProperty(property).GetValue(vm);
        }

        [Fact]
        public void SignedFileIsValidAndReportedWithItsSigner()
        {
            object vm = Validate(SignDig());

            Assert.Equal("有効", Get(vm, "ResultAll"));
            var report = new HtmlAgilityPack.HtmlDocument();
            report.LoadHtml(Get(vm, "HtmlData"));
            // A signature's values are encoded twice (CertHtmlDataAdapter, then VerifyResultVM),
            // and Mono also encodes the Japanese letters: read them decoded.
            Func<string, string> cell = name =>
                HtmlAgilityPack.HtmlEntity.DeEntitize(HtmlAgilityPack.HtmlEntity.DeEntitize(
                    report.DocumentNode.SelectSingleNode("//td[@class='" + name + "']").InnerText));
            Assert.Equal("有効", cell("DenshiShomeiKenshouKekka"));
            Assert.Equal("sha256RSA", cell("SignatureMethod"));
            // Not checked online yet.
            Assert.Equal("未検証", cell("VerifyResult"));
            // The signer's simple name, taken from the same pfx, must appear in the owner cell of
            // the report.
            string subject = new X509Certificate2(PfxPath, PfxPassword).GetNameInfo(X509NameType.SimpleName, false);
            Assert.Contains(subject, cell("Shoyuusha"));
        }

        [Fact]
        public void TamperedFileIsInvalid()
        {
            string path = SignDig();
            // Changing the applicant's name inside DIG after signing makes the digest of the
            // referenced element no longer match.
            File.WriteAllText(path, File.ReadAllText(path).Replace("登記 太郎", "登記 次郎"));

            object vm = Validate(path);
            Assert.Equal("無効", Get(vm, "ResultAll"));
            // The report says so and still shows the signature's block, with no signer certificate.
            var report = new HtmlAgilityPack.HtmlDocument();
            report.LoadHtml(Get(vm, "HtmlData"));
            Assert.Equal("無効", HtmlAgilityPack.HtmlEntity.DeEntitize(report.DocumentNode.SelectSingleNode("//td[@class='DenshiShomeiKenshouKekka']").InnerText));
            Assert.Equal("sha256RSA", report.DocumentNode.SelectSingleNode("//td[@class='SignatureMethod']").InnerText);
        }

        [Fact]
        public void UnsignedAndMissingFilesSayWhy()
        {
            string plain = Path.Combine(_dir, "plain.xml");
            File.WriteAllText(plain, "<a/>");

            // A well-formed file with no signature gives a fixed message, and a missing file gives
            // a message starting with エラー： instead of an exception from Validate.
            Assert.Equal("署名が一つもありません", Get(Validate(plain), "ResultAll"));
            Assert.StartsWith("エラー：", Get(Validate(Path.Combine(_dir, "none.xml")), "ResultAll"));
        }
    }
}
