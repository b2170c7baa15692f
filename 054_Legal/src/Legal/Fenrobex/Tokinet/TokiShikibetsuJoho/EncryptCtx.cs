/*
 * Carries one encryption exchange between memory and an XML file. LoadFile parses FileName and
 * fills the lazily created Request (TokiShikibetsuJoho) and Response (Status, Result,
 * ErrorMessage). SaveFile writes an ActionCtx document with the same layout back to FileName,
 * overwriting it. Which response fields are read on load depends on Status, mirroring what
 * SaveFile writes.
 */
using System.Xml.Linq;
using JalsaLia.Util.Xml;
using System.Xml;

namespace Legal.Fenrobex.Tokinet.TokiShikibetsuJoho
{
    class EncryptCtx
    {
        /// <summary>
        /// Ctxファイルパス（入出力用）
        /// </summary>
        public string FileName { get; set; }

        EncryptRequest _request;
        /// <summary>
        /// 暗号化リクエスト情報
        /// </summary>
        public EncryptRequest Request { get { if (_request == null) { _request = new EncryptRequest(); } return _request; } }


        EncryptResponse _response;
        /// <summary>
        /// 暗号化レスポンス情報
        /// </summary>
        public EncryptResponse Response { get { if (_response == null) { _response = new EncryptResponse(); } return _response; } }

        /// <summary>
        /// xmlファイルから暗号化情報を取得
        /// </summary>
        public void LoadFile()
        {
            XElement doc;
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, IgnoreWhitespace = true };
            using (XmlReader reader = XmlReader.Create(FileName, settings))
            {
                // Load errors are not caught here, such as a missing file, malformed XML or a
                // prohibited DOCTYPE. DoAction turns them into the load-failure response.
                doc = XElement.Load(reader);
            }

            XElement requestElement = doc.Element("Request");
            if (requestElement != null)
            {
                try
                {
                    Request.TokiShikibetsuJoho = requestElement.GetStringValue("TokiShikibetsuJoho");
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
                    // A file without a Response element leaves Status at its initial 0. An empty
                    // or non-integer Status element reads as -1 and takes the ErrorMessage branch.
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
                    new XElement("TokiShikibetsuJoho", this.Request.TokiShikibetsuJoho)));

            XElement responseElement = new XElement("Response",
                new XElement("Status", this.Response.Status),
                new XElement("Result", this.Response.Result));
            // A null Result or ErrorMessage is written as an empty element, which LoadFile reads
            // back as an empty string.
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

    

    class EncryptRequest
    {
        public string TokiShikibetsuJoho { get; set; }

    }
    class EncryptResponse
    {
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public string Result { get; set; }

    }

}
