/*
 * Holds the status and either the result or the error message of an encrypt.
 */
namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class EncryptResponse
    {
        public int Status
        { get; set;}
        public string ErrorMessage
        { get; set;}
        public string Result
        { get; set; }
    }
}
