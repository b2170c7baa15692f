/*
 * Verifies a public-document archive in two stages: the archive checks its own signatures, then
 * each signer certificate it reports is sent to the session for certificate verification. Both
 * result sets are returned together. VerifyCerts can also be called directly with any
 * certificates.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using JalsaLia.Util.Logging;
using Legal.FENROBEX.Tokinet.DataModel;

namespace Legal.FENROBEX.Tokinet.WSClient.Extension {
    /// <summary>
    /// 公文書アーカイブの検証用機能
    /// </summary>
    public class KobunshoTokinetVerifier {


        /// <summary>
        /// 指定した公文書アーカイブを検証する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="archive"></param>
        /// <returns></returns>
        public KobunshoVerifyResult VerifyKobunsho(TokinetSession session, KobunshoArchive archive) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            if (archive == null) {
                throw new ArgumentNullException("archive");
            }

            // 署名の検証
            KobunshoArchive.VerifySignatureResult signResult = archive.VerifySignature();
            KobunshoVerifyResult result = new KobunshoVerifyResult();
            result.SignatureVerifyResults = signResult.VerifySignatureResults;
            // 証明書検証
            if (signResult.SignerCerts != null) {
                result.CertVerifyResults = this.VerifyCerts(session, signResult.SignerCerts.ToArray());
            }

            return result;

        }

        /// <summary>
        /// 指定した証明書群を検証する
        /// </summary>
        /// <param name="session"></param>
        /// <param name="certs"></param>
        /// <returns></returns>
        public TokinetCertVerifyResultCollection VerifyCerts(TokinetSession session, X509Certificate2[] certs) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            // A null array is treated as empty and yields an empty collection.
            if (certs == null) {
                certs = new X509Certificate2[] { };
            }
            TokinetCertVerifyResultCollection results = new TokinetCertVerifyResultCollection();
            foreach (X509Certificate2 cert in certs) {
                // One session call per certificate, in array order; an exception from any call
                // propagates and the results gathered so far are discarded.
                TokinetCertVerifyResult result = session.VerifyCertificate(cert);
                results.Add(result);

            }
            return results;
        }
        private static ILog Log = Logger.GetLog(typeof(KobunshoTokinetVerifier));
    }
}
