/*
 * Carries the key, passphrase and encrypted value that DecryptCtx saves and loads.
 */
namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class DecryptRequest
    {
        public string PrivateKey
        { get; set; }
        public string Passphrase
        { get; set; }
        public string EncryptedTokiShikibetsuJoho
        { get; set; }
    }
}
