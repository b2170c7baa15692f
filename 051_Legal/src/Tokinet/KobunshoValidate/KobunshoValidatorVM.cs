/*
 * Supplies the title and HTML content for the validation result dialog. HtmlData loads an HTML
 * template embedded in the assembly and fills each element that has an id with GetHtmlData for
 * that id. Two ids are answered from the first signature verification result. Every other id goes
 * to a CertVerifyResultAccessor built lazily from the first certificate verification result and
 * the first certificate.
 */
using System;
using System.Reflection;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using JalsaLia.Util;
using System.Linq;

namespace Legal.Tokinet.KobunshoValidate
{
    public class KobunshoValidatorVM
    {

        private KobunshoValidator _validator;
        private CertVerifyResultAccessor _accessor;

        public KobunshoValidatorVM(KobunshoValidator validator)
        {
            _validator = validator;
        }

        public string Title
        {
            // The date shown is today's, not the date of verification.
            get { return "電子公文書検証結果（" + _validator.KobunshoTitle + "　" + DateTimeUtility.GetDateTimeString(DateTime.Today, "yyyy年MM月dd日現在") + "）"; }
        }

        public string GetHtmlData(string key)
        {
            // Only the first verification result and the first certificate are paired, and the
            // accessor is built once and then reused for every later key.
            if (_accessor == null)
                _accessor = new CertVerifyResultAccessor(_validator.VerifyResult.CertVerifyResults.First(), _validator.Certs.First());

            string result = string.Empty;
            switch (key)
            {
                case "DenshiShomeiKenshouKekka":
                    // These two keys are answered from the first signature result and are separate
                    // from the accessor's DenshiShoumeisho keys.
                    if (_validator.VerifyResult.SignatureVerifyResults.First().VerifyAllSignature == true)
                        result = "電子公文書の内容は，変更・改ざんされていません。";
                    else
                        result = "電子公文書の内容は，変更・改ざんされています。";
                    break;
                case "DenshiShomeiAlgorithm":
                    {
                        var SignatureAlgorithm = _validator.VerifyResult.SignatureVerifyResults.First().FirstSignatureMethod;
                        // The algorithm is HTML-encoded here because this path does not go through
                        // the accessor's GetHtmlData encoding.
                        if (string.IsNullOrEmpty(SignatureAlgorithm))
                            result = string.Empty;
                        else
                            result = "電子公文書の署名アルゴリズム　" + System.Net.WebUtility.HtmlEncode(SignatureAlgorithm);
                    }
                    break;
                default:
                    result = _accessor.GetHtmlData(key); 
                    break;
            }
            return result;
        }

        public string HtmlData
        {
            get
            {
                // The template is reloaded and filled again on every read of this property.
                var doc = new HtmlAgilityPack.HtmlDocument();
                var myAssembly = Assembly.GetExecutingAssembly();

                // 埋め込まれたリソースのストリームを取得
                using (var stream = myAssembly.GetManifestResourceStream($"Legal.Tokinet.KobunshoValidate.KobunshoTemplate.html"))
                {
                    doc.Load(stream, Encoding.UTF8);
                }
                if (doc.DocumentNode != null)
                {
                    var body = doc.DocumentNode.SelectSingleNode("//body");
                    if (body != null)
                    {
                        var attrs = body.SelectNodes("//@id");
                        if (attrs != null)
                        {
                            foreach (var item in attrs)
                            {
                                // The id value is the lookup key, so each id in the template has
                                // to be a key handled in this switch or one from CertKeyDef.
                                item.InnerHtml = GetHtmlData(item.Id);
                            }
                        }
                        return doc.DocumentNode.OuterHtml;
                    }
                }
                // Returned when the template has no body element.
                return "";
            }
        }
    }
}
