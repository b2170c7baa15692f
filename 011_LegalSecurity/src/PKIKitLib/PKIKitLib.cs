using Legal;
using Legal.LibComWrapper;
using Legal.LibComWrapper.PKI;
using Legal.Security.Crypto;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Legal.Security.PKIKitLib
{
    /// <summary>
    /// 署名種別を指定する
    /// </summary>
    public enum PkiKitSignType
    {
        /// <summary>
        /// P7Bの電子署名
        /// </summary>
        PKCS7,
        /// <summary>
        /// PDFの電子署名
        /// </summary>
        PDF,
        /// <summary>
        /// IPDLの電子署名
        /// </summary>
        XML,
    }

    /// <summary>
    /// 署名ハッシュアルゴリズムを指定する
    /// </summary>
    public enum PkiKitSignAlgorithm
    {
        SHA1,
        SHA256,
        SHA512,
    }

    /// <summary>
    /// PKIEngineで署名を行うRSA暗号化アルゴリズムのクラス
    /// </summary>
    public class PKIKitRSA : RSA
    {
        private PkiKeyPairToken _pkt;
        private bool _keyOwner;
        private int _keySizeCache = -1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PKIKitRSA(PkiKeyPairToken pkt, bool keyOwner)
        {
            this._pkt = pkt;
            this._keyOwner = keyOwner;
        }

        /// <summary>
        /// keyがこのオブジェクトに所有されているかどうか
        /// </summary>
        public bool KeyOwner
        {
            get { return _keyOwner; }
            set { _keyOwner = value; }
        }

        /// <summary>
        /// リソースを開放する
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The token is released only when this object owns it; with KeyOwner false the caller
            // keeps the token alive and must dispose it.
            if (disposing && this._keyOwner && (this._pkt != null))
            {
                this._pkt.Dispose();
                // Clearing the field makes a second Dispose a no-op, but any later use of this
                // instance fails on the null token.
                this._pkt = null;
            }
        }

        /// <summary>
        /// The size, in bits, of the key modulus.
        /// </summary>
        /// <exception cref="System.Security.Cryptography.CryptographicException">
        /// Invalid key
        /// </exception>
        public override int KeySize
        {
            get
            {
                // The bit count is read from the certificate's public key once and cached; the
                // cache stays valid because the token behind this instance is never replaced.
                if (_keySizeCache > 0) {
                    return _keySizeCache;
                }
                // Both the certificate and the public key wrapper are disposed here; only the bit
                // count survives the call.
                using (PkiX509Cert x509cert = _pkt.getX509Cert())
                using (PkiRSAPublicKey pubKey = x509cert.getPublicKeyObject()) {
                    _keySizeCache = (int)pubKey.getBits();
                    return this._keySizeCache;
                }
            }
            set
            {
                // The key size is fixed by the token's certificate, so setting it is rejected
                // rather than ignored.
                throw new NotSupportedException("PKIKitRSAはKeySizeの設定をサポートしません");
            }
        }

        /// <summary>
        /// Performs the private key operation on the specified data.
        /// </summary>
        /// <param name="rgb">
        /// The data that is to be operated on.
        /// </param>
        /// <returns>
        /// The operated data.
        /// </returns>
        /// <exception cref="System.Security.Cryptography.CryptographicException">
        /// Cannot decrypt using the private key.-or-rgb is not correctly padded.
        /// </exception>
        public override byte[] DecryptValue(byte[] rgb)
        {
            //署名アルゴリズム設定
            using (PkiRSAPrivateKey key = _pkt.getRSAPrivateKey()) {
                // DecryptValue is where the RSA base class routes the private-key step, so the
                // token signs the incoming bytes as a hash rather than decrypting them; the hash
                // algorithm comes from the XML signing setting, not from the caller.
                string algorithm = "SHA256";
                // Any value other than the SHA-256 setting falls back to SHA1, so the engine's
                // hash choice must match the digest that produced rgb.
                if (!PKISettingAccessor.Instance.IsXmlSignAlgorithmSHA256) {
                    algorithm = "SHA1";
                }
                using (PkiSignHashEngine engine = key.getSignHashEngine(algorithm)) {
                    byte[] decrypted = engine.signHash(rgb);
                    return decrypted;
                }
            }
        }

        /// <summary>
        /// Performs the public key operation on the specified data.
        /// </summary>
        /// <param name="rgb">
        /// The data that is to be operated on.
        /// </param>
        /// <returns>
        /// The operated data.
        /// </returns>
        /// <exception cref="System.NotSupportedException">
        /// </exception>
        public override byte[] EncryptValue(byte[] rgb)
        {
            // Only the private-key signing path is supported; public-key operations must use the
            // certificate's own key.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Exports the System.Security.Cryptography.RSAParameters.
        /// </summary>
        /// <param name="includePrivateParameters">
        /// true to include private parameters; otherwise, false.
        /// </param>
        /// <returns>
        /// A valid RSAParameters.
        /// </returns>
        /// <exception cref="System.NotSupportedException">
        /// </exception>
        public override RSAParameters ExportParameters(bool includePrivateParameters)
        {
            // Key material stays inside the token and cannot be exported or replaced.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Imports the specified System.Security.Cryptography.RSAParameters.
        /// </summary>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <exception cref="System.NotSupportedException">
        /// </exception>
        public override void ImportParameters(RSAParameters parameters)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets the name of the key exchange algorithm.
        /// </summary>
        /// <value>
        /// The name of the key exchange algorithm.
        /// </value>
        public override string KeyExchangeAlgorithm
        {
            get { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// Returns the name of the signature algorithm.
        /// </summary>
        /// <value>
        /// The name of the signature algorithm.
        /// </value>
        public override string SignatureAlgorithm
        {
            get { throw new System.NotSupportedException(); }
        }

        /// <summary>
        /// 証明書の取得
        /// </summary>
        /// <returns></returns>
        public X509Certificate2 GetX509Cert()
        {
            // Returns null when the token holds no certificate; the result is a separate .NET
            // object built from the DER bytes.
            using (PkiX509Cert x509cert = _pkt.getX509Cert()) {
                if (x509cert != null) {
                    var der = x509cert.getDEREncoded();
                    var cert = new X509Certificate2(der);
                    return cert;
                }
            }
            return null;
        }

        /// <summary>
        /// 追加証明書の取得
        /// </summary>
        /// <returns></returns>
        public X509Certificate2[] GetExtraX509Cert()
        {
            // An empty array, never null, is returned when the token has no extra certificates.
            var extraCerts = new List<X509Certificate2>();
            using (PkiX509CertArray x509CertArray = _pkt.getExtraX509Cert())
            {
                if (x509CertArray != null)
                {
                    for (int i = 0; i < x509CertArray.getCount(); i++)
                    {
                        using (PkiX509Cert x509cert = x509CertArray.getX509CertAt(i))
                        {
                            // Each wrapper is disposed after its DER bytes are copied into a .NET
                            // certificate, so the returned chain outlives the token.
                            var der = x509cert.getDEREncoded();
                            var cert = new X509Certificate2(der);
                            extraCerts.Add(cert);
                        }
                    }
                }
            }
            return extraCerts.ToArray();
        }

    }

    /// <summary>
    /// X509証明書取得用クラス
    /// </summary>
    public static class PKIX509Util
    {
        /// <summary>
        /// 証明書情報の取得
        /// </summary>
        /// <param name="certDER"></param>
        /// <returns></returns>
        public static NameValueCollection GetCertFieldTextValue(byte[] certDER)
        {
            var result = new NameValueCollection();
            // Null or empty input yields an empty collection instead of an error.
            if (certDER != null && certDER.Length > 0) {
                using (PkiX509Cert cert = PkiX509CertFactory.Instance.createX509CertFromDER(certDER)) {
                    using (NVStrBagSeq nv = new NVStrBagSeq()) {
                        cert.getFieldTextValue(0, nv);
                        for (int i = 0; i < nv.getCount(); i++) {
                            var item = nv.GetItemAt(i);
                            if (item != null) {
                                // Set replaces earlier values, so when a field name repeats only
                                // the last value is kept; null items are skipped.
                                result.Set(item.Name, item.Value);
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
