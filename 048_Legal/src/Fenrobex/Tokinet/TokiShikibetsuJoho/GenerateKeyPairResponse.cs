/*
 * Holds a key-pair generation result; GenerateKeyPairCtx fills PublicKey and PrivateKey when
 * Status is 0 and ErrorMessage otherwise.
 */
using System.Windows.Threading;
using JalsaLia.Util;
using System.Windows;
using JalsaLia.Util.Xml;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class GenerateKeyPairResponse
    {
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public string PublicKey { get; set; }
        public string PrivateKey { get; set; }
    }
}
