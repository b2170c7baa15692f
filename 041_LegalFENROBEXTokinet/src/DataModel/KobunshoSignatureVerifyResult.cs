/*
 * Holds one signed file's verification summary, as filled in by KobunshoArchive.VerifySignature.
 * It converts to and from XML, storing each property in an element of the same name.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using JalsaLia.Util.Xml;

namespace Legal.FENROBEX.Tokinet.DataModel
{
    /// <summary>
    /// 公文書の署名付きXMLファイル1件の署名検証結果。
    /// </summary>
    public class KobunshoSignatureVerifyResult
    {
        /// <summary>
        /// 公文書展開フォルダからの相対パス
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 全署名の検証に成功したか(署名が1つも無ければ false)
        /// </summary>
        public bool? VerifyAllSignature { get; set; }
        /// <summary>
        /// 最初の署名の SignatureMethod(アルゴリズムURI)
        /// </summary>
        public string FirstSignatureMethod { get; set; }
        /// <summary>
        /// 署名の数
        /// </summary>
        public int SignatureCount { get; set; }

        public void SetXElementValues(XElement src)
        {
            this.FileName = src.GetStringValue("FileName");
            this.VerifyAllSignature = src.GetNullableBoolValue("VerifyAllSignature");
            this.FirstSignatureMethod = src.GetStringValue("FirstSignatureMethod");
            // Passes 0 as the fallback for the count.
            this.SignatureCount = src.GetInt32Value("SignatureCount", 0);
        }

        public object[] GetXElementValues()
        {
            List<object> lst = new List<object>();
            lst.Add(new XElement("FileName", this.FileName ?? string.Empty));
            // The verdict element is left out when it has no value, while null strings are written
            // as empty elements.
            if (this.VerifyAllSignature.HasValue) lst.Add(new XElement("VerifyAllSignature", this.VerifyAllSignature.Value));
            lst.Add(new XElement("FirstSignatureMethod", this.FirstSignatureMethod ?? string.Empty));
            lst.Add(new XElement("SignatureCount", this.SignatureCount));
            return lst.ToArray();
        }
    }
}
