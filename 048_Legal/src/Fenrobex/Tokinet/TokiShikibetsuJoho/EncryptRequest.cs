/*
 * Holds the value that EncryptCtx saves and loads for encryption.
 */
namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class EncryptRequest
    {
        public string TokiShikibetsuJoho
        { get; set; }
    }
}
