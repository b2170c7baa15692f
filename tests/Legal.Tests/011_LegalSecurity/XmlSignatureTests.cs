/*
 * Signs a small XML document with a PFX key pair and checks what LXDSigDocument.VerifyAll reports
 * for signed, altered and unsigned files. Each test instance gets its own temporary folder,
 * created in the constructor and removed with its contents in Dispose. SignDig writes the
 * document, adds a Signature template, lets the creator fill it in and saves it. Each test then
 * reloads the file from disk so that verification sees the saved bytes.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using Legal.Security.Crypto;
using Legal.Security.PKIKitLib;
using Xunit;

namespace Legal.Tests.LegalSecurity
{
    public class XmlSignatureTests : IDisposable
    {
        private const string PfxPassword = "test1234";
        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes into its own uniquely
        /// named folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "legal-tests-" + Guid.NewGuid().ToString("N"));

        private static string PfxPath
        {
            // The PFX is read from the test output folder, so signer.pfx has to be copied there
            // under 011_LegalSecurity.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "011_LegalSecurity", "signer.pfx"); }
        }

        public XmlSignatureTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Signs the file as a DIG signature document is signed: a Signature template whose
        /// reference points at the DIG element is appended to the root, filled in by the creator
        /// and put back in the template's place.
        /// </summary>
        /// <remarks>
        /// Mono's SignedXml resolves neither detached (file) references nor the XPath transform
        /// that index.rdf uses, so the job is run here with a same-document reference.
        /// </remarks>
        private string SignDig()
        {
            // The Id attribute on the DIG element is what the Reference URI "#DIG" in the template
            // points at.
            string path = Write("shinsei.xml", "<申請書><DIG Id=\"DIG\"><申請人>登記 太郎</申請人></DIG></申請書>");
            var template = new XmlDocument();
            // The template fixes canonicalization, an RSA-SHA256 signature and a SHA-256 digest,
            // and leaves DigestValue and SignatureValue empty for the creator to fill in.
            template.LoadXml(
                "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo>" +
                "<CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"/>" +
                "<SignatureMethod Algorithm=\"" + LXDSigConstants.Algorithm_rsa_sha256 + "\"/>" +
                "<Reference URI=\"#DIG\"><Transforms><Transform Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"/></Transforms>" +
                "<DigestMethod Algorithm=\"" + LXDSigConstants.Algorithm_sha256 + "\"/><DigestValue/></Reference>" +
                "</SignedInfo><SignatureValue/></Signature>");

            var doc = new LXDSigDocument();
            doc.Load(path);
            // The template belongs to another XmlDocument, so it is imported before being
            // appended; AppendChild returns the node that now sits in the document.
            var inserted = (XmlElement)doc.Document.DocumentElement.AppendChild(doc.Document.ImportNode(template.DocumentElement, true));
            var creator = doc.CreateDSigElementCreator(inserted);
            // The token is disposed as soon as signing is done.
            using (var token = WCKeyPairToken.CreateFromFile(PfxPath, PfxPassword))
            {
                XmlElement sig = creator.Sign(token);
                // ImportNode gives a node owned by doc.Document, which ReplaceChild requires, and
                // the signature takes the template's place under the root.
                inserted.ParentNode.ReplaceChild(doc.Document.ImportNode(sig, true), inserted);
            }
            // Save writes back to the path the document was loaded from, which is the path
            // returned to the tests.
            doc.Save();
            return path;
        }

        private void Edit(string path, string from, string to)
        {
            File.WriteAllText(path, File.ReadAllText(path).Replace(from, to));
        }

        private static LXDSigDocument Reload(string path)
        {
            var doc = new LXDSigDocument();
            doc.Load(path);
            return doc;
        }

        [Fact]
        public void SignsWithPfxTokenAndVerifiesAll()
        {
            string path = SignDig();

            var result = Reload(path).VerifyAll();
            Assert.True(result.VerifyAllSignatureOnly());
            Assert.Equal(1, result.GetSignatureCount());
            var validator = result.ItemResults[0].Validator;
            // The validator names the algorithm as "sha256RSA", not by its URI.
            Assert.Equal("sha256RSA", validator.SignatureMethod);
            var pfx = new X509Certificate2(PfxPath, PfxPassword);
            // Exactly one certificate is expected, and it is the one in the PFX, matched by
            // thumbprint.
            Assert.Equal(new[] { pfx.Thumbprint }, Array.ConvertAll(validator.GetCerts(), c => c.Thumbprint));
        }

        [Fact]
        public void TamperedFileFailsVerification()
        {
            string path = SignDig();
            // The change sits inside the signed DIG element, so its digest no longer matches.
            Edit(path, "登記 太郎", "登記 次郎");
            var result = Reload(path).VerifyAll();
            Assert.False(result.VerifyAllSignatureOnly());
            // A count of -1 reports a failed signature, which is distinct from the 0 returned for
            // a document that has no signature.
            Assert.Equal(-1, result.GetSignatureCount());
        }

        [Fact]
        public void UnsignedDocumentDoesNotVerify()
        {
            // The file has no Signature element at all.
            string path = Path.Combine(_dir, "plain.xml");
            File.WriteAllText(path, "<a/>");
            var result = Reload(path).VerifyAll();
            Assert.False(result.VerifyAllSignatureOnly());
            Assert.Equal(0, result.GetSignatureCount());
        }
    }
}
