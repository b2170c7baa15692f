/*
 * Moves one key-pair generation exchange between memory and an XML file rooted at ActionCtx. The
 * file has a Request holding Passphrase and a Response holding Status, PublicKey, PrivateKey and,
 * on failure, ErrorMessage. LoadFile fills the lazily created Request and Response from FileName.
 * SaveFile rebuilds the document from them and overwrites FileName.
 */
using System.Xml.Linq;
using JalsaLia.Util.Xml;
using System.Xml;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    class GenerateKeyPairCtx
    {
        /// <summary>
        /// Ctxファイルパス（入出力用）
        /// </summary>
        public string FileName { get; set; }

        GenerateKeyPairRequest _request;
        /// <summary>
        /// 鍵ペア生成リクエスト情報
        /// </summary>
        public GenerateKeyPairRequest Request { get { if (_request == null) { _request = new GenerateKeyPairRequest(); } return _request; } }


        GenerateKeyPairResponse _response;
        /// <summary>
        /// 鍵ペア生成レスポンス情報
        /// </summary>
        public GenerateKeyPairResponse Response { get { if (_response == null) { _response = new GenerateKeyPairResponse(); } return _response; } }

        /// <summary>
        /// xmlファイルから情報を取得
        /// </summary>
        public void LoadFile()
        {
            XElement doc;
            // With DTD processing prohibited and no resolver, a DOCTYPE makes the load throw.
            // IgnoreWhitespace drops whitespace-only nodes between elements.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
            using (XmlReader reader = XmlReader.Create(FileName, settings))
            {
                doc = XElement.Load(reader);
            }

            XElement requestElement = doc.Element("Request");
            if (requestElement != null)
            {
                try
                {
                    Request.Passphrase = requestElement.GetStringValue("Passphrase");
                }
                catch
                {
                }
            }

            XElement responseElement = doc.Element("Response");
            if (responseElement != null)
            {
                try
                {
                    // Both keys are read only when Status is exactly 0. A missing or non-integer
                    // Status reads as -1, and the ErrorMessage branch runs instead.
                    Response.Status = responseElement.GetInt32Value("Status", -1);
                    if (Response.Status == 0)
                    {
                        Response.PublicKey = responseElement.GetStringValue("PublicKey");
                        Response.PrivateKey = responseElement.GetStringValue("PrivateKey");
                    }
                    else
                    {
                        Response.ErrorMessage = responseElement.GetStringValue("ErrorMessage");
                    }
                }
                catch
                {
                }
            }

        }

        public void SaveFile()
        {
            XElement root = new XElement("ActionCtx",
                new XElement("Request",
                    new XElement("Passphrase", this.Request.Passphrase)));

            // PublicKey and PrivateKey are written whatever the Status. After a failed generation
            // they appear as empty elements unless earlier values were loaded from the file.
            XElement responseElement = new XElement("Response",
                new XElement("Status", this.Response.Status),
                new XElement("PublicKey", this.Response.PublicKey),
                new XElement("PrivateKey", this.Response.PrivateKey));
            // ErrorMessage is added only when Status is not 0, the same condition LoadFile uses to
            // decide whether to read it.
            if (Response.Status != 0)
            {
                responseElement.Add(new XElement("ErrorMessage", this.Response.ErrorMessage));
            }
            root.Add(responseElement);

            XDocument doc = new XDocument();
            doc.Add(root);
            doc.Save(FileName);
        }

    }


    class GenerateKeyPairRequest
    {
        public string Passphrase { get; set; }

    }
    /// <summary>
    /// DoAction sets Status only to 0 or -1. Any other value can come only from a loaded file, and
    /// LoadFile treats it like -1.
    /// </summary>
    class GenerateKeyPairResponse
    {
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public string PublicKey{ get; set; }
        public string PrivateKey { get; set; }

    }

}
