/*
 * Holds the reply to a barcode decrypt, with ResultByte exposing Result as Base64-decoded bytes.
 */
using System;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class DecryptBarcodeJohoResponse
    {
        public int Status
        { get; set;}
        public string ErrorMessage
        { get; set;}
        public string Result
        { get; set; }
        /// <summary>
        /// Conversion errors, such as a null or non-Base64 Result or a null value, give null
        /// instead of throwing. For example, bytes {1, 2, 3} are stored as "AQID".
        /// </summary>
        public byte[] ResultByte {
            get
            {
                try {
                    return Convert.FromBase64String(this.Result);
                }
                catch {
                    return null;
                }
            }
            set {
                try {
                    this.Result = Convert.ToBase64String(value);
                }
                catch {
                    this.Result = null;
                }
            }
        }
    }
}
