using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Legal.Security.PKIKitLib;
using Xunit;

namespace Legal.Tests.LegalSecurity
{
    public class PkiKitTests
    {
        [Fact]
        public void ReadsCertificateFieldsFromDer()
        {
            var cert = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "011_LegalSecurity", "signer.pfx"), "test1234");
            var fields = PKIX509Util.GetCertFieldTextValue(cert.RawData);
            Assert.Contains("Test Signer", fields["サブジェクト"]);
            Assert.Equal(cert.SerialNumber, fields["シリアル番号"]);
            Assert.Contains("signer@example.test", fields["サブジェクト代替名称"]);
            Assert.Contains("http://127.0.0.1/test.crl", fields["CRL配布ポイント"]);
            Assert.Empty(PKIX509Util.GetCertFieldTextValue(null));
        }

        [Fact]
        public void WithoutTheKitNoTokenIsSelectedAndSha256IsUsed()
        {
            Assert.Null(PKIKitKeyPairToken.SelectKeyPairToken(IntPtr.Zero));
            Assert.Equal(PkiKitSignAlgorithm.SHA256, PKIKitCmds.GetSignAlgorithm(IntPtr.Zero, PkiKitSignType.XML));
            Assert.True(PKISettingAccessor.Instance.IsXmlSignAlgorithmSHA256);
        }
    }
}
