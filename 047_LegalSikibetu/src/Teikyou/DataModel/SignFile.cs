/*
 * Applies a digital signature from a key-pair token to an existing signature document file and
 * saves it in place. Returns 0 on success and -1 if loading, signing or saving throws.
 */
using System.Xml.XPath;
using Legal.FENROBEX.Tokinet.DataModel;
using JalsaLia.Util.Xml;
using Legal.Security.Crypto;

namespace Legal.Sikibetu.Teikyou.DataModel
{
    class SignFile
    {
        public long Sign(string filepath, IPkiKeyPairToken kpToken)
        {
            try
            {
                SdsDIGSignatureDoc doc = new SdsDIGSignatureDoc();
                doc.Load(filepath);
                doc.Sign(kpToken);
                doc.Save();
            }
            catch
            {
                return -1;
            }
            return 0;
        }
    }
}
