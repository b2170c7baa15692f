/*
 * Carries the result of a server-side certificate check and moves it to and from XML.
 * SetXElementValues reads each property from a child element of the given element, and
 * GetXElementValues builds child elements with the same names for a caller to place under its own
 * element. TokinetSession fills the properties directly from the service reply instead.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 申請用サーバによる電子証明書の検証結果(verifyCertificate の応答)。
    /// </summary>
    public class TokinetCertVerifyResult
    {
        /// <summary>機関鍵識別子</summary>
        public string AuthorityKeyIdentifier { get; set; }
        /// <summary>証明書ポリシー</summary>
        public string CertificatePolicies { get; set; }
        /// <summary>CRL配布点</summary>
        public string CRLDistributionPoints { get; set; }
        /// <summary>発行者別名</summary>
        public string IssuerAltName { get; set; }
        /// <summary>主体者別名</summary>
        public string SubjectAltName { get; set; }
        /// <summary>検証結果コード(WsCertVerifyResultCode.Code、0 が成功)</summary>
        public int VerifyResult { get; set; }
        /// <summary>検証日時</summary>
        public DateTime? VerifyDate { get; set; }

        public void SetXElementValues(XElement src)
        {
            this.AuthorityKeyIdentifier = src.GetStringValue("AuthorityKeyIdentifier");
            this.CertificatePolicies = src.GetStringValue("CertificatePolicies");
            this.CRLDistributionPoints = src.GetStringValue("CRLDistributionPoints");
            this.IssuerAltName = src.GetStringValue("IssuerAltName");
            this.SubjectAltName = src.GetStringValue("SubjectAltName");
            // The code of WsCertVerifyResultCode.E999 is passed as the default, so a missing value
            // does not come back as 0.
            this.VerifyResult = src.GetInt32Value("VerifyResult", WsCertVerifyResultCode.E999.Code);
            this.VerifyDate = src.GetNullableDateTimeValue("VerifyDate");
        }

        public object[] GetXElementValues()
        {
            List<object> lst = new List<object>();
            // Null strings are written as empty elements so each of the five text fields appears
            // in the output.
            lst.Add(new XElement("AuthorityKeyIdentifier", this.AuthorityKeyIdentifier ?? string.Empty));
            lst.Add(new XElement("CertificatePolicies", this.CertificatePolicies ?? string.Empty));
            lst.Add(new XElement("CRLDistributionPoints", this.CRLDistributionPoints ?? string.Empty));
            lst.Add(new XElement("IssuerAltName", this.IssuerAltName ?? string.Empty));
            lst.Add(new XElement("SubjectAltName", this.SubjectAltName ?? string.Empty));
            lst.Add(new XElement("VerifyResult", this.VerifyResult));
            // VerifyDate is left out when null, so the array holds six elements without a date and
            // seven with one.
            if (this.VerifyDate.HasValue) lst.Add(new XElement("VerifyDate", this.VerifyDate.Value));
            return lst.ToArray();
        }
    }
}
