using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Legal.Security.Crypto {
    /// <summary>
    /// X.509証明書のコレクションです。
    /// </summary>
    public class LX509CertSet : IEnumerable<X509Certificate2> {
        
        /// <summary>
        /// Insertion order is kept, and the indexer, ToArray and enumeration follow it.
        /// </summary>
        private List<X509Certificate2> _items = new List<X509Certificate2>();

        /// <summary>
        /// この集合に指定した X.509証明書 を追加します。
        /// </summary>
        /// <param name="cert">追加する X.509</param>
        /// <returns>証明書が追加された場合は true、証明書が null またはすでに重複しているいた場合は false</returns>
        public bool AddCert(X509Certificate2 cert) {
            // Null is rejected here first because Find throws on null. Duplicates are found by
            // X509Certificate2.Equals, which compares issuer and serial number.
            if (cert == null || Contains(cert)) return false;
            _items.Add(cert);
            return true;
        }

        /// <summary>
        /// この集合に指定した <see cref="X509Certificate2"/> を追加します。
        /// </summary>
        /// <param name="certs">追加する X.509証明書 の配列</param>
        public void AddCerts(X509Certificate2[] certs) {
            // A null or empty array is ignored. Null entries and duplicates inside it are skipped
            // one by one by AddCert.
            if (certs == null || certs.Length < 1) return;
            foreach (var c in certs) {
                AddCert(c);
            }
        }
        /// <summary>
        /// この集合に指定した X.509証明書 が含まれているかを判定します。
        /// </summary>
        /// <param name="cert">対象となる X.509証明書</param>
        /// <returns>指定した X.509証明書 が含まれていたら true、それ以外は false を返す</returns>
        public bool Contains(X509Certificate2 cert) {
            // Throws ArgumentNullException on null, unlike AddCert.
            if (Find(cert) != null) return true;
            return false;
        }
        /// <summary>
        /// この集合を配列に変換します。
        /// </summary>
        /// <returns>X.509証明書 の配列</returns>
        public X509Certificate2[] ToArray() {
            return _items.ToArray();
        }
        /// <summary>
        /// この集合内に保持する証明書のハッシュ値(SHA-1)を文字列として取得します。
        /// </summary>
        /// <returns>この集合内に保持する証明書のハッシュ値(SHA-1)の配列</returns>
        public string[] GetCertHashArray() {
            List<string> data = new List<string>();

            foreach (var cert in _items) {
                // GetCertHashString gives the SHA-1 thumbprint as hex, 40 characters per
                // certificate, in list order.
                data.Add(cert.GetCertHashString());
            }
            return data.ToArray();
        }
        /// <summary>
        /// この集合内の証明書の個数を取得します。
        /// </summary>
        /// <value>この集合内の証明書の個数</value>
        public int Count {
            get { return _items.Count; }
        }
        /// <summary>
        /// この集合から指定した配列インデックスの 証明書 を取得します。
        /// </summary>
        /// <value>配列インデックス</value>
        /// <returns>指定したインデックス位置にある 証明書 です</returns>
        public X509Certificate2 this[int idx] {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
            get { return _items[idx]; }
        }
        /// <summary>
        /// この集合から指定した 証明書 を検索し、合致した 証明書 を返却します。
        /// 見つからなかった場合は null を返却します。
        /// </summary>
        /// <param name="cert"></param>
        /// <returns></returns>
        private X509Certificate2 Find(X509Certificate2 cert) {
            if (cert == null) {
                throw new ArgumentNullException("cert");
            }
            // Linear scan: each AddCert costs O(n), so adding n certificates costs O(n squared).
            foreach (var ch in _items) {
                if (ch.Equals(cert)) return ch;
            }
            return null;
        }
        
        /// <summary>
        /// この集合の証明書を列挙する強く型指定された列挙子を返します。
        /// </summary>
        /// <returns>集合内の証明書を反復列挙するのに使用できる列挙子。</returns>
        public IEnumerator<X509Certificate2> GetEnumerator() {
            // This is the inner list's enumerator, so adding a certificate during enumeration
            // makes it throw.
            return _items.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }
}
