/*
 * Reads descriptive fields out of a client certificate's bytes and packs them into a
 * TokinetCertVerifyResult. VerifyCertificate starts from the E999 code and passes the bytes to
 * PKIX509Util.GetCertFieldTextValue. It copies the values of the field names it recognises into
 * the result. It switches to Success only when extraction and copying finish without an exception.
 * Startup and Shutdown hold no logic.
 */
using System.Collections.Specialized;
using JalsaLia.Util.Logging;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.Xml;
using Legal.Security.PKIKitLib;

namespace Legal.FENROBEX.Tokinet.TestServer.CertManagerImpl
{
  /// <summary>
  /// 証明書システム処理の実装
  /// </summary>
  class CertManagerModel : ICertManager, IModelComponent
  {
    private static ILog Log = Logger.GetLog( typeof( CertManagerModel));

    #region ICertManager メンバ

    /// <summary>
    /// Startup処理
    /// </summary>
    public void Startup()
    {
    }

    /// <summary>
    /// Shotdown処理
    /// </summary>
    public void Shutdown()
    {
    }

    /// <summary>
    /// クライアント電子証明書検証
    /// </summary>
    public TokinetCertVerifyResult VerifyCertificate( byte[] certificate)
    {
      TokinetCertVerifyResult res = new TokinetCertVerifyResult();
      // E999 stays as the answer for a null argument or for any exception thrown below, since only
      // the end of the try block replaces it.
      res.VerifyResult = WsCertVerifyResultCode.E999.Code;

      if ( certificate != null)
      {
        try
        {
          NameValueCollection certFld;

          //引数の証明書の情報から、情報取得対象のカラム値
          certFld = PKIX509Util.GetCertFieldTextValue( certificate);

          foreach ( string str in certFld.Keys)
          {
            switch ( str)
            {
              //　機関鍵識別子
              case "機関鍵識別子":
                res.AuthorityKeyIdentifier = certFld[ str];
                break;

              //　証明書ポリシー(日本語)を優先する。
              //　もし空の場合は証明書ポリシー(英語)を利用す
              case "証明書ポリシー(英文)":
                // The Japanese policy wins whatever order the keys arrive in: if it came first,
                // the English value is skipped here; if the English came first, the Japanese case
                // below overwrites it.
                if ( string.IsNullOrEmpty( res.CertificatePolicies) == false)
                {
                  break;
                }
                res.CertificatePolicies = certFld[ str];
                break;

              case "証明書ポリシー(日本語)":
                res.CertificatePolicies = certFld[ str];
                break;

              //　ＣＲＬ配布ポイント
              case "CRL配布ポイント":
                res.CRLDistributionPoints = certFld[ str];
                break;

              //　発行委者代替名称
              case "発行人代替名称":
                res.IssuerAltName = certFld[ str];
                break;

              //　サブジェクト代替名称
              case "サブジェクト代替名称":
                res.SubjectAltName = certFld[ str];
                break;
            }
          }
          res.VerifyResult = WsCertVerifyResultCode.Success.Code;
        }
        catch
        {
        }
      } // if ( certificate != null)

      return res;
    }

    #endregion
  }
}
