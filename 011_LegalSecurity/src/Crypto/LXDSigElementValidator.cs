/*
 * Checks one Signature element against the whole document it came from and finds the signer's
 * certificate. Creating an instance checks nothing. The first call that needs a result runs
 * SignedXml once and caches both the outcome and the key that verified it. The signer is the first
 * KeyInfo certificate whose public key equals that key; every other certificate is an extra.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using JalsaLia.Util.Logging;
using Legal.Security.Crypto;

namespace Legal.Security.Crypto {
    /// <summary>
    /// 署名されたXML要素の検証クラス
    /// </summary>
    public class LXDSigElementValidator {
        private SignedXml _sxml;
        private bool _checkedSignature;
        private bool _checkSignatreuResult;
        private AsymmetricAlgorithm _signingKey;

        /// <summary>
        /// SignedXml is bound to the full document, so references by ID or to the whole document
        /// resolve there. The SHA-2 descriptions are registered first so rsa-sha256 and rsa-sha512
        /// signatures can be checked.
        /// </summary>
        public LXDSigElementValidator(XmlDocument xdoc, XmlElement signatureElement) {
            if (xdoc == null) throw new ArgumentNullException("xdoc");
            if (signatureElement == null) throw new ArgumentNullException("signatureElement");

            CryptoConfigAccessor.AddSHA2Algorithms();
            SignedXml sxml = new SignedXml(xdoc);
            sxml.LoadXml(signatureElement);
            _sxml = sxml;
        }

        #region [SignatureMethod]
        /// <summary>
        /// Maps known RSA signature URIs, ignoring case, to short names; for example, the
        /// rsa-sha256 URI gives "sha256RSA". Any other value is returned unchanged.
        /// </summary>
        public String SignatureMethod {
            get {
                String ret = _sxml.SignatureMethod;
                if (LXDSigConstants.Algorithm_rsa_sha1.Equals(_sxml.SignatureMethod,
                        StringComparison.OrdinalIgnoreCase)) {
                    return "sha1RSA";
                } else if (LXDSigConstants.Algorithm_rsa_sha256.Equals(_sxml.SignatureMethod,
                        StringComparison.OrdinalIgnoreCase)) {
                    return "sha256RSA";
                } else if (LXDSigConstants.Algorithm_rsa_sha512.Equals(_sxml.SignatureMethod,
                        StringComparison.OrdinalIgnoreCase)) {
                    return "sha512RSA";
                }
                return ret;
            }
        }
        #endregion

        /// <summary>
        /// SigningKeyのチェックのみを行う
        /// </summary>
        /// <returns></returns>
        public bool VerifySignatureOnly() {
            // Any exception is logged and reported as false instead of being thrown.
            try {
                return DoCheckSignature();
            } catch (Exception ex) {
                Log.Write(ex);
                return false;
            }
        }

        /// <summary>
        /// このXML要素内にある電子証明書を取得
        /// </summary>
        /// <returns></returns>
        public X509Certificate2[] GetCerts() {
            List<X509Certificate2> certs = new List<X509Certificate2>();
            // Skips clauses that are not X509Data and entries that are not X509Certificate2.
            // Certificates come back in KeyInfo order; an empty array means none were found.
            foreach (object clause in _sxml.KeyInfo) {
                KeyInfoX509Data kix509data = clause as KeyInfoX509Data;
                if (kix509data != null) {
                    foreach (object x509cert in kix509data.Certificates) {
                        X509Certificate2 x509 = x509cert as X509Certificate2;
				        if (x509 != null) {
					        certs.Add(x509);
					    }
                    }
                }
            }
            return certs.ToArray();
        }
        
        #region [Method]GetSignerCert
        /// <summary>
        /// 署名者の証明書を取得します。署名の検証に使われた鍵と公開鍵が一致する証明書を返し、
        /// 該当がない場合はnullを返します。
        /// </summary>
        /// <returns></returns>
        public X509Certificate2 GetSignerCert() {
            try {
                // Returns null unless the signature checks out and gives a key. Keys are compared
                // by their public XML form, which for RSA is modulus and exponent, and the first
                // match is returned.
                if (DoCheckSignature() && _signingKey != null) {
                    foreach (X509Certificate2 cert in GetCerts()) {
                        // GetCerts builds new certificates, so the keys are compared by value.
                        bool same = cert.PublicKey.Key.ToXmlString(false) == _signingKey.ToXmlString(false);
                        if (same) {
                            return cert;
                        }
                    }
                }
            } catch {//何が起ころうが失敗は失敗。
            }
            return null;
        }
        #endregion
        #region [Method]GetExtraCerts
        /// <summary>
        /// 署名者以外の証明書を取得
        /// </summary>
        /// <returns></returns>
        public X509Certificate2[] GetExtraCerts() {
            // With no signer certificate, every certificate counts as extra. Certificate Equals
            // compares issuer and serial number, so every copy of the signer's certificate is left
            // out.
            X509Certificate2 signerCert = GetSignerCert();
            if (signerCert == null) {
                return GetCerts();
            }

            List<X509Certificate2> certs = new List<X509Certificate2>();
            foreach (X509Certificate2 cert in GetCerts()) {
                if (!signerCert.Equals(cert)) {
                    certs.Add(cert);
                }
            }
            return certs.ToArray();
        }
        #endregion
        #region [Method]DoCheckSignature
        /// <summary>
        /// SignedXmlを利用してsignatureの妥当性を検証する（結果は保持する）
        /// 検証中の余計な例外は処理せず、そのまま通す。
        /// </summary>
        /// <returns></returns>
        private bool DoCheckSignature() {
            if (!_checkedSignature) {
                // CheckSignatureReturningKey verifies with a key taken from KeyInfo and returns
                // that key for GetSignerCert. The flag is set only after the call returns, so an
                // exception caches nothing and a later call tries again.
                _checkSignatreuResult = _sxml.CheckSignatureReturningKey(out _signingKey);
                _checkedSignature = true;
            }
            return _checkSignatreuResult;
        }
        #endregion

        #region [Test]
        /// <summary>
        /// 証明書の有無をのみをチェック
        /// </summary>
        public void Test() {
            foreach (object clause in _sxml.KeyInfo) {
                KeyInfoX509Data kix509data = clause as KeyInfoX509Data;
                if (kix509data != null) {
                    foreach (object x509cert in kix509data.Certificates) {
                    }
                }
            }
        }
        #endregion
        private static ILog Log = Logger.GetLog(typeof(LXDSigElementValidator));
    }
}
