namespace Legal.Security.Crypto {
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.Versioning;
    using System.Security;
    using System.Security.Cryptography;
    using System.Security.Permissions;
    using System.Threading;
    using Legal.Security.Crypto.Description;

    /// <summary>
    /// Legal Crypto Library にて暗号アルゴリズムを参照取得するためのラッパークラス。
    /// これらのメソッドは通常、暗号化アプリケーションの実体としてではなく内部で使われます。
    /// </summary>
    public static class CryptoConfigAccessor {
        /// <summary>
        /// Lock target, created on first use. Read it only through InternalSyncObject.
        /// </summary>
        private static object s_InternalSyncObject;
        #region [Method]AddSHA2Algorithms
        /// <summary>
        /// SHA-2(SHA-256, SHA-512)アルゴリズムをCryptoConfigに登録します。
        /// </summary>
        public static void AddSHA2Algorithms() {
            // These URIs must equal LXDSigConstants.Algorithm_rsa_sha256 and Algorithm_rsa_sha512,
            // which SignedXml reads as SignatureMethod. Every creator and validator constructor
            // calls this, and calling it again only rewrites the same entries.
            AddAlgorithm(typeof(RSAPKCS1SHA256SignatureDescription),
                "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256");
            AddAlgorithm(typeof(RSAPKCS1SHA512SignatureDescription),
                "http://www.w3.org/2001/04/xmldsig-more#rsa-sha512");
        }
        #endregion
        #region [Method]AddAlgorithm
        /// <summary>
        /// カスタムアルゴリズムを登録します
        /// </summary>
        /// <param name="algorithm"></param>
        /// <param name="names"></param>
        public static void AddAlgorithm(Type algorithm, params String[] names) {
            if (algorithm == null) {
                throw new ArgumentNullException("algorithm");
            }
            if (!algorithm.IsVisible) {
                throw new ArgumentException("Cryptography_AlgorithmTypesMustBeVisible");
            }
            if (names == null) {
                throw new ArgumentNullException("names");
            }

            // 名前の配列は一旦別の配列にコピー、
            // つまり入力配列のリファレンスを保持しないことに注意！
            String[] localNames = new String[names.Length];
            Array.Copy(names, localNames, localNames.Length);

            // A null or empty name rejects the whole call before any entry is written, so a
            // registration is never partial.
            foreach (String name in localNames) {
                if (String.IsNullOrEmpty(name))
                    throw new ArgumentException("Cryptography_AddNullOrEmptyName");
            }

            // 引数の検証を終えた後でロック取得する
            lock (InternalSyncObject) {
                // 登録ラウンド: CryptoConfig's own table (.NET 4.0 and later); a name registered
                // again is replaced instead of throwing on a duplicate.
                CryptoConfig.AddAlgorithm(algorithm, localNames);
            }
        }
        #endregion
        #region [InternalSyncObject]InternalSyncObject
        /// <summary>
        ///     Internal lock object used to sync property
        /// </summary>
        /// <value>
        ///     Internal lock object used to sync property
        /// </value>
        private static Object InternalSyncObject {
            get {
                // Two threads may each create an object. CompareExchange stores only the first, so
                // every caller gets the same instance.
                if (s_InternalSyncObject == null) {
                    Object o = new Object();
                    Interlocked.CompareExchange(ref s_InternalSyncObject, o, null);
                }
                return s_InternalSyncObject;
            }
        }
        #endregion

    }
}
