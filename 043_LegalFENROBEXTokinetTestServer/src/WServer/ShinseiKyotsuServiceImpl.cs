/*
 * Common application operations. One returns the applicant data stored for the current user, one
 * returns payment data for a case found by payment number and confirmation number, and one passes
 * a certificate to the shared CertManager and copies its verification fields into the reply. All
 * three read from ModelManager.Instance and turn failures into faults, either through
 * MakeFaultException or as a FaultException carrying the message text.
 */
using Legal.FENROBEX.Tokinet.DataModel;
using Legal.FENROBEX.Tokinet.WSDLProxy;
using System;
using System.ServiceModel;

namespace Legal.FENROBEX.Tokinet.TestServer.WServer
{
    /// <summary>
    /// 申請共通モジュールのサービス実装クラス
    /// </summary>
    public class ShinseiKyotsuServiceImpl : ServiceImplBase , ShinseiKyotsu
    {
        /// <summary>
        /// 申請者の情報を登記所から入手し、管理する
        /// </summary>
        /// <param name="request">申請者の情報を登記所から入手し、管理する要求</param>
        /// <returns>申請者の情報を登記所から入手し、管理する応答</returns>
        public retrieveShinseishaJohoResponse retrieveShinseishaJoho(retrieveShinseishaJohoRequest request)
        {
            try {
                OnRevicedMsg("retrieveShinseishaJoho");
                // The lookup key is the current user name from ServiceImplBase, not any field of
                // the request.
                string user = this.GetCurrentUserName();
                // The manager's string array becomes the reply as it is.
                string[] shinseisyaInfo = ModelManager.Instance.ShinseishaJohoManager.RetrieveShinseishaJoho(user);
                retrieveShinseishaJohoResponse response = new retrieveShinseishaJohoResponse(shinseisyaInfo);
                return response;
            } catch (Exception ex) {
                throw MakeFaultException(ex);
            }
        }

        /// <summary>
        /// 納付情報を暗号化する
        /// </summary>
        /// <param name="request">納付情報を暗号化する要求</param>
        /// <returns>納付情報を暗号化する応答</returns>
        public encryptNofuJohoResponse encryptNofuJoho(encryptNofuJohoRequest request)
        {
            OnRevicedMsg("encryptNofuJoho");
            encryptedNofuJohoResponse res = null;
            try {
                // The case is found by the pair of nofuBango and kakuninBango; a null result is
                // turned into an exception with its own message.
                MtsShinseiAnken anken = ModelManager.Instance.ShinseiAnkenManager.FindAnkenByNofuJoho(this.GetRequestCtx(), request.nofuBango, request.kakuninBango);
                if (anken == null) {
                    throw new Exception("指定の納付情報はない");
                }

                // The payment record is taken from the found case with the same pair of numbers.
                ShinseiAnkenNofuJoho data = anken.GetNofuJoho(request.nofuBango, request.kakuninBango);
                res = new encryptedNofuJohoResponse();
                // 固定の納付情報暗号文を返却情報に設定する
                res.encryptedNofuJokyo = "0101xRs-LAk9G-hHM71mYlXf5smnEVTAnqbq_RI_xsuK29jUpQdLt-EQnJCzhfxJzXBx93ozlBVOcbyZIq5vSASADDmcKt_5LFOZz4IQL8DR0HxldhBtqSViP_py10Pr-vvrQ9PiybYaVHUn42EdOs_80zHSkqrilIGJd6fKITQgHa481cVuHPRPaXE5OguIzY0p9rGQFr6Glljm-3ocCtYtSQqUcernGJ2atpS5vuFHabKh3jKN94V7tQYFj3nZuSlcsO4UVA6okbjN-pArvyBKmdgYb2fPi1fIDtEuHBj4QtrrUPWDeRABVUt0d1pxar-C7vU9G9aavNk3iOFb0DjBOMstQBHmXvX-4T5uYEeU5OqugkMidIdRFwHi_wDqmV7nWcQWUL_esRZDdWFf38GoZeBRK1XfnZwm05GjuRDBTLBfouebxHk5NdKdpPXnNUlr8a23iQfL5oxgNT6gMK6eZMm7UhodG22A0005";
                // The payment status is copied from the stored record.
                res.nofuJokyo = data.NofuJokyo;
                // NofuNichiji is nullable. When it is null, nofuNichijiSpecified stays false and
                // the serializer leaves the date out.
                if (data.NofuNichiji != null) {
                    res.nofuNichiji = (DateTime)data.NofuNichiji;
                    res.nofuNichijiSpecified = true;
                }
            } catch (Exception e) {
                // The exception's message text, including the "not found" message above, reaches
                // the client in the fault.
                throw new FaultException(e.Message);
            }
            return new encryptNofuJohoResponse(res);
        }

        /// <summary>
        /// 証明書を検証する
        /// </summary>
        /// <param name="request">証明書を検証する要求</param>
        /// <returns>証明書を検証する応答</returns>
        public verifyCertificateResponse verifyCertificate(verifyCertificateRequest request)
        {
            try {
                OnRevicedMsg("verifyCertificate");
                TokinetCertVerifyResult tokinetResult 
                            = ModelManager.Instance.CertManager.VerifyCertificate(request.certificate);
                certificateVerificationResponse r = new certificateVerificationResponse();
                // The verification fields are copied one by one from the manager's result into the
                // response type.
                r.authorityKeyIdentifier = tokinetResult.AuthorityKeyIdentifier;
                r.certificatePolicies = tokinetResult.CertificatePolicies;
                r.cRLDistributionPoints = tokinetResult.CRLDistributionPoints;
                r.issuerAltName = tokinetResult.IssuerAltName;
                r.subjectAltName = tokinetResult.SubjectAltName;
                r.verifyResult = tokinetResult.VerifyResult;
                verifyCertificateResponse response = new verifyCertificateResponse(r);
                return response;
            } catch (Exception ex) {
                // Any failure, including one from the certificate check, is rethrown as the
                // exception returned by MakeFaultException.
                throw MakeFaultException(ex);
            }
        }
    }
}
