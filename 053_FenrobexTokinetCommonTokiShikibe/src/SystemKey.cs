/*
 * Builds an RSA provider from public-key XML read as UTF-8 from a file beside the executing
 * assembly, whose file name comes from project resources; Encrypt relies on it on every call.
 */
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Fenrobex.Tokinet.Common.TokiShikibetsuJoho
{
    internal static class SystemKey
    {
        public static RSACryptoServiceProvider GetRSACryptoServiceProvider()
        {
            // EscapedCodeBase run through Uri.LocalPath turns the assembly's file URI into a local
            // path, and GetDirectoryName keeps only its folder.
            string exePath = Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
            StreamReader sr = new StreamReader(Path.Combine(exePath, Properties.Resources.publicKeyFile), Encoding.GetEncoding("utf-8"));
            string xmlPublicKey = sr.ReadToEnd();
            sr.Close();
            RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
            RSA.FromXmlString(xmlPublicKey);

            return RSA;
        }
    }
}
