using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace Legal.Security.Crypto {
    /// <summary>
    /// 署名実行を行うPKIクラスのインターフェースです
    /// </summary>
    public interface IPkiKeyPairToken : IDisposable
    {
        /// <summary>
        /// 署名用アルゴリズム
        /// </summary>
        AsymmetricAlgorithm SigningKey { get; }

        /// <summary>
        /// X509証明書(.NET)
        /// </summary>
        X509Certificate2 KeyCert { get; }
    }
}
