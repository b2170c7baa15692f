/*
 * Carries the passphrase for a key-pair generation request, which GenerateKeyPairCtx saves and
 * loads.
 */
using System.Windows.Threading;
using JalsaLia.Util;
using System.Windows;
using JalsaLia.Util.Xml;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    internal class GenerateKeyPairRequest
    {
        public string Passphrase { get; set; }
    }
}
