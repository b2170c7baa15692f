/*
 * Describes RSA PKCS#1 v1.5 signing with SHA-256 for SignedXml, once CryptoConfigAccessor has
 * registered this type under the rsa-sha256 URI. SignedXml creates this description from the
 * signature method and asks it for a digest and for a formatter or deformatter bound to the key.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace Legal.Security.Crypto.Description {
    /// <summary>
    /// .NET Framework添付のRSAPKCS1SignatureDescriptionはSHA-1のみ使用可能なので、
    /// SHA-256に対応させたSignatureDescription派生クラス。
    /// </summary>
    public sealed class RSAPKCS1SHA256SignatureDescription : SignatureDescription {

        /// <summary>
        /// キーアルゴリズムを任意のRSAとし、SHA256アルゴリズムとRSAPKCS1フォーマット(パディング方式)を用いて
        /// ハッシュ値を生成する実装指定のアルゴリズムとする。
        /// </summary>
        public RSAPKCS1SHA256SignatureDescription() {
            // The four properties hold full .NET type names, which CryptoConfig can resolve to
            // create the key, the SHA-256 digest, the formatter and the deformatter.
            KeyAlgorithm = typeof (RSACryptoServiceProvider).FullName;
            DigestAlgorithm = typeof(SHA256Managed).FullName;
            FormatterAlgorithm = typeof (RSAPKCS1SignatureFormatter).FullName;
            DeformatterAlgorithm = typeof (RSAPKCS1SignatureDeformatter).FullName;
        }

        /// <summary>
        /// 指定された公開鍵について、署名検証機能を提供するAsymmetricSignatureDeformatterを返す
        /// ここでは.NET framework添付のRSAPKCS1SignatureDeformmatterを返す。
        /// </summary>
        /// <param name="key">署名者の公開鍵</param>
        /// <returns>.NET framework添付のRSAPKCS1SignatureDeformmatter</returns>
        public override AsymmetricSignatureDeformatter CreateDeformatter(AsymmetricAlgorithm key) {
            if (key == null) {
                throw new ArgumentNullException("key");
            }
            RSAPKCS1SignatureDeformatter item = new RSAPKCS1SignatureDeformatter(key);
            // Sets the deformatter to SHA-256 so its hash identifier agrees with the SHA256Managed
            // digest set in the constructor.
            item.SetHashAlgorithm("SHA256");
            return item;
        }

        /// <summary>
        /// RSAPKCS1SignatureFormatter(RSAアルゴリズムによる署名とRSAPKCS1フォーマットによるデータ書式化処理)を取得する
        /// </summary>
        /// <param name="key">署名者の秘密鍵</param>
        /// <returns>Signatureを生成する.NET framework添付のRSAPKCS1SignatureFormatter</returns>
        public override AsymmetricSignatureFormatter CreateFormatter(AsymmetricAlgorithm key) {
            if (key == null) {
                throw new ArgumentNullException("key");
            }
            RSAPKCS1SignatureFormatter item  = new RSAPKCS1SignatureFormatter(key);
            // Uses the same hash name as CreateDeformatter, so a signature made here is checked
            // there with matching settings.
            item.SetHashAlgorithm("SHA256");
            return item;
        }
    }
}
