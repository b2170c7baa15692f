/*
 * Copies a target folder into a temporary work folder unique to this instance, verifies the copy's
 * signatures as an archive, and, when signer certificates come back, checks them online through a
 * session opened with the stored user ID and password. Validate fills the results and certificates
 * that the properties then return. Dispose, also run by the finalizer, deletes the work folder.
 */
using System;
using System.Linq;
using System.IO;

using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSClient;
using Legal.FENROBEX.Tokinet.WSClient.Extension;
using JalsaLia.Util.IO;
using Legal.Security.Crypto;

namespace Legal.Tokinet.KobunshoValidate
{
    public class KobunshoValidator : IDisposable
    {
        private string _workFolder;
        private string _targetFolder = string.Empty;
        private string _userid = string.Empty;
        private string _password = string.Empty;

        private KobunshoVerifyResult _verifyResult;
        private LX509CertSet _certs;

        public KobunshoValidator(string targetFolder, string userid, string password)
        {
            this._targetFolder = targetFolder;
            this._userid = userid;
            this._password = password;
            // Each instance gets its own GUID-named folder under the temp path, so separate
            // validators do not share copies.
            this._workFolder = GetWorkFolder();
        }

        ~KobunshoValidator()
        {
            Dispose();
        }

        public string KobunshoTitle
        {
            get { return Path.GetFileName(this._targetFolder); }
        }

        public void Validate()
        {
            if (string.IsNullOrEmpty(this._targetFolder))
                throw new Exception("公文書フォルダが指定されていません");
            if (!Directory.Exists(this._targetFolder))
                throw new Exception("公文書フォルダが存在しません");

            // The copy keeps the target folder's own name inside the work folder, and a copy left
            // by an earlier call on this instance is deleted first.
            string workKobunshoFolder = Path.Combine(this._workFolder, Path.GetFileName(this._targetFolder));
            if (Directory.Exists(workKobunshoFolder))
                IOUtils.DeleteDirectory(workKobunshoFolder);
            IOUtils.CopyDirectory(this._targetFolder, workKobunshoFolder);

            // The archive is opened on the work folder itself, which is the copy's parent, not on
            // the copy.
            KobunshoArchive archive = KobunshoArchive.Open(Path.GetDirectoryName(workKobunshoFolder));

            this._verifyResult = new KobunshoVerifyResult();
            KobunshoArchive.VerifySignatureResult verifySignatureResult = archive.VerifySignature();
            this._verifyResult.SignatureVerifyResults = verifySignatureResult.VerifySignatureResults;

            // With no signer certificates, CertVerifyResults stays unset and Certs keeps its
            // previous value, which is null on a first call.
            if (verifySignatureResult.SignerCerts != null)
            {
                this._certs = verifySignatureResult.SignerCerts;

                WsTokinetEndPoint endPoint = WsTokinetEndPoint.FenrobexHonbanSite;
                using (TokinetSession session = TokinetSession.Create(endPoint, this._userid, this._password))
                {
                    KobunshoTokinetVerifier verifier = new KobunshoTokinetVerifier();
                    this._verifyResult.CertVerifyResults = verifier.VerifyCerts(session, this._certs.ToArray());
                }
            }
        }

        private string GetWorkFolder()
        {
            return Path.Combine(Path.Combine(Path.GetTempPath(), @"Legal\KobunshoValidate"), Guid.NewGuid().ToString());
        }

        public KobunshoVerifyResult VerifyResult
        {
            get { return this._verifyResult; }
        }

        public LX509CertSet Certs
        {
            get { return this._certs; }
        }

        public void Dispose()
        {
            // Deleting the whole work folder removes every copy made by Validate, and the
            // existence check lets Dispose run more than once.
            if (Directory.Exists(this._workFolder))
                IOUtils.DeleteDirectory(this._workFolder);
        }
    }
}
