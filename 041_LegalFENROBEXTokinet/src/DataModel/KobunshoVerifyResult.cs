/*
 * Pairs two result collections and saves each inside its own wrapper element, but only when that
 * collection is not null.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 公文書の検証結果(署名の検証と、署名者証明書のサーバでの検証)。
    /// </summary>
    public class KobunshoVerifyResult
    {
        public KobunshoSignatureVerifyResultCollection SignatureVerifyResults { get; set; }
        public TokinetCertVerifyResultCollection CertVerifyResults { get; set; }

        public void SetXElementValues(XElement src)
        {
            // Each collection is replaced only when its element is present; a missing element
            // leaves the current value untouched, which is null on a new instance.
            XElement x = src.Element("SignatureVerifyResults");
            if (x != null)
            {
                this.SignatureVerifyResults = new KobunshoSignatureVerifyResultCollection();
                this.SignatureVerifyResults.SetXElementValues(x);
            }
            x = src.Element("CertVerifyResults");
            if (x != null)
            {
                this.CertVerifyResults = new TokinetCertVerifyResultCollection();
                this.CertVerifyResults.SetXElementValues(x);
            }
        }

        public object[] GetXElementValues()
        {
            List<object> lst = new List<object>();
            // Skipping null collections means a later load leaves them null.
            if (this.SignatureVerifyResults != null)
                lst.Add(new XElement("SignatureVerifyResults", this.SignatureVerifyResults.GetXElementValues()));
            if (this.CertVerifyResults != null)
                lst.Add(new XElement("CertVerifyResults", this.CertVerifyResults.GetXElementValues()));
            return lst.ToArray();
        }
    }
}
