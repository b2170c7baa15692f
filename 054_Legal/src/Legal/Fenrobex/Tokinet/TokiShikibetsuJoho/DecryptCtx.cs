/*
 * Stores one decryption exchange and reads or writes it as an XML file rooted at ActionCtx. The
 * file holds a Request (PrivateKey, Passphrase, EncryptedTokiShikibetsuJoho) and a Response
 * (Status, Result, ErrorMessage). Request and Response are created on first access, so callers can
 * set response fields even when LoadFile has not run or has failed. SaveFile writes everything
 * back to FileName, replacing the input file.
 */
using System.Xml.Linq;
using JalsaLia.Util.Xml;
using System.Xml;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    class DecryptCtx
    {
        /// <summary>
        /// Ctxファイルパス（入出力用）
        /// </summary>
        public string FileName { get; set; }

        DecryptRequest _request;
        /// <summary>
        /// 復号リクエスト情報
        /// </summary>
        public DecryptRequest Request { get { if (_request == null) { _request = new DecryptRequest(); } return _request; } }


        DecryptResponse _response;
        /// <summary>
        /// 復号レスポンス情報
        /// </summary>
        public DecryptResponse Response { get { if (_response == null) { _response = new DecryptResponse(); } return _response; } }

        /// <summary>
        /// xmlファイルから復号情報を取得
        /// </summary>
        public void LoadFile()
        {
            XElement doc;
            // IgnoreWhitespace drops whitespace-only nodes. With DTDs prohibited, a file
            // containing a DOCTYPE fails to load with an XmlException that is left to the caller.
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
                    // When a Request element exists, GetStringValue gives an empty string rather
                    // than null for each missing or empty child. Without one, these fields stay
                    // null.
                    Request.PrivateKey = requestElement.GetStringValue("PrivateKey");
                    Request.Passphrase = requestElement.GetStringValue("Passphrase");
                    Request.EncryptedTokiShikibetsuJoho = requestElement.GetStringValue("EncryptedTokiShikibetsuJoho");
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
                    // Status falls back to -1 when absent or unparsable. For example,
                    // <Status>x</Status> loads as -1, and only ErrorMessage is read.
                    Response.Status = responseElement.GetInt32Value("Status", -1);
                    if (Response.Status == 0)
                    {
                        Response.Result = responseElement.GetStringValue("Result");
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
                    new XElement("PrivateKey", this.Request.PrivateKey),
                    new XElement("Passphrase", this.Request.Passphrase),
                    new XElement("EncryptedTokiShikibetsuJoho", this.Request.EncryptedTokiShikibetsuJoho)));

            XElement responseElement = new XElement("Response",
                new XElement("Status", this.Response.Status),
                new XElement("Result", this.Response.Result));
            // On success the response carries Status and Result only. On failure it adds
            // ErrorMessage, matching the branch LoadFile uses when reading it back.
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

    

    class DecryptRequest
    {
        public string PrivateKey { get; set; }
        public string Passphrase { get; set; }
        public string EncryptedTokiShikibetsuJoho { get; set; }

    }
    class DecryptResponse
    {
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public string Result { get; set; }

    }
}
