/*
 * Namespace and algorithm URIs used when building and checking XML signatures.
 */
using System;

namespace Legal.Security.Crypto {
    /// <summary>
    /// D-Sigの定数です
    /// </summary>
    public class LXDSigConstants {
        public const String NS_xmldsig = "http://www.w3.org/2000/09/xmldsig#";
        public const String Algorithm_sha1 = "http://www.w3.org/2000/09/xmldsig#sha1";
        public const String Algorithm_rsa_sha1 = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
        /// <summary>
        /// The SHA-256 digest URI is under the xmlenc namespace, not xmldsig; CreateReference puts
        /// this URI or Algorithm_sha1 into each reference.
        /// </summary>
        public const String Algorithm_sha256 = "http://www.w3.org/2001/04/xmlenc#sha256";
        /// <summary>
        /// This URI and the rsa-sha512 URI are the names AddSHA2Algorithms registers, and the names
        /// LXDSigElementValidator.SignatureMethod turns into short names.
        /// </summary>
        public const String Algorithm_rsa_sha256 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
        /// <summary>
        /// ダイジェストアルゴリズムSHA-512の記述子URI
        /// </summary>
        public const String Algorithm_sha512 = "http://www.w3.org/2001/04/xmlenc#sha512";
        /// <summary>
        /// 署名アルゴリズムRSA-SHA512の記述子URI
        /// </summary>
        public const String Algorithm_rsa_sha512 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512";
    }
}
