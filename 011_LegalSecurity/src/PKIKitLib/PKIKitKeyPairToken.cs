/*
 * Key pair token whose key and certificate come from a key pair selected through PkiKit. The pair
 * is wrapped in a PKIKitRSA that this token disposes.
 */
using System;
using Legal.Security.Crypto;
using Legal.LibComWrapper.PKI;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace Legal.Security.PKIKitLib {
    public class PKIKitKeyPairToken: KeyPairToken {

        private PKIKitRSA _rsaKey;

        public static PKIKitKeyPairToken SelectKeyPairToken(IntPtr hParentWnd) {
            PkiKit pkiKit = PkiKit.Instance;
            PkiKeyPairToken pkt = pkiKit.selectKeyPairToken(null, hParentWnd);
            // No selection gives null instead of a token; otherwise the wrapper is created with
            // keyOwner set to true.
            if (pkt == null) return null;
            else return new PKIKitKeyPairToken(new PKIKitRSA(pkt, keyOwner:true));
        }

        private PKIKitKeyPairToken(PKIKitRSA rsaKey) {
            _rsaKey = rsaKey;
        }

        protected override void Dispose(bool disposing) {
            // Only the disposing path touches _rsaKey, because the finalizer path may run after
            // that object has been finalized; afterwards SigningKey returns null.
            if (disposing) {
                if (_rsaKey != null) {
                    _rsaKey.Dispose();
                    _rsaKey = null;
                }
            }
            base.Dispose(disposing);
        }

        public override AsymmetricAlgorithm SigningKey {
            get { return _rsaKey; }
        }

        public override X509Certificate2 KeyCert {
            get {
                return _rsaKey.GetX509Cert();
            }
        }
    }
}
