/*
 * Base for a signing key paired with its certificate; signing code reads both through
 * IPkiKeyPairToken.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace Legal.Security.Crypto {
    public abstract class KeyPairToken: IPkiKeyPairToken, IDisposable{
        private bool disposed = false;
        #region [Disposable]

        /// <summary>
        /// The finalizer passes false, so overrides must not touch other managed objects on that
        /// path.
        /// </summary>
        ~KeyPairToken() {
            Dispose(disposing: false);
        }
        /// <summary>
        /// Only marks the instance as disposed; derived classes release their own resources first
        /// and then call this method.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!this.disposed) {
                this.disposed = true;
            }
        }
        /// <summary>
        /// このインスタンスが占有しているリソースを解放します。
        /// 継承クラスはデストラクタの代わりにDispose(bool disposing)を上書きしてください。
        /// </summary>
        public void Dispose() {

            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #region [Property] SigningKey
        public abstract AsymmetricAlgorithm SigningKey {get; }
        #endregion
        #region [Property] KeyCert
        public abstract X509Certificate2 KeyCert {get; }
        #endregion
    }

}
