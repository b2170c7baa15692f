/*
 * Holds the status and either the result or the error message of a decrypt.
 */
namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class DecryptResponse
    {
        public int Status
        { get; set;}
        public string ErrorMessage
        { get; set;}
        public string Result
        { get; set; }
    }
}
