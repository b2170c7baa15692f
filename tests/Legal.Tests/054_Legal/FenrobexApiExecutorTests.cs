using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Legal.Fenrobex.Tokinet.TokiShikibetsuJoho;
using Xunit;

namespace Legal.Tests.FenrobexApiExecutor
{
    /// <summary>
    /// The executor's actions (FenrobexApiExecutor.exe, 054) over 053's TokiShikibetsuJohoUtil, through the
    /// request/response file that 048's FenrobexUtil writes and reads. Encrypt reads the system public key
    /// (PublicKey.xml) beside Legal.dll; the real key is the registry's and is not here, so the test puts a
    /// key of its own there and removes it.
    /// </summary>
    public class FenrobexApiExecutorTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "FenrobexApiExecutorTests", Guid.NewGuid().ToString("N"));
        private static readonly string PublicKeyPath = Path.Combine(
            Path.GetDirectoryName(typeof(global::Fenrobex.Tokinet.Common.TokiShikibetsuJoho.TokiShikibetsuJohoUtil).Assembly.Location), "PublicKey.xml");

        public FenrobexApiExecutorTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            if (File.Exists(PublicKeyPath)) File.Delete(PublicKeyPath);
            Directory.Delete(_dir, true);
        }

        private string Request(string name, params XElement[] request)
        {
            string path = Path.Combine(_dir, name + ".xml");
            new XElement("ActionCtx", new XElement("Request", request)).Save(path);
            return path;
        }

        private static XElement Response(string path)
        {
            return XElement.Load(path).Element("Response");
        }

        private string[] NewKeyPair(string passphrase)
        {
            string file = Request("key", new XElement("Passphrase", passphrase));
            new GenerateKeyPair(file).DoAction();
            XElement res = Response(file);
            Assert.Equal("0", res.Element("Status").Value);
            return new[] { res.Element("PublicKey").Value, res.Element("PrivateKey").Value };
        }

        [Fact]
        public void KeyPair_Encrypt_Decrypt_RoundTrip()
        {
            string[] keys = NewKeyPair("pass-フレーズ");
            // The public key comes as Base64 of the RSA key XML; the system key file holds that XML.
            File.WriteAllText(PublicKeyPath, Encoding.UTF8.GetString(Convert.FromBase64String(keys[0])), Encoding.UTF8);

            string enc = Request("enc", new XElement("TokiShikibetsuJoho", "ABC123DEF456"));
            new Encrypt(enc).DoAction();
            XElement encRes = Response(enc);
            Assert.Equal("0", encRes.Element("Status").Value);
            string crypted = encRes.Element("Result").Value;
            Assert.NotEqual("ABC123DEF456", crypted);

            string dec = Request("dec", new XElement("PrivateKey", keys[1]), new XElement("Passphrase", "pass-フレーズ"),
                new XElement("EncryptedTokiShikibetsuJoho", crypted));
            new Decrypt(dec).DoAction();
            XElement decRes = Response(dec);
            Assert.Equal("0", decRes.Element("Status").Value);
            Assert.Equal("ABC123DEF456", decRes.Element("Result").Value);

            // Barcode data decrypts to bytes, written back as Base64.
            string bar = Request("bar", new XElement("PrivateKey", keys[1]), new XElement("Passphrase", "pass-フレーズ"),
                new XElement("EncryptedBarcodeJoho", crypted));
            new DecryptBarcodeJoho(bar).DoAction();
            XElement barRes = Response(bar);
            Assert.Equal("0", barRes.Element("Status").Value);
            Assert.Equal("ABC123DEF456", Encoding.UTF8.GetString(Convert.FromBase64String(barRes.Element("Result").Value)));

            // A wrong passphrase opens no private key: an error, no result.
            string bad = Request("bad", new XElement("PrivateKey", keys[1]), new XElement("Passphrase", "wrong"),
                new XElement("EncryptedTokiShikibetsuJoho", crypted));
            new Decrypt(bad).DoAction();
            XElement badRes = Response(bad);
            Assert.Equal("-1", badRes.Element("Status").Value);
            Assert.Equal("", badRes.Element("Result").Value);
            Assert.NotEqual("", badRes.Element("ErrorMessage").Value);
        }

        [Fact]
        public void Encrypt_WithoutSystemKey_And_UnreadableRequest_ReportErrors()
        {
            if (File.Exists(PublicKeyPath)) File.Delete(PublicKeyPath);
            string enc = Request("enc", new XElement("TokiShikibetsuJoho", "ABC123DEF456"));
            new Encrypt(enc).DoAction();
            XElement res = Response(enc);
            Assert.Equal("-1", res.Element("Status").Value);
            Assert.Equal("PublicKey.xmlが存在していません。", res.Element("ErrorMessage").Value);

            // A request file with a DTD is refused and the failure is written into the file.
            string dtd = Path.Combine(_dir, "dtd.xml");
            File.WriteAllText(dtd, "<!DOCTYPE ActionCtx [<!ENTITY x \"y\">]><ActionCtx><Request><Passphrase>&x;</Passphrase></Request></ActionCtx>");
            new GenerateKeyPair(dtd).DoAction();
            XElement dtdRes = Response(dtd);
            Assert.Equal("-1", dtdRes.Element("Status").Value);
            Assert.Equal("ファイルロード失敗", dtdRes.Element("ErrorMessage").Value);
        }
    }
}
