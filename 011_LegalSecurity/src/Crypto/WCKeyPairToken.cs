/*
 * Key pair token backed by a certificate loaded from a password-protected file; the signing key is
 * that certificate's private key.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace Legal.Security.Crypto {
    public class WCKeyPairToken: KeyPairToken{
        private X509Certificate2 _cert;

        public static WCKeyPairToken CreateFromFile(String fileName, String password) {
            X509Certificate2 x509c = new X509Certificate2(fileName, password);
            return new WCKeyPairToken(x509c);
        }

        private WCKeyPairToken(X509Certificate2 cert) {
            _cert = cert;
        }

        public override AsymmetricAlgorithm SigningKey {
            // PrivateKey is null when the loaded certificate has no private key.
            get { return _cert.PrivateKey; }
        }

        public override X509Certificate2 KeyCert {
            get { return _cert; }
        }
    }
}
