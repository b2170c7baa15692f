/*
 * Carries the key, passphrase and encrypted barcode value that DecryptBarcodeJohoCtx saves and
 * loads.
 */
namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class DecryptBarcodeJohoRequest
    {
        public string PrivateKey
        { get; set; }
        public string Passphrase
        { get; set; }
        public string EncryptedBarcodeJoho
        { get; set; }
    }
}
