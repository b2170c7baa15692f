/*
 * Builds a signed official-document zip in a temp folder and runs it through the download path.
 * ShinseiAnkenTrace stores and expands the zip, and KobunshoArchive opens the expanded data-set
 * folders. KobunshoTokinetVerifier checks signatures locally and sends certificates to a
 * TestSoapServer that answers verifyCertificate. The results saved in the trace file are checked
 * on a freshly reopened trace. A second test alters the signed text after signing and expects the
 * signature check to fail.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using JalsaLia.Util.Zip;
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.FENROBEX.Tokinet.WSClient.Extension;
using Legal.Security.Crypto;
using Xunit;

namespace Legal.Tests.FENROBEXTokinet
{
    /// <summary>
    /// An official document (公文書) as the status inquiry downloads it: a zip of data-set folders whose XML files
    /// carry XML signatures, saved and expanded beside the case's trace file, then verified with the signer
    /// certificates checked by the server.
    /// </summary>
    [Collection("Tokinet test server")]
    public class KobunshoTests : IDisposable
    {
        /// <summary>
        /// Dispose swallows delete failures, so a file still held open cannot fail a test.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "p041-kbs-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The test signing key is read from the test output folder; its password is given where it
        /// is opened.
        /// </summary>
        static string PfxPath { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "011_LegalSecurity", "signer.pfx"); } }

        public KobunshoTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { try { Directory.Delete(_dir, true); } catch { } }

        /// <summary>
        /// A data set "DS1" holding a document signed with the test key (same-document reference, as Mono's
        /// SignedXml resolves no file references), and "DS2" with an unsigned note.
        /// </summary>
        byte[] MakeKobunshoZip(bool tamper)
        {
            string src = Path.Combine(_dir, "src");
            Directory.CreateDirectory(Path.Combine(src, "DS1"));
            Directory.CreateDirectory(Path.Combine(src, "DS2"));
            string path = Path.Combine(src, "DS1", "kobunsho.xml");
            // The DIG element's Id is the target of the Reference URI #DIG, so only its content is
            // digested.
            File.WriteAllText(path, "<公文書><DIG Id=\"DIG\"><内容>登記完了証</内容></DIG></公文書>");
            File.WriteAllText(Path.Combine(src, "DS2", "note.xml"), "<note/>");
            var template = new XmlDocument();
            // The template leaves DigestValue and SignatureValue empty for the signer to fill,
            // using the RSA-SHA256 and SHA-256 identifiers from LXDSigConstants.
            template.LoadXml(
                "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo>" +
                "<CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"/>" +
                "<SignatureMethod Algorithm=\"" + LXDSigConstants.Algorithm_rsa_sha256 + "\"/>" +
                "<Reference URI=\"#DIG\"><Transforms><Transform Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\"/></Transforms>" +
                "<DigestMethod Algorithm=\"" + LXDSigConstants.Algorithm_sha256 + "\"/><DigestValue/></Reference>" +
                "</SignedInfo><SignatureValue/></Signature>");
            var doc = new LXDSigDocument();
            doc.Load(path);
            // The template is imported and appended to the root before signing, so the #DIG
            // reference resolves within the same document.
            var inserted = (XmlElement)doc.Document.DocumentElement.AppendChild(doc.Document.ImportNode(template.DocumentElement, true));
            using (var token = WCKeyPairToken.CreateFromFile(PfxPath, "test1234"))
            {
                XmlElement sig = doc.CreateDSigElementCreator(inserted).Sign(token);
                // The signed element replaces the template in place, leaving one Signature in the
                // document.
                inserted.ParentNode.ReplaceChild(doc.Document.ImportNode(sig, true), inserted);
            }
            doc.Save();
            // The text is changed after Save, so the stored digest no longer matches the DIG
            // content.
            if (tamper) File.WriteAllText(path, File.ReadAllText(path).Replace("登記完了証", "登記識別情報"));
            string zip = Path.Combine(_dir, "download.zip");
            // The DS1 and DS2 folders become the top-level entries that the archive later lists as
            // data sets.
            ZipUtil.CreateZipFile932(zip, src);
            return File.ReadAllBytes(zip);
        }

        /// <summary>
        /// Canned certificate-check answer; its verifyResult of 0 and its subjectAltName are
        /// checked again after the trace is saved and reloaded.
        /// </summary>
        const string VerifyResponse =
            "<ns2:verifyCertificateResponse xmlns:ns2=\"http://ws.reception.tokinet.fenrobex.go.jp/\"><return>" +
            "<authorityKeyIdentifier>AK</authorityKeyIdentifier><certificatePolicies>policy</certificatePolicies>" +
            "<cRLDistributionPoints>http://127.0.0.1/test.crl</cRLDistributionPoints><issuerAltName>issuer</issuerAltName>" +
            "<subjectAltName>signer@example.test</subjectAltName><verifyResult>0</verifyResult></return></ns2:verifyCertificateResponse>";

        [Fact]
        public void A_downloaded_official_document_is_expanded_verified_and_kept_in_the_trace()
        {
            string traceFile = Path.Combine(_dir, "ShinseiAnkenTrace.xml");
            // CREATE_ALWAYS starts a new trace file; the reload later opens the same path with
            // OPEN_EXISTING.
            var trace = ShinseiAnkenTrace.CreateFile(traceFile, ShinseiAnkenTrace.CreationDisposition.CREATE_ALWAYS);
            // Stores the downloaded bytes and expands them beside the trace file.
            trace.SetDownloadedKobunshoZip(MakeKobunshoZip(false));

            Assert.True(trace.HasKobunshoZipFile());
            // Both data sets are listed, the unsigned DS2 included.
            Assert.Equal(new[] { "DS1", "DS2" }, trace.Kobunsho.DataSetInformations.Select(d => d.DirectoryName).ToArray());

            var ep = WsTokinetEndPoint.TestSite;
            // The server listens on the test site's common-service URL, which is where the
            // certificate check goes.
            using (var server = new TestSoapServer(ep.GetEndPointUrl(WsTokinetServiceType.ShinseiKyotsuService), VerifyResponse))
            using (var session = TokinetSession.Create(ep, "user01", "secret"))
            {
                var archive = KobunshoArchive.Open(trace.KobunshoExpandDirFullPath);
                var verifier = new KobunshoTokinetVerifier();
                var result = verifier.VerifyKobunsho(session, archive);
                // Mono's SignedXml does not hand back the certificate's own key object, so 011 finds no signer
                // certificate there; the certificate is checked as 051's validator checks a given one.
                result.CertVerifyResults = verifier.VerifyCerts(session, new[] { new X509Certificate2(PfxPath, "test1234") });
                // The result exists only in memory until trace.Save writes it.
                trace.Kobunsho.VerifyResult = result;
            }
            trace.Save();

            var loaded = ShinseiAnkenTrace.CreateFile(traceFile, ShinseiAnkenTrace.CreationDisposition.OPEN_EXISTING);
            // Only DS1's file is signed, so exactly one signature result is expected.
            var sig = loaded.Kobunsho.VerifyResult.SignatureVerifyResults.Single();
            Assert.Equal(Path.Combine("DS1", "kobunsho.xml"), sig.FileName);
            Assert.True(sig.VerifyAllSignature);
            Assert.Equal("sha256RSA", sig.FirstSignatureMethod);
            var cert = loaded.Kobunsho.VerifyResult.CertVerifyResults.Single();
            Assert.Equal(0, cert.VerifyResult);
            Assert.Equal("signer@example.test", cert.SubjectAltName);
            // The canned response carries no date, so VerifyDate must be set on the client side.
            Assert.NotNull(cert.VerifyDate);
            Assert.Equal(2, loaded.Kobunsho.DataSetInformations.Count);
        }

        [Fact]
        public void A_changed_document_fails_its_signature_check()
        {
            string expand = Path.Combine(_dir, "Kobunsho");
            string zip = Path.Combine(_dir, "Kobunsho.zip");
            // Uses the archive's static save and expand steps directly, without a trace file.
            KobunshoArchive.SaveKobunshoZip(zip, MakeKobunshoZip(true));
            KobunshoArchive.ExpandKobunshoZip(zip, expand);

            var result = KobunshoArchive.Open(expand).VerifySignature();

            // VerifyAllSignature is false for the altered file.
            Assert.False(result.VerifySignatureResults.Single().VerifyAllSignature);
        }
    }
}
